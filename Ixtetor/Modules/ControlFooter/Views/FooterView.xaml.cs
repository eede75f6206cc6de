using System.Windows.Controls;

namespace Ixtetor.Modules.ControlFooter.Views
{
    /// <summary>
    /// The footer: the program's processing state and the console's buttons.
    /// </summary>
    public partial class FooterView : UserControl
    {
        public FooterView()
        {
            InitializeComponent();
        }
    }
}
