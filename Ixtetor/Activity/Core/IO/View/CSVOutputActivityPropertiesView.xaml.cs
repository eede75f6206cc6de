/*
 * WPF properties panel where a Browse button opens a save-file dialog to set the CSV output path.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Ixtetor.Common.Core.Activity;

namespace Ixtetor.Activity.Core.IO.View;

public partial class CSVOutputActivityPropertiesView : UserControl
{
    public CSVOutputActivityPropertiesView()
    {
        InitializeComponent();
    }

    private void BtnBrowse_OnClick(object sender, RoutedEventArgs e)
    {
        ChooseFile();
    }

    private void ChooseFile()
    {
        var saveFileDialog = new SaveFileDialog();

        // ShowDialog returns a nullable bool, and only true (a confirmed choice) updates the
        // activity's FileName and the text box, so cancelling changes nothing.
        if (saveFileDialog.ShowDialog() == true)
        {
            (DataContext as CSVOutputActivity).FileName = saveFileDialog.FileName;
            txtFileName.Text = saveFileDialog.FileName;
        }
    }
}
