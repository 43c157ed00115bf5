namespace OEMFDTContainer.DtmInterop
{
    using System;
    using System.Collections.Generic;
    using Fdt.Communication;
    using Fdt.Transformers;
    using Jigfdt.Fdt100;

    /// <summary>Hands the FDT 3 communication responses of the connections it opened on to one FDT 1.2 DTM.</summary>
    public abstract class CommunicationEventsBase
    {
        private readonly IFdtCommunicationEvents communicationEvents;

        private readonly FdtCommunicationSchemaTransformer schemaTransformer;

        private readonly HashSet<Guid> communicationReferences = new HashSet<Guid>();

        protected CommunicationEventsBase(IFdtCommunicationEvents communicationEvents, FdtCommunicationSchemaTransformer schemaTransformer)
        {
            this.communicationEvents = communicationEvents;
            this.schemaTransformer = schemaTransformer;
        }

        /// <summary>Gets whether a communication reference belongs to a connection opened here.</summary>
        public virtual bool IsKnownReference(Guid commsRef)
        {
            return this.communicationReferences.Contains(commsRef);
        }

        /// <summary>Processes the FDT 1.2 XML of a response before it is handed on.</summary>
        public virtual string ProcessResponseXml(TransactionResponse response, string responseData)
        {
            return responseData;
        }

        /// <summary>Records the reference of an opened connection and hands the response on.</summary>
        public void OnConnectResponse(TransactionResponse response)
        {
            this.communicationReferences.Add(response.CommunicationReference);
            this.communicationEvents.OnConnectResponse(response.CommunicationReference, this.schemaTransformer.TransformResponse(response));
        }

        /// <summary>Hands a transaction response on a known reference on.</summary>
        public void OnTransactionResponse(TransactionResponse response)
        {
            if (!this.IsKnownReference(response.CommunicationReference))
            {
                return;
            }

            string responseXml = this.ProcessResponseXml(response, this.schemaTransformer.TransformResponse(response));
            this.communicationEvents.OnTransactionResponse(response.CommunicationReference, responseXml);
        }
    }
}
