namespace OEMFDTContainer.DtmInterop.Utilities
{
    using System;
    using System.Xml.Linq;
    using Fdt.Communication;

    /// <summary>Reads and writes the Foundation Fieldbus FMS details of communication responses.</summary>
    public static class FFOperations
    {
        /// <summary>Gets whether a response is of an FMS transaction type or of a type named below it.</summary>
        public static bool IsFmsTransactionType(TransactionResponse response, string transactionType)
        {
            string service = response.Service ?? string.Empty;
            return service == transactionType || service.StartsWith(transactionType + ".", StringComparison.Ordinal);
        }

        /// <summary>Gets the FMS communication reference of a response.</summary>
        public static Guid GetFmsCommunicationReference(TransactionResponse response)
        {
            return response.FmsCommunicationReference;
        }

        /// <summary>Writes the actual and the FMS communication reference into FDT 1.2 response XML.</summary>
        public static string SetReferencesInFdt1Xml(string fdt1Xml, Guid actualReference, Guid fmsReference)
        {
            XElement response = XElement.Parse(fdt1Xml);
            response.SetAttributeValue("communicationReference", actualReference);
            response.SetAttributeValue("fmsCommunicationReference", fmsReference);
            return response.ToString();
        }
    }
}
