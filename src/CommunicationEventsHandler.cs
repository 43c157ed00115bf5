using System;
using System.Collections.Generic;
using System.Linq;
using Jigfdt.Fdt100;
using Fdt.Transformers;
using OEMFDTContainer.DtmInterop;
using OEMFDTContainer.DtmInterop.Utilities;
using Fdt.Communication;

/// <summary>
/// Handles the communication responses for the FDT 1.2
/// communication events.
/// </summary>
internal sealed class CommunicationEventsHandler : CommunicationEventsBase
{
	/// <summary>
	/// References of firmware download sessions, recorded so later responses on them count as known
	/// even though the base class did not issue them.
	/// </summary>
	private readonly List<Guid> firmwareDownloadReferences;

	/// <summary>
	/// Initializes a new instance of the <see cref="CommunicationEventsHandler"/>
	/// class.
	/// </summary>
	/// <param name="communicationEvents">The communication events.</param>
	/// <param name="schemaTransformer">The schema transformer to use.</param>
	public CommunicationEventsHandler(IFdtCommunicationEvents communicationEvents, FdtCommunicationSchemaTransformer schemaTransformer) : base(communicationEvents, schemaTransformer)
	{
		this.firmwareDownloadReferences = new List<Guid>();
	}

	/// <inheritdoc />
	public override bool IsKnownReference(Guid commsRef)
	{
		if (base.IsKnownReference(commsRef) == true)
		{
			return true;
		}

		// A linear search; the list only grows for the lifetime of the handler, and Add is guarded
		// against duplicates.
		return this.firmwareDownloadReferences.Contains(commsRef);
	}

	/// <inheritdoc />
	public override string ProcessResponseXml(TransactionResponse response, string responseData)
	{
		if (FFOperations.IsFmsTransactionType(response, Resources.FmsFlashFirmware))
		{
			Guid actCommRef = response.CommunicationReference;
			Guid ffCommRef = FFOperations.GetFmsCommunicationReference(response);

			// The response is rewritten for every flash firmware transaction so the FDT 1.2 XML
			// carries both the actual and the FMS communication reference.
			responseData = FFOperations.SetReferencesInFdt1Xml(responseData, actCommRef, ffCommRef);

			// Only a write start transaction registers the FMS reference, which the duplicate
			// check keeps unique.
			if (FFOperations.IsFmsTransactionType(response, Resources.FmsWriteStart)
			    && !this.firmwareDownloadReferences.Contains(ffCommRef))
			{
				this.firmwareDownloadReferences.Add(ffCommRef);
			}
		}

		return responseData;
	}
}
