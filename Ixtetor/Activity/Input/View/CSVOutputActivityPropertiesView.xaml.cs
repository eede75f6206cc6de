using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Ixtetor.Common.Core.Activity;

namespace Ixtetor.Activity.Input.View;

public partial class CSVOutputActivityPropertiesView : UserControl
{
    public CSVOutputActivityPropertiesView()
    {
        InitializeComponent();
    }

    private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
    {
        ChooseFile();
    }

    private void ChooseFile()
    {
        var saveFileDialog = new SaveFileDialog();

        bool? result = saveFileDialog.ShowDialog();
        if (result == true)
        {
            (DataContext as CSVOutputActivity).FileName = saveFileDialog.FileName;
            txtFileName.Text = saveFileDialog.FileName;
        }
    }
}
