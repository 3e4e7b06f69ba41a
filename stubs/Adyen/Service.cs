// Stand-in for Adyen's .NET client library with Adyen's platform: answers each call from its request.
using Adyen.Model;
using Adyen.Model.Modification;
using Adyen.Model.Nexo;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Adyen
{
    public class Config { public string Endpoint, CloudApiEndPoint, MerchantAccount, XApiKey; }

    public class Client
    {
        private static readonly Random random = new Random();

        public Config Config;

        public event Action<string> LogCallback;

        /// <summary>
        /// Ignores the key, environment and prefix and leaves Config null, unlike the library's
        /// Client, which builds its Config from them; the services here read client.Config, so it
        /// must be assigned first.
        /// </summary>
        public Client(string xApiKey, Model.Enum.Environment environment, string liveEndpointUrlPrefix = null)
        {
        }

        /// <summary>
        /// Sends nothing: it logs the endpoint and the JSON request and returns a random 16-digit
        /// number as the reference, where the library would post the request to Adyen.
        /// </summary>
        internal string Call(string endpoint, object request)
        {
            LogCallback?.Invoke(endpoint + " " + JsonConvert.SerializeObject(request));
            lock (random)
                return ((long)(1e15 + random.NextDouble() * 9e15)).ToString();
        }
    }
}

namespace Adyen.Service
{
    public class PosPaymentCloudApi
    {
        private readonly Client client;

        public PosPaymentCloudApi(Client client)
        {
            this.client = client;
        }

        public Task<SaleToPOIResponse> TerminalApiCloudSynchronousAsync(SaleToPOIRequest request)
        {
            string reference = client.Call(client.Config.CloudApiEndPoint, request);
            return Task.FromResult(request.RequestedAmount > 0
                ? new SaleToPOIResponse { Result = "Success", TransactionID = reference }
                : new SaleToPOIResponse { Result = "Failure", ErrorCondition = "Refusal" });
        }

        public Task<string> TerminalApiCloudAsynchronousAsync(SaleToPOIRequest request)
        {
            client.Call(client.Config.CloudApiEndPoint, request);
            return Task.FromResult("ok");
        }
    }

    public class Payment
    {
        private readonly Client client;

        public Payment(Client client)
        {
            this.client = client;
        }

        public Task<PaymentResult> AuthoriseAsync(PaymentRequest request)
        {
            bool authorised = !string.IsNullOrEmpty(request.Token) && request.Amount.Value > 0;
            return Task.FromResult(new PaymentResult { PspReference = client.Call(client.Config.Endpoint + "/authorise", request),
                ResultCode = authorised ? "Authorised" : "Refused", RefusalReason = authorised ? null : "Token or amount missing" });
        }
    }

    public class Modification
    {
        private readonly Client client;

        public Modification(Client client)
        {
            this.client = client;
        }

        public ModificationResult AdjustAuthorisation(AdjustAuthorisationRequest request) => Modify("adjustAuthorisation", request.OriginalReference, request);

        public ModificationResult Capture(CaptureRequest request) => Modify("capture", request.OriginalReference, request);

        public ModificationResult Cancel(CancelRequest request) => Modify("cancel", request.OriginalReference, request);

        private ModificationResult Modify(string action, string originalReference, object request)
        {
            string pspReference = client.Call(client.Config.Endpoint + "/" + action, request);
            if (originalReference?.Length != 16 || !originalReference.All(char.IsDigit))
                throw new InvalidOperationException("Original pspReference " + originalReference + " is not valid for " + action);

            return new ModificationResult { PspReference = pspReference, Response = "[" + action + "-received]" };
        }
    }
}
