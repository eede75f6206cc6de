/*
 * Code-behind of the header toolbar: it only loads its markup through InitializeComponent.
 */
using System.Windows.Controls;

namespace Ixtetor.Modules.ControlHeader.Views
{
    /// <summary>
    /// The header toolbar.
    /// </summary>
    public partial class UserConfigView : UserControl
    {
        public UserConfigView()
        {
            InitializeComponent();
        }
    }
}
