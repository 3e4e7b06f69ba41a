/*
 * Translates the host's payment and pre-authorisation calls into Adyen requests and hands each to
 * the DAL of the EAManagementSwitch given at construction. Terminal payments go as Nexo
 * SaleToPOIRequests, token pre-authorisations as PaymentRequests, and adjust, capture and cancel
 * as modification requests naming an earlier PSP reference. Amounts are sent in minor units,
 * scaled by currency.
 */
using Adyen.Model;
using Adyen.Model.Modification;
using Adyen.Model.Nexo;
using Adyen.Model.Nexo.Message;
using MelveDex.Domain;
using MelveDex.Domain.EFT;
using MelveDex.Domain.ExternalAccessoryManagement;
using System;
using System.Threading.Tasks;

namespace MelveDex.Plugin.AdyenCom.Switch
{
    /// <summary>Base of the plugin's EFT: builds each Adyen request and sends it through the DAL</summary>
    public abstract class EFTSwitch : IEFT, IPayFeatureFlag, IPED, IPreAuth, IUpdatePreAuth, ICancelPreAuth
    {
        private readonly EAManagementSwitch eaManagement;

        protected EFTSwitch(IEAManagement eaManagement)
        {
            // Throws InvalidCastException for any other IEAManagement, since the class reads that
            // type's internal dal and settingsService.
            this.eaManagement = (EAManagementSwitch)eaManagement;
        }

        /// <summary>Whether payments use a token</summary>
        public abstract bool IsTokenEFT { get; }

        /// <summary>Pays on the terminal, giving the transaction's reference</summary>
        public async Task<string> PayAsync(decimal amount, string currency)
        {
            SaleToPOIResponse response = await eaManagement.dal.ProcessTransactionAsync(CreateTerminalRequest(amount, currency));
            // Only the exact string "Success" passes; otherwise the ErrorCondition becomes the
            // exception message.
            if (response.Result != "Success")
                throw new EFTException(EFTException.EFTErrorCode.OperationError, response.ErrorCondition);

            return response.TransactionID;
        }

        /// <summary>Pays on the terminal, giving the answer as text</summary>
        public Task<string> PayRawAsync(decimal amount, string currency) => eaManagement.dal.ProcessTransactionRawAsync(CreateTerminalRequest(amount, currency));

        /// <summary>Pre-authorises on the token, giving the PSP reference</summary>
        public async Task<string> PreAuthAsync(decimal amount, string currency, string token)
        {
            // A new GUID is the merchant reference on every call, so no two pre-authorisations
            // share one.
            PaymentResult result = await eaManagement.dal.ProcessAuthorisationAsync(new PaymentRequest { Reference = Guid.NewGuid().ToString(), Amount = ToAmount(amount, currency), Token = token });
            if (result.ResultCode != "Authorised")
                throw new EFTException(EFTException.EFTErrorCode.OperationError, result.RefusalReason);

            return result.PspReference;
        }

        /// <summary>Changes the amount of a pre-authorisation</summary>
        public Task<string> UpdatePreAuthAsync(string reference, decimal amount, string currency) => ModifyAsync(new AdjustAuthorisationRequest { OriginalReference = reference, ModificationAmount = ToAmount(amount, currency) });

        /// <summary>Captures a pre-authorisation</summary>
        public Task<string> CapturePreAuthAsync(string reference, decimal amount, string currency) => ModifyAsync(new CaptureRequest { OriginalReference = reference, ModificationAmount = ToAmount(amount, currency) });

        /// <summary>Cancels a pre-authorisation</summary>
        public Task<string> CancelPreAuthAsync(string reference) => ModifyAsync(new CancelRequest { OriginalReference = reference });

        /// <summary>
        /// Keeps only the answer's PSP reference and drops its Response text.
        /// </summary>
        private async Task<string> ModifyAsync(object request) => (await eaManagement.dal.ProcessModificationRequestAsync(request)).PspReference;

        private SaleToPOIRequest CreateTerminalRequest(decimal amount, string currency)
        {
            // The dash-free 32-character GUID is the sale transaction ID, and its first 10
            // characters are the ServiceID. The POIID is read from the settings on each call.
            string id = Guid.NewGuid().ToString("N");
            return new SaleToPOIRequest
            {
                MessageHeader = new MessageHeader { ServiceID = id.Substring(0, 10), POIID = eaManagement.settingsService.GetValueString(SettingType.POIID) },
                SaleTransactionID = id,
                Currency = currency,
                RequestedAmount = amount
            };
        }

        /// <summary>
        /// Converts to minor units: codes in the first list multiply by 1000, codes in the second
        /// by 1, and any other code, lower case included, by 100, with halves rounded away from
        /// zero. For example, 12.345 EUR gives 1234.5 and so 1235, while 1500 JPY stays 1500. The
        /// spaces around each code stop an empty or partial code from matching, and an amount too
        /// large for long makes the cast throw OverflowException.
        /// </summary>
        private static Amount ToAmount(decimal amount, string currency) => new Amount { Currency = currency, Value = (long)Math.Round(amount
            * (" BHD IQD JOD KWD LYD OMR TND ".Contains(" " + currency + " ") ? 1000 : " CVE DJF GNF IDR JPY KMF KRW PYG RWF UGX VND VUV XAF XOF XPF ".Contains(" " + currency + " ") ? 1 : 100), MidpointRounding.AwayFromZero) };
    }
}
