namespace OEMFDTContainer.DtmInterop.Utilities
{
    using System.Linq;
    using Fdt.Dtm.Network;

    /// <summary>Compares FDT 1.2 network data with the FDT 3 DTM's.</summary>
    public static class NetworkDataInterop
    {
        /// <summary>Gets whether an item must be written: the DTM has no item with its id, or another address.</summary>
        public static bool CheckForChanges(NetworkDataInfo networkDataInfo, NetworkData networkData)
        {
            NetworkData current = networkDataInfo?.NetworkDataItems.OfType<NetworkData>().FirstOrDefault(item => item.Id == networkData.Id);
            return current == null || current.Address != networkData.Address;
        }
    }
}
