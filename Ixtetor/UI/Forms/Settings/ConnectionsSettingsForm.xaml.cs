/*
 * Code-behind for a WPF settings panel that adds, edits and deletes database connection
 * configurations held in the shared settings view model. Each button handler changes
 * `VM.Settings.Connections` or the selected entry, then calls `VM.Save()`. A change is saved only
 * after the user accepts the dialog or confirms the deletion. The edit and delete buttons find
 * their target through the configuration stored in the button's `Tag`.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ixtetor.Common.Connectivity.Database;
using Ixtetor.UI.Window;

namespace Ixtetor.UI.Forms.Settings;

public partial class ConnectionsSettingsForm : UserControl
{
    private SettingsViewModel VM;

    public ConnectionsSettingsForm()
    {
        InitializeComponent();
    }

    public ConnectionsSettingsForm(SettingsViewModel ViewModel)
    {
        InitializeComponent();
        VM = ViewModel;
        // Setting `DataContext` to `VM` makes the XAML bindings resolve against the same view
        // model that the handlers change and save.
        DataContext = VM;
    }

    private void BtnAddConnection_OnClick(object sender, RoutedEventArgs e)
    {
        DatabaseConnectorConfiguration NewConfiguration = new DatabaseConnectorConfiguration();
        // The new configuration gets a fresh `Guid` string as its `Id` before the dialog edits it.
        NewConfiguration.Id = Guid.NewGuid().ToString();
        
        DatabaseConnectionConfigForm configForm = new DatabaseConnectionConfigForm(NewConfiguration);
        // `ShowDialog` returns `bool?`, so `false` and `null` both discard the new object and
        // leave the list unchanged.
        if (configForm.ShowDialog() == true)
        {
            VM.Settings.Connections.Add(NewConfiguration);
            VM.Save();
        }
    }

    private void BtnEditConnection_OnClick(object sender, RoutedEventArgs e)
    {
        // If `sender` is not a `Button` or its `Tag` is not a configuration, `connection` becomes
        // `null` and the click does nothing.
        DatabaseConnectorConfiguration connection = (sender as Button)?.Tag as DatabaseConnectorConfiguration;

        if (connection != null)
        {
            //show connection form
            if (new DatabaseConnectionConfigForm(connection).ShowDialog() == true)
            {
                // The list entry is not re-added: the dialog received that same object, so `Save`
                // alone stores its current state.
                VM.Save();
            }
        }
    }

    private void BtnDeleteConnection_OnClick(object sender, RoutedEventArgs e)
    {
        DatabaseConnectorConfiguration connection = (sender as Button)?.Tag as DatabaseConnectorConfiguration;

        if (connection != null)
        {
            //confirm
            if (MessageBox.Show("Are you sure you want to delete this connection?", "Delete Confirmation",
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // `Remove` takes out the object taken from the button's `Tag`.
                VM.Settings.Connections.Remove(connection);
                VM.Save();
            }
        }
    }
}
