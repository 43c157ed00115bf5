/*
 * Declares what the interop layer reads from an FDT 3 DTM to present it as FDT 1.2: its active and
 * required bus protocols, its owner's system tag, proxy and type information.
 * SetActiveProtocolsToDtm is its one member that takes input.
 */
namespace OEMFDTContainer.DtmInterop
{
    using System;
    using System.Collections.Generic;
    using Fdt.Dtm;
    using Fdt.Frame;
    using OEMFDTContainer.Runtime;

    /// <summary>The interop information of an FDT 3 DTM for its FDT 1.2 presentation.</summary>
    public interface IDtmInteropInfoProviderFdt1
    {
        IReadOnlyCollection<BusProtocol> ActiveProtocols { get; }

        IReadOnlyCollection<BusProtocol> RequiredProtocols { get; }

        Guid OwnerSystemTag { get; }

        IDtmProxy DtmProxy { get; }

        ITypeInfoProvider TypeInfoProvider { get; }

        DeviceTypeInfo DeviceTypeInfo { get; }

        void SetActiveProtocolsToDtm(IEnumerable<BusProtocol> protocols);
    }
}
