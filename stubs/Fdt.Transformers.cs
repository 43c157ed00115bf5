// Stand-in for the FDT 3 transformer library, which cannot be had here: the transformers this layer calls,
// reading and writing the plain parameter document of the README.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Fdt.Communication;
using Fdt.Dtm;
using Fdt.Dtm.Network;

namespace Fdt.Transformers
{
	/// <summary>Gives the transformers of the supported protocols.</summary>
	public interface IFdtTransformerManager
	{
		IEnumerable<Guid> SupportedProtocols { get; }

		DtmParameterSchemaTransformer GetDtmParameterSchemaTransformer(Guid protocolId);
	}

	/// <summary>A transformer manager for a fixed set of protocols.</summary>
	public sealed class FdtTransformerManager : IFdtTransformerManager
	{
		public FdtTransformerManager(params Guid[] supportedProtocols)
		{
			this.SupportedProtocols = supportedProtocols;
		}

		public IEnumerable<Guid> SupportedProtocols { get; }

		public DtmParameterSchemaTransformer GetDtmParameterSchemaTransformer(Guid protocolId)
		{
			if (!this.SupportedProtocols.Contains(protocolId))
			{
				throw new NotSupportedException("No parameter transformer for protocol " + protocolId + ".");
			}

			return new DtmParameterSchemaTransformer(protocolId);
		}
	}

	public enum ModificationInDtm
	{
	}

	public sealed class DtmParameterSchemaTransformer
	{
		public DtmParameterSchemaTransformer(Guid protocolId)
		{
			this.ProtocolId = new[] { protocolId };
		}

		public IReadOnlyList<Guid> ProtocolId { get; }

		/// <summary>Writes the parameter document from what it is given.</summary>
		public string CreateParameterXml(DeviceTypeInfo deviceTypeInfo, ModificationInDtm modification, List<Guid> activeProtocols, AddressInfo addressInfo,
			NetworkDataInfo networkDataInfo, string systemTag, string label, string dtmData, List<Guid> protocolIds)
		{
			return new XElement(
				"DtmParameter",
				new XAttribute("deviceType", deviceTypeInfo?.Name ?? string.Empty),
				new XAttribute("modification", modification),
				new XAttribute("tag", systemTag ?? string.Empty),
				new XAttribute("label", label ?? string.Empty),
				(activeProtocols ?? protocolIds).Select(id => new XElement("ActiveProtocol", new XAttribute("id", id))),
				addressInfo == null ? null : new XElement(
					"AddressInfo",
					new XAttribute("protocolId", addressInfo.ProtocolId),
					addressInfo.DeviceAddresses.Select(address => new XElement("DeviceAddress", new XAttribute("id", address.Id)))),
				networkDataInfo?.NetworkDataItems.OfType<NetworkData>().Select(item => new XElement("NetworkData", new XAttribute("id", item.Id), new XAttribute("address", item.Address))),
				dtmData).ToString();
		}
	}

	public sealed class DtmParameterData
	{
		public List<Guid> ActiveProtocols { get; private set; }

		public AddressInfo AddressInfo { get; private set; }

		public NetworkDataInfo NetworkDataInfo { get; private set; }

		/// <summary>Reads a parameter document; an address info without protocol is the transformer's.</summary>
		public static DtmParameterData CreateFromXml(DtmParameterSchemaTransformer transformer, string xml)
		{
			XElement document = XElement.Parse(xml);
			DtmParameterData data = new DtmParameterData();
			if (document.Elements("ActiveProtocol").Any())
			{
				data.ActiveProtocols = document.Elements("ActiveProtocol").Select(protocol => (Guid)protocol.Attribute("id")).ToList();
			}

			XElement addressInfo = document.Element("AddressInfo");
			if (addressInfo != null)
			{
				data.AddressInfo = new AddressInfo { ProtocolId = (Guid?)addressInfo.Attribute("protocolId") ?? transformer.ProtocolId[0] };
				data.AddressInfo.DeviceAddresses.AddRange(addressInfo.Elements("DeviceAddress").Select(address => new DeviceAddress { Id = (int)address.Attribute("id") }));
			}

			if (document.Elements("NetworkData").Any())
			{
				data.NetworkDataInfo = new NetworkDataInfo();
				data.NetworkDataInfo.NetworkDataItems.AddRange(ReadNetworkData(document));
			}

			return data;
		}

		public static IEnumerable<NetworkData> ReadNetworkData(XElement parent)
		{
			return parent.Elements("NetworkData").Select(item => new NetworkData { Id = (int)item.Attribute("id"), Address = (string)item.Attribute("address") });
		}
	}

	/// <summary>Turns FDT 3 communication responses into FDT 1.2 response XML.</summary>
	public sealed class FdtCommunicationSchemaTransformer
	{
		public string TransformResponse(TransactionResponse response)
		{
			XElement xml = new XElement("TransactionResponse", new XAttribute("communicationReference", response.CommunicationReference), response.Data);
			xml.SetAttributeValue("service", response.Service);
			return xml.ToString();
		}
	}
}

namespace Fdt.Transformers.Fdt3
{
}

namespace Fdt.Transformers.Fdt3.Common
{
}

namespace Fdt.Transformers.Fdt3.PrivateUI
{
}
