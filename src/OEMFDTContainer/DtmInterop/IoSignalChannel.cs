/*
 * Presents one process data signal of an FDT 3 DTM as an FDT 1.2 channel. The channel's parameters
 * are an FDTChannel element built from the signal name, protocol id, DTM system tag and device
 * type name. ChannelCollection hands such channels to the FDT 1.2 side as a read-only list.
 */
namespace OEMFDTContainer.DtmInterop
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Xml.Linq;
    using Fdt.Dtm;
    using Fdt.Dtm.IO;
    using Jigfdt.Fdt100;

    /// <summary>The FDT 1.2 channel of one process data signal of an FDT 3 DTM.</summary>
    public sealed class IoSignalChannel : IFdtChannel
    {
        private readonly Guid dtmSystemTag;

        private readonly DeviceTypeInfo deviceTypeInfo;

        private readonly Guid protocolId;

        private readonly IOSignalInfo signal;

        public IoSignalChannel(IDtm dtm, Guid dtmSystemTag, DeviceTypeInfo deviceTypeInfo, Guid protocolId, IProcessData processData, IOSignalInfo signal)
        {
            this.dtmSystemTag = dtmSystemTag;
            this.deviceTypeInfo = deviceTypeInfo;
            this.protocolId = protocolId;
            this.signal = signal;
        }

        public string GetChannelParameters()
        {
            // The XAttribute constructor throws ArgumentNullException on a null value, so the
            // signal must have a name.
            XElement channel = new XElement(
                "FDTChannel",
                new XAttribute("tag", this.signal.Name),
                new XAttribute("protocolId", this.protocolId),
                new XAttribute("dtmSystemTag", this.dtmSystemTag));
            // SetAttributeValue with null adds no attribute, so when the device type info or its
            // name is missing, deviceType is left out rather than written empty.
            channel.SetAttributeValue("deviceType", this.deviceTypeInfo?.Name);
            return channel.ToString();
        }
    }

    /// <summary>The FDT 1.2 collection of channels.</summary>
    public sealed class ChannelCollection : ReadOnlyCollection<IFdtChannel>, IFdtChannelCollection
    {
        /// <summary>
        /// ReadOnlyCollection wraps the given list without copying it, so later changes to that
        /// list show through the collection.
        /// </summary>
        public ChannelCollection(IList<IFdtChannel> channels)
            : base(channels)
        {
        }
    }
}
