/*
 * Builds the cloud variant of the plugin's management object, registering default settings and
 * keeping a typed reference to the cloud DAL, and hands out EFT objects bound to it.
 */
using MelveDex.Domain;
using MelveDex.Domain.EFT;
using MelveDex.Domain.ExternalAccessoryManagement;
using MelveDex.Plugin.AdyenCom.Switch;
using MelveDex.Plugin.AdyenCom.Switch.COM;
using MelveDex.Domain.Process;
using MelveDex.Core;

namespace MelveDex.Plugin.AdyenCom.Cloud
{
    /// <summary>
    /// EAManagement class for Adyen plugin
    /// </summary>
    public class EAManagement : EAManagementSwitch, IEAManagement
    {
        internal DAL cloudDal;

        internal EAManagement(IDAL dal, ISettingsService settingsService) : base(dal, settingsService)
        {           
            Settings.CreateSettings(settingsService);
            // Throws InvalidCastException if dal is not this namespace's DAL.
            cloudDal = (DAL)dal;
        }

        public EAManagement(string id) : this(new DAL(), new SettingsService("MelveDex.Plugin.AdyenCloud-" + id))
        { }

        public override IEFT GetEFT()
        {
            Log(LoggingLevel.Normal, nameof(GetEFT) + "()");

            return new EFT(this);
        }
    }
}
