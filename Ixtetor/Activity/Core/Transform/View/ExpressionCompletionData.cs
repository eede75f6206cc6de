/*
 * Defines a completion entry for the AvalonEdit expression editor that shows its own text, has no
 * icon and has the same priority as every other entry.
 */
using System;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace Ixtetor.Activity.Core.Transform.View
{
    /// <summary>
    /// One entry of an expression editor's completion list; choosing it inserts its text.
    /// </summary>
    public class ExpressionCompletionData : ICompletionData
    {
        public ExpressionCompletionData(string Text)
        {
            this.Text = Text;
        }

        public ImageSource Image => null;

        public string Text { get; }

        public object Content => Text;

        public object Description => "Insert " + Text;

        public double Priority => 0;

        /// <summary>
        /// Replaces the typed segment, such as a partial word, with the full entry text.
        /// </summary>
        public void Complete(TextArea textArea, ISegment completionSegment, EventArgs insertionRequestEventArgs)
        {
            textArea.Document.Replace(completionSegment, Text);
        }
    }
}
