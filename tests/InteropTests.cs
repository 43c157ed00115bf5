/*
 * Tests the FDT 1.2 interop layer by building a device DTM from device.xml, placing it in a
 * running container, and wrapping both in a protocol-info adapter and a process data channel, as
 * Build does. Each test builds fresh objects, so no state carries between tests. The transformer
 * protocol given to the container decides the path: Protocol, read from the device, lets
 * conversions succeed, while Other makes them fail and log. The communication test feeds responses
 * through a handler into RecordedEvents, which parses each XML answer into a list in arrival
 * order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Fdt.Communication;
using Fdt.Dtm.Network;
using Fdt.Transformers;
using Jigfdt.Fdt100;
using OEMFDTContainer.DtmInterop;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Exceptions;
using Stubs;
using Xunit;

/// <summary>
/// The jobs of the interop layer on the example's files, joined as the frame joins them.
/// </summary>
public class InteropTests
{
	/// <summary>
	/// Loaded once for the class; XElement.Load resolves the relative path against the current
	/// directory, so device.xml and parameters.xml must sit there.
	/// </summary>
	private static readonly XElement Device = XElement.Load("device.xml");

	/// <summary>
	/// Other is a fresh Guid, so it matches no protocol in the device and drives the failure paths.
	/// </summary>
	private static readonly Guid Protocol = (Guid)Device.Attribute("protocol"), Other = Guid.NewGuid();

	/// <summary>
	/// The channel gets the same container and adapter, so whatever it changes can be read back
	/// through them. The optional device replaces device.xml.
	/// </summary>
	private static (DeviceDtm Dtm, DtmContainer Container, DtmProtocolInfoAdapter Info, ProcessDataChannel Fdt1) Build(Guid transformerProtocol, XElement device = null)
	{
		DeviceDtm dtm = new DeviceDtm(device ?? Device);
		DtmContainer container = new DtmContainer(dtm, transformerProtocol) { IsRunning = true };
		DtmProtocolInfoAdapter info = new DtmProtocolInfoAdapter(container, Guid.NewGuid());
		return (dtm, container, info, new ProcessDataChannel(container, info));
	}

	/// <summary>
	/// Only NetworkData items are kept, in list order, so an index such as [2] means the third such
	/// item.
	/// </summary>
	private static List<NetworkData> Items(DeviceDtm dtm) => dtm.GetNetworkDataInfo(Protocol).NetworkDataItems.OfType<NetworkData>().ToList();

	[Fact]
	public void SetParametersImportsTheDocument()
	{
		var (dtm, container, info, _) = Build(Protocol);
		// Two active protocols are set so the test can see the import narrow them to Protocol
		// alone.
		container.ActiveProtocols = new[] { new BusProtocol(Protocol), new BusProtocol(Other) };
		// Kept by reference: Assert.Same later shows the import left this item's object in place.
		NetworkData unchanged = Items(dtm)[1];

		IDtmParameter fdt1 = new ProcessDataChannel(container, info);
		Assert.True(fdt1.SetParameters(string.Empty, File.ReadAllText("parameters.xml")));
		Assert.Equal(new[] { new BusProtocol(Protocol) }, container.ActiveProtocols);
		Assert.Equal(1, dtm.AddressInfo.DeviceAddresses.Single().Id);
		// Each entry is "id address", in the list's order, after parameters.xml is applied.
		Assert.Equal(new[] { "1 20", "2 18", "3 21", "4 22" }, Items(dtm).Select(item => item.Id + " " + item.Address));
		Assert.Same(unchanged, Items(dtm)[1]);
		Assert.Empty(container.Events);

		// A second import that restores a value is written too.
		Assert.True(fdt1.SetParameters(string.Empty, "<DtmParameter><NetworkData id='3' address='19'/></DtmParameter>"));
		// Index 2 is id 3 in the order checked above, so its address goes from 21 to 19.
		Assert.Equal("19", Items(dtm)[2].Address);
	}

	[Fact]
	public void SetParametersFailsAndLogs()
	{
		// With Other the conversion fails, logging a warning and then an error.
		var (dtm, container, _, fdt1) = Build(Other);
		Assert.False(((IDtmParameter)fdt1).SetParameters(string.Empty, "<DtmParameter/>"));
		Assert.Equal(new[] { LogEventTypeEnum.Warning, LogEventTypeEnum.Error }, container.Events.Select(logEvent => logEvent.Type));
		Assert.Equal(ErrorMessages.ConversionFdt1From3Exception, container.Events[1].Message);
		// Guid.ToString() gives lowercase hex, so the expected id is the system tag upper-cased
		// and wrapped in braces.
		Assert.Equal("{" + dtm.DtmSystemTag.ToString().ToUpperInvariant() + "}", container.Events[1].DtmId);

		(_, container, _, fdt1) = Build(Protocol);
		// The root element is never closed, so parsing fails and only one error is logged, with no
		// warning.
		Assert.False(((IDtmParameter)fdt1).SetParameters(string.Empty, "<DtmParameter>"));
		Assert.Equal(LogEventTypeEnum.Error, container.Events.Single().Type);
	}

	[Fact]
	public void FixedFdt1AnswersStayAsWritten()
	{
		ProcessDataChannel fdt1 = Build(Protocol).Fdt1;
		IDtm dtm = fdt1;
		IDtmSingleInstanceDataAccess dataAccess = fdt1;

		// Every bool method of IDtm answers false, whatever it is given.
		Assert.All(
			new[]
			{
				dtm.Environment(string.Empty, null), dtm.InitNew(string.Empty), dtm.Config(string.Empty), dtm.SetCommunication(null), dtm.PrepareToRelease(),
				dtm.PrepareToReleaseCommunication(), dtm.ReleaseCommunication(), dtm.PrepareToDelete(), dtm.SetLanguage(7),
				dtm.InvokeFunctionRequest(string.Empty, string.Empty), dtm.PrivateDialogEnabled(true),
			},
			Assert.False);
		Assert.Equal(Resources.EmptyXmlDocument, dtm.GetFunctions(string.Empty));
		Assert.Equal(Resources.EmptyXmlDocument, dataAccess.GetItemList());
		// Read and Write throw instead of answering.
		Assert.Throws<COMException>(() => dataAccess.Read("item"));
		Assert.Throws<COMException>(() => dataAccess.Write("<FDT/>"));
	}

	[Fact]
	public void GetChannelsListsSignalsDepthFirst()
	{
		var (dtm, _, _, fdt1) = Build(Protocol);
		// Each channel's parameters are parsed as XML so their attributes can be compared.
		List<XElement> channels = ((IDtmChannel)fdt1).GetChannels().Select(channel => XElement.Parse(channel.GetChannelParameters())).ToList();
		Assert.Equal(new[] { "Setpoint", "Actual", "Upper", "Lower", "Status" }, channels.Select(channel => (string)channel.Attribute("tag")));
		// Device type and system tag are joined with a space and checked as one string.
		Assert.All(channels, channel => Assert.Equal("Valve positioner " + dtm.DtmSystemTag, channel.Attribute("deviceType").Value + " " + channel.Attribute("dtmSystemTag").Value));

		var (_, container, _, unmatched) = Build(Other);
		// With Other, listing channels throws and logs a single warning.
		Assert.Throws<FdtInteropException>(() => ((IDtmChannel)unmatched).GetChannels());
		Assert.Equal(LogEventTypeEnum.Warning, container.Events.Single().Type);
	}

	[Fact]
	public void FlashFirmwareResponsesCarryBothReferencesAndOnlyWriteStartRegisters()
	{
		// A new sink and handler per call keep references from one exchange out of the next. The
		// connect response uses the first reference, so Responses holds it at index 0 and then
		// each response handed on.
		List<XElement> Exchange(params TransactionResponse[] responses)
		{
			RecordedEvents events = new RecordedEvents();
			CommunicationEventsHandler handler = new CommunicationEventsHandler(events, new FdtCommunicationSchemaTransformer());
			handler.OnConnectResponse(new TransactionResponse { CommunicationReference = responses[0].CommunicationReference });
			Array.ForEach(responses, handler.OnTransactionResponse);
			return events.Responses;
		}

		Guid actual = Guid.NewGuid(), fms = Guid.NewGuid();
		TransactionResponse read = Response(actual, "FmsRead", fms);
		// Write start on the actual reference registers the FMS reference; WriteEnd then arrives
		// on it, and the plain read passes through. Three responses plus the connect answer make
		// 4.
		List<XElement> arrived = Exchange(Response(actual, Resources.FmsWriteStart, fms), Response(fms, Resources.FmsFlashFirmware + ".WriteEnd", fms), read);
		Assert.Equal(4, arrived.Count);
		Assert.Equal(actual + " " + fms, arrived[1].Attribute("communicationReference").Value + " " + arrived[1].Attribute("fmsCommunicationReference").Value);
		Assert.Equal(fms, (Guid)arrived[2].Attribute("communicationReference"));
		// The read must match a fresh transformer's output exactly, as a string.
		Assert.Equal(new FdtCommunicationSchemaTransformer().TransformResponse(read), arrived[3].ToString());

		// Another flash firmware response gets both references but registers nothing; an unknown reference is not handed on.
		arrived = Exchange(Response(actual, Resources.FmsFlashFirmware + ".WriteSegment", fms), Response(fms, Resources.FmsWriteStart, fms));
		// 2 means the connect answer plus the WriteSegment response; the write start on the
		// unregistered FMS reference was dropped.
		Assert.Equal(2, arrived.Count);
		Assert.Equal(fms, (Guid)arrived[1].Attribute("fmsCommunicationReference"));
	}

	[Fact]
	public void InteropInfoReadsAndChangesTheOwner()
	{
		var (dtm, container, info, _) = Build(Protocol);
		info.SetActiveProtocolsToDtm(new[] { new BusProtocol(Other) });
		Assert.Equal(new[] { new BusProtocol(Other) }, container.ActiveProtocols);
		// RequiredProtocols is Protocol, so assigning it back makes the container's active list
		// Protocol only.
		info.ActiveProtocols = info.RequiredProtocols;
		Assert.Equal(new[] { new BusProtocol(Protocol) }, container.ActiveProtocols);
		Assert.Same(dtm, info.DtmProxy);
		Assert.Equal(new[] { "H1-1" }, info.ChannelInfo);
		Assert.True(info.SupportProcessData);
	}

	[Fact]
	public void ChannelInfoNeedsARunningOwner()
	{
		// A device with just a protocol attribute gives no channel info and no process data
		// support.
		var (_, container, info, _) = Build(Protocol, new XElement("Device", new XAttribute("protocol", Protocol)));
		Assert.Null(info.ChannelInfo);
		Assert.False(info.SupportProcessData);
		// Once the container stops, reading ChannelInfo throws with the RunningRequired message.
		container.IsRunning = false;
		Assert.Equal(OEMFDTContainer.Runtime.Resources.RunningRequired, Assert.Throws<InvalidOperationException>(() => info.ChannelInfo).Message);
	}

	private static TransactionResponse Response(Guid reference, string service, Guid fmsReference)
	{
		return new TransactionResponse { CommunicationReference = reference, Service = service, FmsCommunicationReference = fmsReference, Data = "data" };
	}

	/// <summary>
	/// The communication events of an FDT 1.2 DTM, recorded.
	/// </summary>
	private sealed class RecordedEvents : IFdtCommunicationEvents
	{
		public List<XElement> Responses { get; } = new List<XElement>();

		/// <summary>
		/// Both kinds of response go into one list, in the order they arrive.
		/// </summary>
		public void OnConnectResponse(Guid invokeId, string response) => this.Responses.Add(XElement.Parse(response));

		public void OnTransactionResponse(Guid invokeId, string response) => this.Responses.Add(XElement.Parse(response));
	}
}
