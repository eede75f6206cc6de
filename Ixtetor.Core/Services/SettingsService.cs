/*
 * Keeps the application settings in an AES-encrypted JSON file, settings.dat in the current
 * directory, keyed by the machine's default MAC address padded to 32 characters. GetSettings loads
 * once and caches the result. Any read, decrypt or parse failure is sent to crash tracking and
 * replaced by fresh settings with a new installation id, which are written back at once.
 */
using System;
using System.IO;
using Ixtetor.Common.Configuration;
using Ixtetor.Common.Crypto;
using Ixtetor.Common.Utility;
using Microsoft.AppCenter.Crashes;
using System.Net.NetworkInformation;
using Ixtetor.Common.Core.Information;
using Newtonsoft.Json;

namespace Ixtetor.Services
{
    public class SettingsService 
    {
        private Settings m_settings = null;

        public Settings GetSettings()
        {
            // Lazy load: the first call reads the file, and later calls return the same object.
            if (m_settings == null)
            {
                m_settings = LoadSettings();
            }
            return m_settings;
        }

        private Settings LoadSettings()
        {
            try
            {
                var key = MachineUtils.GetDefaultMacAddress();
                var settings = File.ReadAllText("settings.dat");
                // PadRight only lengthens: a 12-character address gets 20 'v' characters appended
                // to reach 32, while a key of 32 or more characters is used as it is.
                var decrypted = AESProvider.DecryptString(key.PadRight(32, 'v'), settings);

                m_settings = JsonConvert.DeserializeObject<Settings>(decrypted);

                return m_settings;
            }
            catch (FileNotFoundException ex)
            {
                // Maintain a new settings if we're handling a file not found exception
                Crashes.TrackError(ex);
                m_settings = new Settings
                {
                    InstallationId = Guid.NewGuid().ToString()
                };

                SaveSettings();
                return m_settings;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);

                // Any other failure is handled like a missing file, so whatever the file held is
                // overwritten by the new settings.
                m_settings = new Settings
                {
                    InstallationId = Guid.NewGuid().ToString()
                };

                SaveSettings();
                return m_settings;
            }

            
        }

        public void SaveSettings()
        {
            SaveSettings(m_settings);
        }
        
        /// <summary>
        /// Must use the same key and padding as LoadSettings, or the file cannot be read back.
        /// </summary>
        private void SaveSettings(Settings Settings)
        {
            // Get a MAC address to use as an encryption / decryption key
            var key = MachineUtils.GetDefaultMacAddress();

            // Serialize the JSON object 
            var json = JsonConvert.SerializeObject(Settings);

            // JSON Encrypted
            var encryptedText = AESProvider.EncryptString(key.PadRight(32, 'v'), json);

            // Write the settings file
            File.WriteAllText("settings.dat", encryptedText);
        }
    }
}
