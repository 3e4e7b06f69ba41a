// Stand-in for the models of Adyen's .NET client library.
namespace Adyen.Model.Enum
{
    public enum Environment { Test, Live }
}

namespace Adyen.Model
{
    public class Amount { public string Currency; public long Value; }

    public class PaymentRequest { public string Reference; public Amount Amount; public string Token; }

    public class PaymentResult { public string PspReference, ResultCode, RefusalReason; }
}

namespace Adyen.Model.Modification
{
    public class AdjustAuthorisationRequest { public string OriginalReference; public Amount ModificationAmount; }

    public class CaptureRequest { public string OriginalReference; public Amount ModificationAmount; }

    public class CancelRequest { public string OriginalReference; }

    public class ModificationResult { public string PspReference, Response; }
}

namespace Adyen.Model.Nexo.Message
{
    public class MessageHeader { public string ServiceID, POIID; }
}

namespace Adyen.Model.Nexo
{
    public class SaleToPOIRequest { public Message.MessageHeader MessageHeader; public string SaleTransactionID, Currency; public decimal RequestedAmount; }

    public class SaleToPOIResponse { public string Result, ErrorCondition, TransactionID; }
}
