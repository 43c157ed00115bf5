/*
 * Exposes a DTM container's protocol and type information through two interop interfaces by
 * forwarding to the owning container. Active-protocol reads, writes and pushes go to the owner
 * cast as IDtmActiveProtocolsService. Type information is captured once at construction, while the
 * proxy and channel data are rebuilt on each access.
 */
namespace OEMFDTContainer.DtmInterop
{
    using System;
    using System.Collections.Generic;
    
    using Fdt.Dtm.Channels;
    using Fdt.Frame;
    using OEMFDTContainer.DtmInterop.Utilities;
    using Runtime = OEMFDTContainer.Runtime;
    using DtmInterop.FdtAdapter;

    using OEMFDTContainer.DtmRuntime;

    internal sealed class DtmProtocolInfoAdapter : IDtmInteropInfoProviderFdt1, IDtmActiveProtocolsService
    {
        public DtmProtocolInfoAdapter(IDtmContainerFdt3 owner, Guid ownerSystemTag)
        {
            this.owner = owner;
            this.ownerSystemTag = ownerSystemTag;
            // The hard cast throws if the owner's DtmDeviceTypeInfo is not an
            // ITypeInfoProviderFdt3, so a mismatch fails at construction instead of at a later
            // property read.
            this.typeInfoProvider = (Runtime.ITypeInfoProviderFdt3)owner.DtmDeviceTypeInfo;
        }

        public IReadOnlyCollection<Runtime.BusProtocol> ActiveProtocols
        {
            // The owner must itself implement IDtmActiveProtocolsService, or this cast throws.
            get => ((IDtmActiveProtocolsService) this.owner).ActiveProtocols;
            set => ((IDtmActiveProtocolsService) this.owner).ActiveProtocols = value;
        }

        public bool InitializeActiveProtocols()
        {
            return false;
        }

        public void SetActiveProtocolsToDtm(IEnumerable<Runtime.BusProtocol> protocols)
        {
            ((IDtmActiveProtocolsService) this.owner).SetActiveProtocolsToDtm(protocols);
        }

        public Guid OwnerSystemTag => this.ownerSystemTag;

        public IDtmProxy DtmProxy
        {
            get
            {
                // Nothing is cached, so each get resolves the factory and calls CreateDtmProxy
                // again.
                var dtmRuntimeFactory = this.owner.IocContainer.Resolve<IDtmRuntimeFactoryFdt3>(true);
                return DataMapper.Adapt<IDtmProxy>(dtmRuntimeFactory.CreateDtmProxy(this.owner, this.OwnerSystemTag));
            }
        }

        public Runtime.ITypeInfoProvider TypeInfoProvider => this.typeInfoProvider;


        public IReadOnlyCollection<Runtime.BusProtocol> RequiredProtocols => this.typeInfoProvider.RequiredProtocols;

        public Fdt.Dtm.DeviceTypeInfo DeviceTypeInfo => this.typeInfoProvider.DeviceTypeInfo;

        public CommunicationChannelInfo ChannelInfo
        {
            get
            {
                // Channel data comes from the live DTM, so reading it while the owner is stopped
                // is refused.
                if (!this.owner.IsRunning)
                {
                    throw new InvalidOperationException(Runtime.Resources.RunningRequired);
                }

                // If the DTM has no Channels, the null-conditional passes null on to DataMap.
                return DataMapper.DataMap<CommunicationChannelInfo>(this.owner.Dtm.Channels?.CommunicationChannelInfos);
            }
        }

        /// <summary>
        /// Unlike ChannelInfo, this reads owner.Dtm without checking IsRunning.
        /// </summary>
        public bool SupportProcessData => this.owner.Dtm.ProcessData != null;

        private readonly IDtmContainerFdt3 owner;

        private readonly Guid ownerSystemTag;

        private readonly Runtime.ITypeInfoProviderFdt3 typeInfoProvider;
    }
}
