/*
 * Start-screen view model that wires up the version service. An exit request shuts the application
 * down, and an upgrade check runs only when the stored license is valid.
 */
using AutoUpdaterDotNET;
using MaterialDesignExtensions.Controls;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Windows;
using Ixtetor.Services;
using Ixtetor.Services.License;
using Ixtetor.UI.Window;

namespace Ixtetor.Modules.StartScreen.ViewModels
{
    public class StartScreenViewModel : Prism.Mvvm.BindableBase
    {
        public StartScreenViewModel(VersionService VersionService, ILicenseService LicenseService, SettingsService SettingsService)
        {
            VersionService.UpdateAvailable += (object o, UpdateInfoEventArgs e) =>
            {

            };

            VersionService.ApplicationExitRequest += (object o, EventArgs e) =>
            {
                Application.Current.Shutdown();
            };

            // The handlers are attached before the check so they are already in place for any
            // events it raises.
            if (SettingsService.GetSettings().License.IsValid)
            {
                VersionService.CheckForUpgrade();
            }           
        }
    }
}
