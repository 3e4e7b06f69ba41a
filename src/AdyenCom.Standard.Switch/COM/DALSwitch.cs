/*
 * Abstract base for the plugin's data access layers: it declares every IDAL operation abstract and
 * holds the settings service and Adyen client as protected fields that it never assigns itself. It
 * gives subclasses logging helpers and a mapper that turns any exception into one of the host's
 * exception types.
 */
using Adyen;
using Adyen.Model;
using Adyen.Model.Modification;
using Adyen.Model.Nexo;
using MelveDex.Domain;
using MelveDex.Domain.EFT;
using MelveDex.Domain.ExternalAccessoryManagement;
using MelveDex.Domain.Process;
using System;
using System.Threading.Tasks;

namespace MelveDex.Plugin.AdyenCom.Switch.COM
{
    /// <summary>Base of the plugin's DAL: the settings, the Adyen client, logging and error handling</summary>
    public abstract class DALSwitch : IDAL
    {
        protected ISettingsService settingsService;
        protected Client client;

        public abstract void InitializeConnection(ISettingsService settingsService);

        public abstract Task<SaleToPOIResponse> ProcessTransactionAsync(SaleToPOIRequest requestData);

        public abstract Task<string> ProcessTransactionRawAsync(SaleToPOIRequest requestData);

        public abstract Task<PaymentResult> ProcessAuthorisationAsync(PaymentRequest request);

        public abstract bool ValidateSettings(ISettingsService settingsService);

        public abstract Task<ModificationResult> ProcessModificationRequestAsync(object requestData);

        protected void Log(LoggingLevel level, string message) => Logger.Log(level, message);

        /// <summary>
        /// Has the shape of Action&lt;string&gt;, the type of the Adyen client's log event, so it
        /// can be subscribed there; those entries are logged at Verbose.
        /// </summary>
        protected void OnLogReceived(string message) => Log(LoggingLevel.Verbose, message);

        /// <summary>Passes EA and EFT exceptions on; turns others into an EFTException</summary>
        protected Exception ProcessException(Exception e)
        {
            if (e is EAException || e is EFTException)
                return e;

            Log(LoggingLevel.Error, "Adyen request failed: " + e);
            // Any other exception is logged in full, stack trace included, and replaced by an
            // OperationError that keeps only the message and not the inner exception.
            return new EFTException(EFTException.EFTErrorCode.OperationError, e.Message);
        }
    }
}
