using System.Linq;
using Fdt.Dtm.Network;
using Fdt.Frame;

/// <summary>The FDT 3 side of the adapter.</summary>
internal partial class FdtDtmAdapter
{
	private readonly IDtmProxy fdt3Proxy;

	/// <summary>Gets the services of the FDT 3 DTM.</summary>
	protected IDtmProxy DtmServices => this.fdt3Proxy;

	/// <summary>Sets the id of a network data item without id to the id of the first network data item.</summary>
	private static void FixUnitedDeviceAddress(NetworkDataInfo networkDataInfo, ref NetworkData networkData)
	{
		// Id 0 is treated as "no id assigned"; an item that already has an id is kept.
		NetworkData firstNetworkData = networkDataInfo?.NetworkDataItems.OfType<NetworkData>().FirstOrDefault();
		if (networkData.Id == 0 && firstNetworkData != null)
		{
			networkData.Id = firstNetworkData.Id;
		}
	}
}
