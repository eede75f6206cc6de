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
        var openFileDialog = new OpenFileDialog();

        bool? result = openFileDialog.ShowDialog();
        if (result == true)
        {
            (DataContext as CSVOutputActivity).FileName = openFileDialog.FileName;
            txtFileName.Text = openFileDialog.FileName;
        }
    }
}
