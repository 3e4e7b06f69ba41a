// Stand-in for the MelveDex host SDK: domain types, log and plugin interfaces.
using System;
using System.Threading.Tasks;

namespace MelveDex.Domain
{
    public enum LoggingLevel { Verbose, Normal, Error }

    public enum DataType { String, Date }

    public enum SettingType { Description, PluginVersion, PluginModificationEndpoint, MerchantAccount, MerchantId, POIID, TerminalAPIEndpoint, ApiKey }
}

namespace MelveDex.Domain.Process
{
    public static class Logger
    {
        public static void Log(LoggingLevel level, string message) => Console.Error.WriteLine(level + ": " + message);
    }
}

namespace MelveDex.Domain.ExternalAccessoryManagement
{
    public class Setting
    {
        public SettingType SettingType;
        public object Value;
        public Func<object, bool> Validate;
        public bool IsReadOnly;

        public Setting(SettingType settingType, string name, object value, DataType dataType, Func<object, bool> validate, bool isVisible = false, bool isDevSetting = false, bool isReadyOnly = false)
        {
            SettingType = settingType;
            Value = value;
            Validate = validate;
            IsReadOnly = isReadyOnly;
        }
    }

    public interface ISettingsService
    {
        void AddSetting(Setting setting);
        string GetValueString(SettingType settingType);
        void SetValue(SettingType settingType, object value);
    }

    public class EAException : Exception
    {
        public enum EAErrorCode { InvalidSettings }

        public EAException(EAErrorCode errorCode, string message) : base(message)
        {
        }
    }

    public interface IEAManagement
    {
        ISettingsService GetSettings();
        bool ValidateSettings();
        void Initialize();
        EFT.IEFT GetEFT();
    }
}

namespace MelveDex.Domain.EFT
{
    public class EFTException : Exception
    {
        public enum EFTErrorCode { OperationError }

        public EFTErrorCode ErrorCode;

        public EFTException(EFTErrorCode errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }
    }

    public interface IEFT { }

    public interface IPayFeatureFlag
    {
        bool IsTokenEFT { get; }
    }

    public interface IPED
    {
        Task<string> PayAsync(decimal amount, string currency);
        Task<string> PayRawAsync(decimal amount, string currency);
    }

    public interface IPreAuth
    {
        Task<string> PreAuthAsync(decimal amount, string currency, string token);
        Task<string> CapturePreAuthAsync(string reference, decimal amount, string currency);
    }

    public interface IUpdatePreAuth
    {
        Task<string> UpdatePreAuthAsync(string reference, decimal amount, string currency);
    }

    public interface ICancelPreAuth
    {
        Task<string> CancelPreAuthAsync(string reference);
    }
}
