namespace OEMFDTContainer.DtmRuntime
{
    using System;
    using System.Collections.Generic;
    using Fdt.Dtm;
    using Fdt.Frame;
    using OEMFDTContainer.Runtime;

    /// <summary>The container of an FDT 3 DTM.</summary>
    public interface IDtmContainerFdt3
    {
        ITypeInfoProvider DtmDeviceTypeInfo { get; }

        IocContainer IocContainer { get; }

        bool IsRunning { get; }

        IDtmProxy Dtm { get; }
    }

    /// <summary>Holds the active protocols of a DTM.</summary>
    public interface IDtmActiveProtocolsService
    {
        IReadOnlyCollection<BusProtocol> ActiveProtocols { get; set; }

        void SetActiveProtocolsToDtm(IEnumerable<BusProtocol> protocols);

        bool InitializeActiveProtocols();
    }

    /// <summary>Creates the proxies of FDT 3 DTMs.</summary>
    public interface IDtmRuntimeFactoryFdt3
    {
        IDtmProxy CreateDtmProxy(IDtmContainerFdt3 container, Guid ownerSystemTag);
    }

    /// <summary>The project of the runtime.</summary>
    public interface IDtmRuntimeProject
    {
        IRuntimeTopology RuntimeTopology { get; }

        /// <summary>Opens the catalog.</summary>
        ICatalogProxy GetCatalogProxy();
    }

    /// <summary>The topology of the project.</summary>
    public interface IRuntimeTopology
    {
        /// <summary>Gets the protocols by which a DTM is connected to its owner.</summary>
        IEnumerable<BusProtocol> GetMatchingProtocols(Guid dtmSystemTag, Guid ownerSystemTag);
    }

    /// <summary>A view of the DTM catalog.</summary>
    public interface ICatalogProxy : IDisposable
    {
        IDeviceTypeInfoEntry GetDeviceTypeInfoEntry(ITypeInfoProvider typeInfoProvider);
    }

    /// <summary>The catalog entry of a device type.</summary>
    public interface IDeviceTypeInfoEntry
    {
        object DTM { get; }
    }

    /// <summary>The catalog entry of an FDT 3 DTM.</summary>
    public interface IDtmInfoEntryFdt3
    {
        DtmInfo DtmInfoFdt3 { get; }
    }
}
