using System.Windows.Controls;

namespace Ixtetor.Modules.StartScreen.Views
{
    /// <summary>
    /// The start screen: new, open and recent workflows beside the news.
    /// </summary>
    public partial class StartScreenView : UserControl
    {
        public StartScreenView()
        {
            InitializeComponent();
        }
    }
}
