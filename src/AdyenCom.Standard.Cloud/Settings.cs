/*
 * Registers the cloud plugin's eight settings on a settings service, each with a label, default
 * value, data type and validator, and returns the same service. EAManagement calls it on
 * construction; DAL later reads these values when it builds its client.
 */
using MelveDex.Core;
using MelveDex.Domain;
using MelveDex.Domain.ExternalAccessoryManagement;
using System;

namespace MelveDex.Plugin.AdyenCom.Cloud
{
    /// <summary>
    /// Settings for Adyen cloud
    /// </summary>
    internal static class Settings
    {
        /// <summary>
        /// Create the plugin's settings and fill out the defaults
        /// </summary>
        /// <returns>The complete and populated plugin's settings</returns>
        internal static ISettingsService CreateSettings(ISettingsService settingsService)
        {
            // Its validator always returns false.
            settingsService.AddSetting(new Setting(SettingType.Description, "Plugin Description"
                , "Adyen Cloud connects with the Adyen server, you can find connection information on the Adyen portal.", DataType.String, (value) => { return false; }, true, false, true));
            settingsService.AddSetting(new Setting(SettingType.PluginVersion, "Release date", new DateTime(2018, 11, 19), DataType.Date, SettingsService.ValidateDate, true, false, true));
            settingsService.AddSetting(new Setting(SettingType.PluginModificationEndpoint, "Modification endpoint"
                , "https://pal-test.adyen.com", DataType.String, SettingsService.ValidatePath, true));
            // Its validator accepts any value; DAL requires this prefix only when the modification
            // endpoint contains "live".
            settingsService.AddSetting(new Setting(SettingType.MerchantAccount, "Live endpoint URL prefix (Only used when environment is LIVE)"
                , "1234567890-MelriVik", DataType.String, (value) => { return true; }, true)); //Empty string not handled as string
            settingsService.AddSetting(new Setting(SettingType.TerminalAPIEndpoint, "Terminal API endpoint"
                , "https://terminal-api-test.adyen.com/sync", DataType.String, SettingsService.ValidatePath));
            // The default is empty, so this must be set or DAL.UpdateClientConfig and
            // DAL.ValidateSettings will throw.
            settingsService.AddSetting(new Setting(SettingType.ApiKey, "API Key for cloud connection", ""
                , DataType.String, ValidateAPIKey, isReadyOnly: false, isDevSetting: true));
            settingsService.AddSetting(new Setting(SettingType.MerchantId, "Merchant ID", "", DataType.String, ValidateMerchant, true));
            // Shares the merchant ID validator, so an empty POI ID gives the same "Value ID must
            // be set." error.
            settingsService.AddSetting(new Setting(SettingType.POIID, "Terminal POI ID", "", DataType.String, ValidateMerchant, true));

            return settingsService;
        }

        /// <summary>
        /// Validates the API key
        /// </summary>
        /// <param name="value">The object value to be validated</param>
        /// <returns>Success status</returns>
        /// <exception cref="EAException">Throws mismatch setting exception</exception>
        private static bool ValidateAPIKey(object value)
        {
            // Throws rather than returning false on an empty value; any non-empty text, even
            // whitespace, passes, and a null value would throw NullReferenceException from
            // ToString.
            if (value.ToString().Length == 0)
                throw new EAException(EAException.EAErrorCode.InvalidSettings, "API Key must be set.");

            return true;
        }

        /// <summary>
        /// Same check as ValidateAPIKey, used for both the merchant ID and the POI ID settings.
        /// </summary>
        private static bool ValidateMerchant(object value)
        {
            if (value.ToString().Length == 0)
                throw new EAException(EAException.EAErrorCode.InvalidSettings, "Value ID must be set.");

            return true;
        }
    }
}
