using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Ixtetor.Common.Core.Activity;

namespace Ixtetor.Activity.Core.IO.View;

public partial class CSVImportActivityPropertiesView : UserControl
{
    public CSVImportActivityPropertiesView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// A chosen file's header row becomes the activity's fields, which the designer then carries
    /// to the activities after it.
    /// </summary>
    private void BtnBrowse_OnClick(object sender, RoutedEventArgs e)
    {
        var openFileDialog = new OpenFileDialog { Filter = "CSV files|*.csv;*.txt|All files|*.*" };
        if (openFileDialog.ShowDialog() == true && DataContext is CSVImportActivity csvImport)
        {
            csvImport.FileName = openFileDialog.FileName;
            csvImport.RefreshCSVFilePreview();
        }
    }
}
