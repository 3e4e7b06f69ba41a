/*
 * Talks to the Adyen cloud service for the plugin: terminal requests go through
 * PosPaymentCloudApi, authorisations through Payment, and capture, cancel and authorisation-adjust
 * requests through Modification. Each request method first calls UpdateClientConfig, which
 * re-reads the settings, checks that required values are present and builds a fresh Client and
 * Config. InitializeConnection must store the settings service first. Request failures are passed
 * to ProcessException and whatever it returns is thrown.
 */
using Adyen;
using Adyen.Model;
using Adyen.Model.Enum;
using Adyen.Model.Modification;
using Adyen.Model.Nexo;
using Adyen.Model.Nexo.Message;
using Adyen.Service;
using MelveDex.Domain;
using MelveDex.Domain.EFT;
using MelveDex.Domain.ExternalAccessoryManagement;
using MelveDex.Plugin.AdyenCom.Switch;
using MelveDex.Plugin.AdyenCom.Switch.COM;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Environment = Adyen.Model.Enum.Environment;

namespace MelveDex.Plugin.AdyenCom.Cloud
{
    public class DAL : DALSwitch, IDAL
    {
        /// <see cref="MelveDex.Plugin.AdyenCom.Switch.IDAL.InitializeConnection(ISettingsService)"/>
        public override void InitializeConnection(ISettingsService ss)
        {
            // UpdateClientConfig reads every value through this field, so it must be set before
            // the call below and before any request method runs.
            settingsService = ss;

            try
            {
                // Builds the client once up front so missing settings are reported at
                // initialization rather than on the first request.
                UpdateClientConfig();
            }
            catch (Exception e)
            {
                Log(LoggingLevel.Error, "Unable to initialize connection: e: " + e);
                // Rethrows the original exception unchanged, keeping its stack trace.
                throw;
            }
        }

        /// <see cref="MelveDex.Plugin.AdyenCom.Switch.IDAL.ProcessTransactionAsync(SaleToPOIRequest)"/>
        public override async Task<SaleToPOIResponse> ProcessTransactionAsync(SaleToPOIRequest requestData)
        {
            try
            {
                // The config rebuild and the terminal API call run on a thread-pool task;
                // exceptions from it surface at this await and reach the catch below.
                return await Task.Run(async () =>
                {
                    UpdateClientConfig();
                    PosPaymentCloudApi posPaymentCloudApi = new PosPaymentCloudApi(client);

                    return await posPaymentCloudApi.TerminalApiCloudSynchronousAsync(requestData);
                });
            }
            catch (Exception e)
            {
                throw ProcessException(e);
            }
        }

        /// <summary>
        /// Processes the request
        /// </summary>
        /// <param name="requestData">Request to process</param>
        /// <returns>Response of the request</returns>
        public override async Task<string> ProcessTransactionRawAsync(SaleToPOIRequest requestData)
        {
            try
            {
                UpdateClientConfig();

                // Uses the asynchronous terminal API call, unlike ProcessTransactionAsync, and
                // serializes whatever it returns to a JSON string.
                return JsonConvert.SerializeObject(await new PosPaymentCloudApi(client).TerminalApiCloudAsynchronousAsync(requestData));
            }
            catch (Exception e)
            {
                throw ProcessException(e);
            }
        }

        /// <summary>
        /// Processes Authorisation request
        /// </summary>
        /// <param name="request">Authorisation request</param>
        /// <returns>Response of the request</returns>
        public override async Task<PaymentResult> ProcessAuthorisationAsync(PaymentRequest request)
        {
            try
            {
                UpdateClientConfig();

                return await new Payment(client).AuthoriseAsync(request);
            }
            catch (Exception e)
            {
                throw ProcessException(e);
            }
        }

        /// <summary>
        /// Validates setting. Checks for the API key
        /// </summary>
        /// <returns>Success status</returns>
        public override bool ValidateSettings(ISettingsService settingsService)
        {
            // The parameter shadows the stored field, so this checks the service passed in. Only
            // the API key is checked, and a missing key throws instead of returning false, so the
            // method returns true whenever it returns.
            if (string.IsNullOrEmpty(settingsService.GetValueString(SettingType.ApiKey)))
            {
                Log(LoggingLevel.Error, "API key missing from Settings");
                throw new EAException(EAException.EAErrorCode.InvalidSettings, "API key is missing");
            }

            return true;
        }

        /// <summary>
        /// Process modification request
        /// </summary>
        /// <param name="requestData">Request</param>
        /// <returns>Response</returns>
        public override async Task<ModificationResult> ProcessModificationRequestAsync(object requestData)
        {
            // The Modification calls below are synchronous, so the whole dispatch runs on a
            // thread-pool task.
            return await Task.Run(() =>
            {
                try
                {
                    UpdateClientConfig();

                    ModificationResult modificationResult;
                    Modification modificationService = new Modification(client);

                    // Dispatches on the runtime type of the request; anything other than the three
                    // supported request types goes to the error branch.
                    if (requestData is AdjustAuthorisationRequest)
                    {
                        Log(LoggingLevel.Verbose, requestData.ToString());
                        modificationResult = modificationService.AdjustAuthorisation((AdjustAuthorisationRequest)requestData);
                    }
                    else if (requestData is CaptureRequest)
                    {
                        Log(LoggingLevel.Verbose, requestData.ToString());
                        modificationResult = modificationService.Capture((CaptureRequest)requestData);
                    }
                    else if (requestData is CancelRequest)
                    {
                        Log(LoggingLevel.Verbose, requestData.ToString());
                        modificationResult = modificationService.Cancel((CancelRequest)requestData);
                    }
                    else
                    {
                        Log(LoggingLevel.Error, "Unknown Adyen object received while processing modification request");
                        // Thrown inside the try, so this error also passes through
                        // ProcessException.
                        throw new EFTException(EFTException.EFTErrorCode.OperationError, "Could not parse the request");
                    }

                    Log(LoggingLevel.Verbose, modificationResult.ToString());

                    return modificationResult;

                }
                catch (Exception e)
                {
                    throw ProcessException(e);
                }
            });
        }

        /// <summary>
        /// Updates client object and <see cref=" Config" /> for communication with Adyen endpoint
        /// </summary>
        private void UpdateClientConfig()
        {
            // Values are re-read on every call, so a settings change applies to the next request
            // without reinitializing.
            string modificationEndpoint = settingsService.GetValueString(SettingType.PluginModificationEndpoint); //Not DLL!
            string terminalAPI = settingsService.GetValueString(SettingType.TerminalAPIEndpoint); //Cloud only!
            string apiKey = settingsService.GetValueString(SettingType.ApiKey);
            string merchantAccount = settingsService.GetValueString(SettingType.MerchantId);
            // The live URL prefix is read from the MerchantAccount setting type, which Settings
            // labels as the live endpoint URL prefix; the merchant account given to Config comes
            // from MerchantId.
            string liveUrl = settingsService.GetValueString(SettingType.MerchantAccount);
            var config = new Config();

            // Checked in this order: API key, modification endpoint, merchant ID, terminal
            // endpoint; the first missing value is logged and thrown as InvalidSettings.
            if (string.IsNullOrEmpty(apiKey))
            {
                Log(LoggingLevel.Error, "API key is missing, cannot establish connection");
                throw new EAException(EAException.EAErrorCode.InvalidSettings, "API key is missing, cannot establish connection");
            }

            if (string.IsNullOrEmpty(modificationEndpoint))
            {
                Log(LoggingLevel.Error, "Modification endpoint value is missing, cannot establish connection");
                throw new EAException(EAException.EAErrorCode.InvalidSettings, "Modification endpoint value is missing, cannot establish connection");
            }

            if (string.IsNullOrEmpty(merchantAccount))
            {
                Log(LoggingLevel.Error, "Merchant ID is missing, cannot establish connection");
                throw new EAException(EAException.EAErrorCode.InvalidSettings, "Merchant ID is missing, cannot establish connection");
            }

            if (string.IsNullOrEmpty(terminalAPI))
            {
                Log(LoggingLevel.Error, "Terminal API endpoint value is missing, cannot establish connection");
                throw new EAException(EAException.EAErrorCode.InvalidSettings, "Terminal API endpoint value is missing, cannot establish connection");
            }

            config.Endpoint = modificationEndpoint;
            config.CloudApiEndPoint = terminalAPI;
            config.MerchantAccount = merchantAccount;
            config.XApiKey = apiKey;

            if (modificationEndpoint.Contains("live"))
            {
                if (string.IsNullOrEmpty(liveUrl))
                {
                    Log(LoggingLevel.Error, "Live endpoint url prefix value is required for LIVE environment");
                    throw new EAException(EAException.EAErrorCode.InvalidSettings, "Live endpoint url prefix value is required for LIVE environment");
                }

                client = new Client(apiKey, Environment.Live, liveUrl);
            }
            else
            {
                client = new Client(apiKey, Environment.Test);
            }

            if (client != null)
            {
                // Replaces the Config the new client was created with by the one filled in above.
                client.Config = config;
                // Each call creates a new Client, so the handler is attached once to each client
                // instance.
                client.LogCallback += OnLogReceived;
            }
        }
    }
}
