/*
 * Exposes a DTM's process data as FDT channels: on request it reads the process data description
 * for the first protocol, flattens nested groups into a list of IO signals, and wraps each signal
 * in an IoSignalChannel. Every channel shares this adapter, the system tag, device type info,
 * protocol id and process data service. End is called right after Begin, so the request waits for
 * the result.
 */
using Fdt.Dtm;
using Fdt.Dtm.IO;
using Jigfdt.Fdt100;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Exceptions;
using System;
using System.Collections.Generic;

namespace OEMFDTContainer.DtmInterop
{
    internal sealed class ProcessDataChannel : FdtDtmAdapter, IDtmChannel
    {
        public ProcessDataChannel(IBaseAspects bases, IDtmInteropInfoProviderFdt1 provider)
            : base(bases, provider)
        {
        }

        IFdtChannelCollection IDtmChannel.GetChannels()
        {
            IProcessData pdService = DtmServices.ProcessData;

            List<IFdtChannel> channels = new List<IFdtChannel>();
            // Without a parameter schema the error is logged and then thrown, so no channels are
            // built.
            if (GetParameterSchema() == null)
            {
                Log(LogEventTypeEnum.Error, ErrorMessages.HostInstanceIdNull());

                throw new FdtInteropException(this, ErrorMessages.HostInstanceIdNull());
            }

            // Only the first protocol is queried, and its id is passed to every channel.
            Guid protocolId = GetFirstProtocol().ProtocolId;
            IAsyncResult res = pdService.BeginGetProcessData(protocolId, null, null);
            ProcessDataInfo processDataInfo = pdService.EndGetProcessData(res);

            List<IOSignalInfo> ioSignals = new List<IOSignalInfo>();
            // Groups may nest; signals are collected depth-first in item order, so [A, Group[B,
            // Group[C]], D] yields A, B, C, D.
            CollectIOSignals(processDataInfo.ProcessDataItems, ioSignals);

            DeviceTypeInfo currentDeviceInfo = InteropInfo.DeviceTypeInfo;

            foreach (var ioChannel in ioSignals)
            {
                var processDataChannel = new IoSignalChannel(
                    this,
                    DtmServices.DtmSystemTag,
                    currentDeviceInfo,
                    protocolId,
                    pdService,
                    ioChannel);

                channels.Add(processDataChannel);
            }

            return new ChannelCollection(channels);
        }

        /// <summary>
        /// Appends to one shared list across recursion levels; a null item list adds nothing, and
        /// items that are neither signals nor groups are skipped.
        /// </summary>
        private static void CollectIOSignals(IEnumerable<ProcessDataItem> iItems, List<IOSignalInfo> oIoSignals)
        {
            if (iItems == null)
            {
                return;
            }

            foreach (ProcessDataItem item in iItems)
            {
                IOSignalInfo ioSignal = item as IOSignalInfo;
                if (ioSignal != null)
                {
                    oIoSignals.Add(ioSignal);
                }
                else
                {
                    ProcessDataGroup groupInfo = item as ProcessDataGroup;
                    if (groupInfo != null)
                    {
                        CollectIOSignals(groupInfo.ProcessDataItems, oIoSignals);
                    }
                }
            }
        }
    }
}
