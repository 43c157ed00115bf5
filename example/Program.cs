// The FDT 1.2 frame that loads this layer, played on a device file and a parameter document: it builds the
// container stand-in around the DTM stand-in, calls the layer's jobs and prints what comes back.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Fdt.Communication;
using Fdt.Dtm.Network;
using Fdt.Transformers;
using Jigfdt.Fdt100;
using OEMFDTContainer.DtmInterop;
using Stubs;

XElement device = XElement.Load(args[0]);
DeviceDtm dtm = new DeviceDtm(device);
// The device's own protocol is the only transformer protocol, so a parameter transformer asked for
// any other protocol throws NotSupportedException.
DtmContainer container = new DtmContainer(dtm, dtm.Protocol) { IsRunning = true };
DtmProtocolInfoAdapter info = new DtmProtocolInfoAdapter(container, Guid.NewGuid());
Console.WriteLine("Active protocols: " + string.Join(", ", info.ActiveProtocols.Select(protocol => protocol.ProtocolId)));
Console.WriteLine("Required protocols: " + string.Join(", ", info.RequiredProtocols.Select(protocol => protocol.ProtocolId)));
Console.WriteLine("Process data: " + info.SupportProcessData + "; channel info: " + (info.ChannelInfo == null ? "none" : string.Join(", ", info.ChannelInfo)));

ProcessDataChannel fdt1Dtm = new ProcessDataChannel(container, info);
Console.WriteLine("SetParameters: " + ((IDtmParameter)fdt1Dtm).SetParameters(string.Empty, File.ReadAllText(args[1])));
// AddressInfo stays null until SetAddressInfo is called, so the null-conditional then prints an
// empty list.
Console.WriteLine("Device addresses: " + string.Join(", ", dtm.AddressInfo?.DeviceAddresses.Select(address => address.Id) ?? Enumerable.Empty<int>()));
// GetNetworkDataInfo returns null for a protocol other than the DTM's own, but here it is given
// that protocol and so returns a copy; OfType keeps only NetworkData items.
Console.WriteLine("Network data: " + string.Join(", ", dtm.GetNetworkDataInfo(dtm.Protocol).NetworkDataItems.OfType<NetworkData>().Select(item => item.Id + "=" + item.Address)));
// GetChannels is called only when process data is supported; otherwise the loop runs over an empty
// sequence.
foreach (IFdtChannel channel in info.SupportProcessData ? ((IDtmChannel)fdt1Dtm).GetChannels() : Enumerable.Empty<IFdtChannel>())
{
	Console.WriteLine("Channel: " + channel.GetChannelParameters());
}

CommunicationEventsHandler handler = new CommunicationEventsHandler(new PrintedEvents(), new FdtCommunicationSchemaTransformer());
// Elements are replayed in document order, so a Connect placed before a Response reaches the
// handler first.
foreach (XElement exchange in device.Elements().Where(element => element.Name == "Connect" || element.Name == "Response"))
{
	// The communicationReference attribute is required, since casting a missing attribute to Guid
	// throws; a missing fmsCommunicationReference becomes Guid.Empty, and Data is the element's
	// whole text content.
	TransactionResponse response = new TransactionResponse
	{
		CommunicationReference = (Guid)exchange.Attribute("communicationReference"),
		Service = (string)exchange.Attribute("service"),
		FmsCommunicationReference = (Guid?)exchange.Attribute("fmsCommunicationReference") ?? Guid.Empty,
		Data = exchange.Value,
	};
	Console.WriteLine("FDT 3 " + exchange.Name + " " + response.Service + " on " + response.CommunicationReference);
	(exchange.Name == "Connect" ? (Action<TransactionResponse>)handler.OnConnectResponse : handler.OnTransactionResponse)(response);
}

container.Events.ForEach(logEvent => Console.WriteLine("Log: " + logEvent.Type + " " + logEvent.DtmSystemGuiLabel + ": " + logEvent.Message));

/// <summary>
/// The communication events of the FDT 1.2 DTM, printed.
/// </summary>
internal sealed class PrintedEvents : IFdtCommunicationEvents
{
	/// <summary>
	/// The invoke id is ignored; only the response text is printed, indented under the header line.
	/// </summary>
	public void OnConnectResponse(Guid invokeId, string response) => Console.WriteLine("  to the FDT 1.2 DTM: " + response);

	public void OnTransactionResponse(Guid invokeId, string response) => Console.WriteLine("  to the FDT 1.2 DTM: " + response);
}
