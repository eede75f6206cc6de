/*
 * Binds an AvalonEdit editor to a JoinActivity's JoinExpression. A new DataContext fills the
 * editor, every text change writes the text back, and typing a period opens a completion list.
 */
using Ixtetor.Common.Core.Activity;
using ICSharpCode.AvalonEdit.CodeCompletion;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtetor.Activity.Core.Transform.View;

namespace Ixtetor.Activity.Core.Flow.View
{
    public partial class JoinActivityPropertyView : UserControl
    {
        /// <summary>
        /// The open completion popup, or null when none is shown.
        /// </summary>
        private CompletionWindow? completionWindow;

        public JoinActivityPropertyView()
        {
            InitializeComponent();
            editor.TextArea.TextEntered += TextAreaOnTextEntered;
            // Deletions, cuts and completions change the text without entering any.
            editor.TextChanged += (sender, e) =>
            {
                if (DataContext is JoinActivity join) join.JoinExpression = editor.Text;
            };
            DataContextChanged += JoinActivityPropertyView_DataContextChanged;
        }

        private void JoinActivityPropertyView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Setting Text raises TextChanged, which writes the same text back to the new
            // activity; a DataContext that is not a JoinActivity clears the editor.
            editor.Text = (DataContext as JoinActivity)?.JoinExpression ?? string.Empty;
        }

        private void TextAreaOnTextEntered(object sender, TextCompositionEventArgs e)
        {
            if (e.Text == ".")
            {
                completionWindow = new CompletionWindow(editor.TextArea);
                var data = completionWindow.CompletionList.CompletionData;
                data.Add(new ExpressionCompletionData("Item1"));
                data.Add(new ExpressionCompletionData("Item2"));
                data.Add(new ExpressionCompletionData("Item3"));
                completionWindow.Show();
                // Clearing the field when the popup closes lets the next period open a fresh
                // window.
                completionWindow.Closed += delegate {
                    completionWindow = null;
                };
            }
            else
            {
                (DataContext as JoinActivity).JoinExpression = editor.Text;
            }
        }
    }
}
