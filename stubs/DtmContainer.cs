// Stand-in for the container runtime, which cannot be had here: the FDT 3 DTM's container for this layer, with
// its active protocols, type info, runtime factory, project, topology, catalog and a log that keeps the events.
using System;
using System.Collections.Generic;
using System.Linq;
using Fdt.Dtm;
using Fdt.Frame;
using Fdt.Transformers;
using OEMFDTContainer.DtmRuntime;
using OEMFDTContainer.Runtime;

namespace Stubs
{
	/// <summary>The container of one DTM, and the runtime around it.</summary>
	public sealed class DtmContainer : IDtmContainerFdt3, IDtmActiveProtocolsService, ITypeInfoProviderFdt3, IDtmRuntimeFactoryFdt3,
		IDtmRuntimeProject, IRuntimeTopology, ICatalogProxy, IDeviceTypeInfoEntry, IDtmInfoEntryFdt3, IBaseAspects, IEventLoggingAspect
	{
		/// <summary>Builds the container around a DTM, with transformers for the given protocols.</summary>
		public DtmContainer(DeviceDtm dtm, params Guid[] transformerProtocols)
		{
			this.Dtm = dtm;
			this.RequiredProtocols = new[] { new BusProtocol(dtm.Protocol) };
			this.DeviceTypeInfo = new DeviceTypeInfo { Name = dtm.DtmSystemGuiLabel };
			this.IocContainer.Register<IFdtTransformerManager>(new FdtTransformerManager(transformerProtocols));
			this.IocContainer.Register<IDtmRuntimeFactoryFdt3>(this);
			this.IocContainer.Register<IDtmRuntimeProject>(this);
			this.InitializeActiveProtocols();
		}

		public List<LogEvent> Events { get; } = new List<LogEvent>();

		public IocContainer IocContainer { get; } = new IocContainer();

		public bool IsRunning { get; set; }

		public IDtmProxy Dtm { get; }

		public ITypeInfoProvider DtmDeviceTypeInfo => this;

		public IReadOnlyCollection<BusProtocol> ActiveProtocols { get; set; }

		public IReadOnlyCollection<BusProtocol> RequiredProtocols { get; }

		public DeviceTypeInfo DeviceTypeInfo { get; }

		public IRuntimeTopology RuntimeTopology => this;

		public object DTM => this;

		public DtmInfo DtmInfoFdt3 { get; } = new DtmInfo();

		public IEventLoggingAspect EventLoggingAspect => this;

		public void SetActiveProtocolsToDtm(IEnumerable<BusProtocol> protocols) => this.ActiveProtocols = protocols.ToList();

		/// <summary>Activates the required protocols.</summary>
		public bool InitializeActiveProtocols()
		{
			this.ActiveProtocols = this.RequiredProtocols;
			return true;
		}

		public IDtmProxy CreateDtmProxy(IDtmContainerFdt3 container, Guid ownerSystemTag) => container.Dtm;

		/// <summary>The active protocols connect the DTM to its owner.</summary>
		public IEnumerable<BusProtocol> GetMatchingProtocols(Guid dtmSystemTag, Guid ownerSystemTag) => this.ActiveProtocols;

		public ICatalogProxy GetCatalogProxy() => this;

		public IDeviceTypeInfoEntry GetDeviceTypeInfoEntry(ITypeInfoProvider typeInfoProvider) => this;

		public void LogEvent(LogEvent logEvent) => this.Events.Add(logEvent);

		public void Dispose()
		{
		}
	}
}
