// Stand-in for the FDT 3 DTM (the device driver), which cannot be had here: its data in memory, read from a
// device file (format in the README).
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Fdt;
using Fdt.Dtm.Channels;
using Fdt.Dtm.IO;
using Fdt.Dtm.Network;
using Fdt.Frame;
using Fdt.Transformers;

namespace Stubs
{
	/// <summary>An FDT 3 DTM of one protocol, read from a device file.</summary>
	public sealed class DeviceDtm : IDtmProxy, INetworkData, IProcessData, IChannels
	{
		private readonly NetworkDataInfo networkDataInfo = new NetworkDataInfo();

		private readonly ProcessDataInfo processDataInfo;

		public DeviceDtm(XElement device)
		{
			this.DtmSystemGuiLabel = (string)device.Attribute("label");
			this.Protocol = (Guid)device.Attribute("protocol");
			this.networkDataInfo.NetworkDataItems.AddRange(DtmParameterData.ReadNetworkData(device));
			this.CommunicationChannelInfos.AddRange(device.Elements("Channel").Select(channel => (string)channel.Attribute("id")));
			XElement processData = device.Element("ProcessData");
			if (processData != null)
			{
				this.processDataInfo = new ProcessDataInfo();
				AddItems(processData, this.processDataInfo.ProcessDataItems);
			}
		}

		public Guid Protocol { get; }

		public AddressInfo AddressInfo { get; private set; }

		public Guid DtmSystemTag { get; } = Guid.NewGuid();

		public string DtmSystemGuiLabel { get; }

		public INetworkData NetworkData => this;

		public IProcessData ProcessData => this.processDataInfo == null ? null : this;

		public IChannels Channels => this.CommunicationChannelInfos.Count == 0 ? null : this;

		public CommunicationChannelInfo CommunicationChannelInfos { get; } = new CommunicationChannelInfo();

		/// <summary>Hands out a copy of the items, as a DTM hands out its data.</summary>
		public NetworkDataInfo GetNetworkDataInfo(Guid protocolId)
		{
			NetworkDataInfo copy = protocolId == this.Protocol ? new NetworkDataInfo() : null;
			copy?.NetworkDataItems.AddRange(this.networkDataInfo.NetworkDataItems);
			return copy;
		}

		public void SetAddressInfo(AddressInfo addressInfo) => this.AddressInfo = addressInfo;

		/// <summary>Replaces the item with the same id, or adds it.</summary>
		public void SetNetworkData(NetworkData networkData)
		{
			FdtList<NetworkDataItem> items = this.networkDataInfo.NetworkDataItems;
			int index = items.FindIndex(item => (item as NetworkData)?.Id == networkData.Id);
			if (index < 0)
			{
				items.Add(networkData);
			}
			else
			{
				items[index] = networkData;
			}
		}

		public IAsyncResult BeginGetProcessData(Guid protocolId, AsyncCallback callback, object state)
		{
			Task<ProcessDataInfo> result = Task.FromResult(this.processDataInfo);
			callback?.Invoke(result);
			return result;
		}

		public ProcessDataInfo EndGetProcessData(IAsyncResult result) => ((Task<ProcessDataInfo>)result).Result;

		private static void AddItems(XElement parent, FdtList<ProcessDataItem> items)
		{
			foreach (XElement element in parent.Elements())
			{
				if (element.Name == "Signal")
				{
					items.Add(new IOSignalInfo { Name = (string)element.Attribute("name") });
				}
				else if (element.Name == "Group")
				{
					ProcessDataGroup group = new ProcessDataGroup();
					AddItems(element, group.ProcessDataItems);
					items.Add(group);
				}
			}
		}
	}
}
