/*
 * View models for workflow nodes, sharing an ID, a title and an icon kind; each subclass picks its
 * icon in its constructor.
 */
using Ixtetor.Node;

namespace Ixtetor.Components.ViewModel
{
    public class CommentViewModel : ComponentViewModel
    {
        /// <summary>
        /// Starting text shown in a new comment node's text box.
        /// </summary>
        private string _comment = "New Comment";
        public string Comment { get { return _comment; } set { _comment = value; } }

        public CommentViewModel()
        {
            IconKind = MaterialDesignThemes.Wpf.PackIconKind.Comment;
        }
    }
    public class ComponentViewModel : NodeViewModel
    {
        private string _title;
        public string ID { get; set; }
        public string Title
        {
            get => _title;
            // Only Title goes through SetProperty; the other properties here are plain fields or
            // auto-properties.
            set => SetProperty(ref _title, value);
        }

        /// <summary>
        /// Abc is used for any node type whose constructor does not choose an icon.
        /// </summary>
        public MaterialDesignThemes.Wpf.PackIconKind IconKind { get; set; } = MaterialDesignThemes.Wpf.PackIconKind.Abc;
    }

    public class EndViewModel : ComponentViewModel
    {
        public EndViewModel()
        {
            this.IconKind = MaterialDesignThemes.Wpf.PackIconKind.Stop;
            // Set through the property, so it goes through SetProperty like any other title
            // change.
            this.Title = "End";
        }
        public void Disconnect()
        {
        }
    }
    public class TextInputViewModel : ComponentViewModel
    {
        public string Text { get; set; } = "Sample Text Input";
        public TextInputViewModel() : base()
        {
            this.IconKind = MaterialDesignThemes.Wpf.PackIconKind.Input;
        }

        public void Disconnect()
        {

        }
    }

}
