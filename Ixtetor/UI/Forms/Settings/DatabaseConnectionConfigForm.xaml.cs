/*
 * Dialog that copies a connection's name, database type and connection string into its controls.
 * It writes them back to the same configuration object only when OK is clicked; otherwise the
 * object is left as it was.
 */
using System;
using System.Windows;
using Ixtetor.Common.Connectivity.Database;

namespace Ixtetor.UI.Forms.Settings;

/// <summary>
/// Edits one database connection; the changes reach it only on OK.
/// </summary>
public partial class DatabaseConnectionConfigForm : System.Windows.Window
{
    private readonly DatabaseConnectorConfiguration m_configuration;

    public DatabaseConnectionConfigForm(DatabaseConnectorConfiguration Configuration)
    {
        InitializeComponent();
        m_configuration = Configuration;
        cbDatabaseType.ItemsSource = Enum.GetValues(typeof(DatabaseType));
        txtName.Text = Configuration.Name;
        cbDatabaseType.SelectedItem = Configuration.DatabaseType;
        txtConnectionString.Text = Configuration.ConnectionString;
    }

    private void BtnOk_OnClick(object sender, RoutedEventArgs e)
    {
        m_configuration.Name = txtName.Text;
        // The combo box lists every DatabaseType value, so the cast holds whenever an item is
        // selected.
        m_configuration.DatabaseType = (DatabaseType)cbDatabaseType.SelectedItem;
        m_configuration.ConnectionString = txtConnectionString.Text;
        DialogResult = true;
    }
}
