// Stand-in for the MelveDex host's settings store, kept in memory.
using MelveDex.Domain;
using MelveDex.Domain.ExternalAccessoryManagement;
using System;
using System.Collections.Generic;

namespace MelveDex.Core
{
    public class SettingsService : ISettingsService
    {
        private readonly Dictionary<SettingType, Setting> settings = new Dictionary<SettingType, Setting>();

        public SettingsService(string name)
        {
        }

        public void AddSetting(Setting setting) => settings[setting.SettingType] = setting;

        public string GetValueString(SettingType settingType) => settings.TryGetValue(settingType, out Setting setting) ? setting.Value?.ToString() : null;

        public void SetValue(SettingType settingType, object value)
        {
            Setting setting = settings[settingType];
            if (setting.IsReadOnly || !setting.Validate(value))
                throw new EAException(EAException.EAErrorCode.InvalidSettings, "Invalid value for " + settingType);
            setting.Value = value;
        }

        public static bool ValidateDate(object value) => value is DateTime;

        public static bool ValidatePath(object value) => Uri.TryCreate(value?.ToString(), UriKind.Absolute, out _);
    }
}
