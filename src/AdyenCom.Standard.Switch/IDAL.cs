using Adyen.Model;
using Adyen.Model.Modification;
using Adyen.Model.Nexo;
using MelveDex.Domain.ExternalAccessoryManagement;
using System.Threading.Tasks;

namespace MelveDex.Plugin.AdyenCom.Switch
{
    /// <summary>Data access layer between the plugin and Adyen</summary>
    public interface IDAL
    {
        /// <summary>Connects to Adyen with the given settings</summary>
        void InitializeConnection(ISettingsService settingsService);

        /// <summary>Sends a terminal transaction</summary>
        Task<SaleToPOIResponse> ProcessTransactionAsync(SaleToPOIRequest requestData);

        /// <summary>Sends a terminal transaction, giving the answer as text</summary>
        Task<string> ProcessTransactionRawAsync(SaleToPOIRequest requestData);

        /// <summary>Sends an authorisation request</summary>
        Task<PaymentResult> ProcessAuthorisationAsync(PaymentRequest request);

        /// <summary>Checks the settings</summary>
        bool ValidateSettings(ISettingsService settingsService);

        /// <summary>Sends an adjust, capture or cancel request</summary>
        Task<ModificationResult> ProcessModificationRequestAsync(object requestData);
    }
}
