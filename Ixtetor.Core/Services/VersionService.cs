/*
 * Checks for application updates through AutoUpdater.NET: CheckForUpgrade starts a check against
 * the server's version endpoint, and the parse handler turns the server's JSON reply into the
 * updater's update info. The updater's exit request is passed on as ApplicationExitRequest.
 * Handlers are attached to static updater events in the constructor, so each instance adds another
 * set.
 */
using System;
using Ixtetor.Common.Core.Information;
using System.Net.Http;
using Newtonsoft.Json;
using AutoUpdaterDotNET;
using System.Drawing;

namespace Ixtetor.Services
{
    public class VersionService 
    {
        public event EventHandler<UpdateInfoEventArgs> UpdateAvailable;
        public event EventHandler ApplicationExitRequest;

        public VersionService()
        {
            AutoUpdater.ParseUpdateInfoEvent += AutoUpdater_ParseUpdateInfoEvent;
            AutoUpdater.ApplicationExitEvent += AutoUpdater_ApplicationExitEvent;
            AutoUpdater.UpdateFormSize = new Size(1500, 1000);
        }

        private void AutoUpdater_ParseUpdateInfoEvent(ParseUpdateInfoEventArgs args)
        {
            GetLatestVersionResponse response = JsonConvert.DeserializeObject<GetLatestVersionResponse>(args.RemoteData);

            // If the reply parses to null, UpdateInfo stays unset.
            if (response != null)
            {
                // bool.Parse accepts only "true" or "false", ignoring case, so a mandatory value
                // such as "1" or a missing one throws here; the update mode is always Normal.
                args.UpdateInfo = new UpdateInfoEventArgs
                {
                    ChangelogURL = response.changelog,
                    CurrentVersion = response.version,
                    DownloadURL = response.url,
                    Mandatory = new Mandatory
                    {
                        UpdateMode = Mode.Normal,
                        Value = bool.Parse(response.mandatory)
                    }
                };
            }
        }
        
        private void AutoUpdater_ApplicationExitEvent()
        {
            ApplicationExitRequest?.Invoke(this, new EventArgs());
        }

        public void CheckForUpgrade()
        {
            AutoUpdater.Start($"{ServerSettings.BaseAddress}/api/version?channel=stable&code=YOUR_FUNCTION_KEY");
        }
    }
}
