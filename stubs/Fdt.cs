// Stand-in for the FDT 3 type library, which cannot be had here: the types and members this layer uses.
using System;
using System.Collections.Generic;
using Fdt.Dtm.Channels;
using Fdt.Dtm.IO;
using Fdt.Dtm.Network;

namespace Fdt
{
	public class FdtList<T> : List<T>
	{
	}
}

namespace Fdt.Dtm
{
	public sealed class DeviceTypeInfo
	{
		public string Name { get; set; }
	}

	public sealed class DtmInfo
	{
		public DtmInfo Clone() => (DtmInfo)this.MemberwiseClone();
	}
}

namespace Fdt.Dtm.DataAccess
{
}

namespace Fdt.Dtm.IO
{
	public interface IProcessData
	{
		IAsyncResult BeginGetProcessData(Guid protocolId, AsyncCallback callback, object state);

		ProcessDataInfo EndGetProcessData(IAsyncResult result);
	}

	public sealed class ProcessDataInfo
	{
		public FdtList<ProcessDataItem> ProcessDataItems { get; } = new FdtList<ProcessDataItem>();
	}

	public abstract class ProcessDataItem
	{
	}

	public sealed class IOSignalInfo : ProcessDataItem
	{
		public string Name { get; set; }
	}

	public sealed class ProcessDataGroup : ProcessDataItem
	{
		public FdtList<ProcessDataItem> ProcessDataItems { get; } = new FdtList<ProcessDataItem>();
	}
}

namespace Fdt.Dtm.Network
{
	public interface INetworkData
	{
		/// <summary>Gets the network data of a protocol, or null.</summary>
		NetworkDataInfo GetNetworkDataInfo(Guid protocolId);

		void SetAddressInfo(AddressInfo addressInfo);

		void SetNetworkData(NetworkData networkData);
	}

	public sealed class NetworkDataInfo
	{
		public FdtList<NetworkDataItem> NetworkDataItems { get; } = new FdtList<NetworkDataItem>();
	}

	public abstract class NetworkDataItem
	{
	}

	public sealed class NetworkData : NetworkDataItem
	{
		public int Id { get; set; }

		public string Address { get; set; }
	}

	public sealed class AddressInfo
	{
		public Guid ProtocolId { get; set; }

		public FdtList<DeviceAddress> DeviceAddresses { get; } = new FdtList<DeviceAddress>();
	}

	/// <summary>A device address, bound to the network data item of its id.</summary>
	public sealed class DeviceAddress
	{
		public int Id { get; set; }
	}
}

namespace Fdt.Dtm.Channels
{
	public interface IChannels
	{
		CommunicationChannelInfo CommunicationChannelInfos { get; }
	}

	/// <summary>The ids of the communication channels.</summary>
	public sealed class CommunicationChannelInfo : FdtList<string>
	{
	}
}

namespace Fdt.Communication
{
	/// <summary>An FDT 3 communication response: its reference, transaction type, FMS reference and data.</summary>
	public sealed class TransactionResponse
	{
		public Guid CommunicationReference { get; set; }

		public string Service { get; set; }

		public Guid FmsCommunicationReference { get; set; }

		public string Data { get; set; }
	}
}

namespace Fdt.Frame
{
	/// <summary>The frame's proxy of an FDT 3 DTM and its services; a service it lacks is null.</summary>
	public interface IDtmProxy
	{
		Guid DtmSystemTag { get; }

		string DtmSystemGuiLabel { get; }

		INetworkData NetworkData { get; }

		IProcessData ProcessData { get; }

		IChannels Channels { get; }
	}
}
