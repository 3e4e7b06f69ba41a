using MelveDex.Domain;
using MelveDex.Domain.EFT;
using MelveDex.Domain.ExternalAccessoryManagement;
using MelveDex.Domain.Process;

namespace MelveDex.Plugin.AdyenCom.Switch
{
    /// <summary>Base of the plugin's EAManagement: holds the DAL and the settings and hands the host's calls to the DAL</summary>
    public abstract class EAManagementSwitch : IEAManagement
    {
        /// <summary>
        /// Internal so EFTSwitch can reach the DAL and settings through its EAManagementSwitch.
        /// </summary>
        internal readonly IDAL dal;
        internal readonly ISettingsService settingsService;

        protected EAManagementSwitch(IDAL dal, ISettingsService settingsService)
        {
            this.dal = dal;
            // The same settings object goes to the DAL on every ValidateSettings and Initialize,
            // so values set later count on the next call.
            this.settingsService = settingsService;
        }

        /// <summary>Gives the plugin's settings</summary>
        public ISettingsService GetSettings() => settingsService;

        /// <summary>Checks the settings through the DAL</summary>
        public bool ValidateSettings() => dal.ValidateSettings(settingsService);

        /// <summary>Connects the DAL with the settings</summary>
        public void Initialize() => dal.InitializeConnection(settingsService);

        /// <summary>Gives the plugin's EFT</summary>
        public abstract IEFT GetEFT();

        protected void Log(LoggingLevel level, string message) => Logger.Log(level, message);
    }
}
