namespace Ixtetor.UI.Window
{
    /// <summary>
    /// The shell: header, content and footer regions.
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
