/*
 * Code-behind of the news view; it only loads its markup.
 */
using System.Windows.Controls;

namespace Ixtetor.Modules.StartScreen.Views
{
    public partial class NewsView : UserControl
    {
        public NewsView()
        {
            InitializeComponent();
        }
    }
}
