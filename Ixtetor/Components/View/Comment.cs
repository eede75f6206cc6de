/*
 * Workflow node that shows an editable, wrapping comment box in place of the icon the base node
 * builds.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Ixtetor.Components.ViewModel;

namespace Ixtetor.Components.View
{
    public class Comment : IxtetorComponent
    {
        public Comment() : base(typeof(CommentViewModel))
        {
            var textBox = new TextBox
            {
                TextWrapping = TextWrapping.Wrap,
                AcceptsReturn = true,
                MaxLines = 10
            };

            // Source is the CommentViewModel the base constructor just created, so the text reads
            // from that node's own Comment.
            var textBinding = new Binding(nameof(CommentViewModel.Comment))
            {
                Source = VM
            };

            textBox.SetBinding(TextBox.TextProperty, textBinding);

            // Replaces the icon Content set by the base constructor.
            this.Content = textBox;
        }

    }
}
