/*
 * Accumulates incoming records across calls to Process and releases the whole accumulated set once
 * its size reaches BatchCount. Records are added and counted through two helpers synchronized on
 * the instance. The list persists between calls until Reset clears it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using MaterialDesignThemes.Wpf;
using Microsoft.CodeAnalysis.Scripting;
using Microsoft.CodeAnalysis.Text;
using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Common.Core.Activity
{
    public class BatchActivity : ActivityBase
    {
        /// <summary>
        /// Shared across Process calls; only Reset empties it, so released records stay in the
        /// list.
        /// </summary>
        private List<DataRecord> batchedRecords = new List<DataRecord>();
        private int m_batchCount;

        /// <summary>
        /// Release threshold; zero or a negative value means no size threshold, because
        /// Int32.MaxValue is used instead.
        /// </summary>
        public int BatchCount
        {
            get
            {
                return m_batchCount;
            }
            set
            {
                m_batchCount = value;
                OnPropertyChanged("BatchCount");
            }
        }

        public BatchActivity()
        {
            Name = "Batch";
            InputMode = InputMode.Single;
            OutputMode = OutputMode.Single;
            ActivityType = "End";
            Category = ActivityCategory.Flow;

            Icon = PackIconKind.Paperclip;
        }

        public override ActivityGroup ActivityGroup
        {
            get { return ActivityGroup.Core; }
        }

        /// <summary>
        /// Synchronized locks on this instance, so adding and counting never overlap on one
        /// activity.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void AddRecordToBatch(DataRecord Record)
        {
            batchedRecords.Add(Record);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private int GetRecordBatchCount()
        {
            return batchedRecords.Count;
        }

        public override IEnumerable<DataRecord> Process(IEnumerable<DataRecord> input, CancellationTokenSource CancellationTokenSource)
        {
            ExecutionStatus = ActivityExecutionStatus.Running;
            foreach (var record in input)
            {
                AddRecordToBatch(record);
            }

            var results = new List<DataRecord>();
            // Example: with BatchCount 3, a first call with two records returns an empty list (2 <
            // 3). A second call with one more reaches 3, returns all three and invokes
            // CompleteCallback.
            if (GetRecordBatchCount() >= (BatchCount > 0 ? BatchCount : Int32.MaxValue) || ExecutionStatus == ActivityExecutionStatus.Complete)
            {
                results.AddRange(batchedRecords);
                CompleteCallback?.Invoke();
            }

            return results;
        }

        public override void Reset()
        {
            base.Reset();
            // Clearing after base.Reset starts the next run with an empty batch.
            batchedRecords.Clear();
        }
    }
}
