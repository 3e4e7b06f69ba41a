using MelveDex.Domain.EFT;
using MelveDex.Domain.ExternalAccessoryManagement;
using MelveDex.Plugin.AdyenCom.Switch;

namespace MelveDex.Plugin.AdyenCom.Cloud
{
    /// <summary>
    /// EFT class for Adyen plugin
    /// </summary>
    public class EFT : EFTSwitch, IEFT, IPayFeatureFlag, IPED, IPreAuth, IUpdatePreAuth, ICancelPreAuth
    {
        public EFT(IEAManagement eaManagement) : base(eaManagement)
        {
        }

        /// <summary>
        /// Flag denoting using the token (easy pay) or the magnetic stripe (non-easy pay)
        /// </summary>
        override public bool IsTokenEFT => true;
    }
}
