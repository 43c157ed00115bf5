using System;
using System.Collections.Generic;
using System.Linq;
using Fdt;
using Fdt.Dtm;
using Fdt.Dtm.DataAccess;
using Fdt.Dtm.IO;
using Fdt.Dtm.Network;
using Fdt.Transformers;
using Jigfdt.Fdt100;
using OEMFDTContainer.DtmRuntime;
using OEMFDTContainer.DtmInterop;
using OEMFDTContainer.Runtime.Exceptions;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Utilities.Fdt1;
using OEMFDTContainer.DtmInterop.Utilities;
using Fdt.Communication;
using Fdt.Dtm.Channels;
using Fdt.Transformers.Fdt3.PrivateUI;
using Fdt.Transformers.Fdt3;
using Fdt.Transformers.Fdt3.Common;
using OEMFDTContainer.DtmRuntime.Interfaces.Fdt1;
using OEMFDTContainer.Runtime.Utilities.Fdt3;
using System.Runtime.InteropServices;

/// <summary>
/// Used to create a wrapper for the FDT 1.2 DTM around
/// the FDT 3.0 DTM installed on the system.
/// </summary>
internal partial class FdtDtmAdapter : DtmBase, IDtm, IDtmInformation, IDtmParameter, IDtmSingleInstanceDataAccess
{
	/// <summary>
	/// Reference to the interop information that the object
	/// is based on.
	/// </summary>
	protected readonly IDtmInteropInfoProviderFdt1 InteropInfo;

	/// <summary>
	/// The transformer manager for the container generating this
	/// DTM instance.
	/// </summary>
	private readonly IFdtTransformerManager transformerManager;

	/// <summary>
	/// Cache the network data for the active protocol.
	/// </summary>
	private readonly Dictionary<Guid, NetworkDataInfo> networkDataInfoCache;

	/// <summary>
	/// Contains the protocols for the actual DTM instance.
	/// </summary>
	private readonly IReadOnlyCollection<BusProtocol> activeProtocols;

	/// <summary>
	/// Initializes a new instance of the <see cref="FdtDtmAdapter" /> class.
	/// </summary>
	/// <param name="aspects">The aspects of the device type wrapper.</param>
	/// <param name="interopInfo">The interop information.</param>
	public FdtDtmAdapter(IBaseAspects aspects, IDtmInteropInfoProviderFdt1 interopInfo)
		: base(aspects)
	{
		// Entries are keyed by protocol id and filled lazily by GetNetworkInfo; a later read for
		// the same protocol reuses the stored value unless a refresh is forced.
		this.networkDataInfoCache = new Dictionary<Guid, NetworkDataInfo>();

		this.InteropInfo = interopInfo;
		this.fdt3Proxy = interopInfo.DtmProxy;
		this.transformerManager = this.IocContainer.Resolve<IFdtTransformerManager>(true);

		// Matched once at construction and never recomputed, so GetFirstProtocol always sees this
		// set; if it is empty, First() throws.
		this.activeProtocols = this.GetMatchingProtocols(this.fdt3Proxy.DtmSystemTag, this.InteropInfo.OwnerSystemTag);
	}

	/// <summary>
	/// Gets the first active protocol for the FDT 3 DTM object.
	/// </summary>
	/// <returns>
	/// The first <see cref="BusProtocol" /> object.
	/// </returns>
	protected BusProtocol GetFirstProtocol()
	{
		// Throws InvalidOperationException when no protocol matched; GetParameterSchema turns that
		// into an FdtInteropException.
		return this.activeProtocols.First();
	}

	#region Implementation - IDtm

	/// <inheritdoc />
	bool IDtm.Environment(string name, IFdtContainer value)
	{
		return false;
	}

	/// <inheritdoc />
	bool IDtm.InitNew(string bstrDataStream)
	{
		return false;
	}

	/// <inheritdoc />
	bool IDtm.Config(string bstrDataStream)
	{
		return false;
	}

	/// <inheritdoc />
	bool IDtm.SetCommunication(IFdtCommunication communication)
	{
		return false;
	}

	/// <inheritdoc />
	bool IDtm.PrepareToRelease()
	{
		return false;
	}

	/// <inheritdoc />
	bool IDtm.PrepareToReleaseCommunication()
	{
		return false;
	}

	/// <inheritdoc />
	bool IDtm.ReleaseCommunication()
	{
		return false;
	}

	/// <inheritdoc />
	bool IDtm.PrepareToDelete()
	{
		return false;
	}

	/// <inheritdoc />
	bool IDtm.SetLanguage(int langId)
	{
		return false;
	}

	/// <inheritdoc />
	string IDtm.GetFunctions(string type)
	{
		return Resources.EmptyXmlDocument;
	}

	/// <inheritdoc />
	bool IDtm.InvokeFunctionRequest(string xml, string documentInfo)
	{
		// not implementable
		return false;
	}

	/// <inheritdoc />
	bool IDtm.PrivateDialogEnabled(bool completeGui)
	{
		return false;
	}
	#endregion

	/// <summary>
	/// A null FDT 3 document is passed on as an empty string, so the transformer never receives
	/// null data.
	/// </summary>
	private string TransformFromFdt3(DtmParameterSchemaTransformer transformer, DeviceTypeInfo deviceTypeInfo, ModificationInDtm modificationInDtm, string fdt3XmlData)
	{
		if (fdt3XmlData == null)
		{
			fdt3XmlData = string.Empty;
		}

		return TransformerXmlHelper.ProcessXml(transformer.CreateParameterXml(deviceTypeInfo, modificationInDtm, null, null, null,
			null, null, fdt3XmlData, transformer.ProtocolId.ToList()));
	}
	/// <summary>
	/// Returns the cached entry unless forceRefresh is set; a refresh replaces the old entry rather
	/// than adding a second, since Add would throw on a duplicate key.
	/// </summary>
	private NetworkDataInfo GetNetworkInfo(Guid protocol, bool forceRefresh)
	{
		if (this.networkDataInfoCache.ContainsKey(protocol) && !forceRefresh)
		{
			return this.networkDataInfoCache[protocol];
		}
		NetworkDataInfo dataInfo = this.fdt3Proxy.NetworkData.GetNetworkDataInfo(protocol);
		// The key can already exist here only when forceRefresh was requested.
		if(this.networkDataInfoCache.ContainsKey(protocol))
		{
			this.networkDataInfoCache.Remove(protocol);
		}
		this.networkDataInfoCache.Add(protocol, dataInfo);
		return dataInfo;
	}

	#region Implementation - DtmParameter
	/// <inheritdoc />
	bool IDtmParameter.SetParameters(string parameterPath, string xml)
	{
		try
		{
			// GetParameterSchema throws instead of returning null when the transformer is missing;
			// that throw lands in the catch below and becomes false.
			var fdt3Transformer = this.GetParameterSchema();
			if (fdt3Transformer == null)
			{
				return false;
			}

			DtmParameterData dtmImportExport = DtmParameterData.CreateFromXml(fdt3Transformer, xml);

			IReadOnlyCollection<BusProtocol> requiredProtocols = this.InteropInfo.RequiredProtocols;
			List<Guid> activeProtocols = dtmImportExport.ActiveProtocols;
			// Protocols are changed only when the document names active protocols and the owner
			// has required ones; otherwise the current selection stays.
			if (activeProtocols != null && requiredProtocols != null && requiredProtocols.Any())
			{
				IReadOnlyCollection<BusProtocol> currentActiveProtocols = this.InteropInfo.ActiveProtocols;
				// The active set is rewritten only when counts differ or a current protocol is
				// absent from the document, to avoid a needless reset.
				if (currentActiveProtocols.Count != activeProtocols.Count || currentActiveProtocols.Any(p => !activeProtocols.Contains(p.ProtocolId)))
				{
					// Only protocols that are both required and named in the document are set; ids
					// in the document with no required match are dropped.
					IEnumerable<BusProtocol> protocolsToSet = requiredProtocols.Where(p => activeProtocols.Contains(p.ProtocolId));
					this.InteropInfo.SetActiveProtocolsToDtm(protocolsToSet);
				}
			}

			// set NetworkData and AddressInfo
			if (this.fdt3Proxy.NetworkData != null && dtmImportExport.AddressInfo != null)
			{
				AddressInfo addressInfo = dtmImportExport.AddressInfo;
				// Runs before SetAddressInfo so that a lone device address with id 0 goes to the
				// DTM already bound to the first network data item.
				FixUnitedDeviceAddress(this.fdt3Proxy.NetworkData, ref addressInfo);
				this.fdt3Proxy.NetworkData.SetAddressInfo(addressInfo);
			}

			if (this.fdt3Proxy.NetworkData != null && dtmImportExport.NetworkDataInfo != null && dtmImportExport.NetworkDataInfo.NetworkDataItems != null)
			{
				// get NetworkDataInfo of actual active protocol
				NetworkDataInfo networkDataInfoDtm = this.GetNetworkInfo(this.GetFirstProtocol().ProtocolId, true);

				// loop through all network data items stored in import/export document
				foreach (NetworkData networkData in dtmImportExport.NetworkDataInfo.NetworkDataItems.OfType<NetworkData>().ToList())
				{
					// Copied into a local because a foreach variable cannot be passed by ref.
					NetworkData networkDataToSet = networkData;

					// Update in Dtm only when needed
					if (NetworkDataInterop.CheckForChanges(networkDataInfoDtm, networkData) == true)
					{
						// A network data item may be rewritten by the fix-up, which is why it is
						// passed by ref.
						FixUnitedDeviceAddress(networkDataInfoDtm, ref networkDataToSet);
						this.fdt3Proxy.NetworkData.SetNetworkData(networkDataToSet);
					}
				}
			}
		}
		catch (Exception ex)
		{
			// Any failure, including a missing transformer or a protocol error, is logged and
			// reported as false, not rethrown to the FDT 1.2 caller.
			this.Log(LogEventTypeEnum.Error, ex.Message, ex);
			return false;
		}

		return true;
	}
	#endregion

	#region Implementation - IDtmSingleInstanceDataAccess
		string IDtmSingleInstanceDataAccess.GetItemList()
		{
			return Resources.EmptyXmlDocument;
		}

		string IDtmSingleInstanceDataAccess.Read(string itemName)
		{
			// 0x80004005 is E_FAIL; this always throws, so the return below is never reached.
			Marshal.ThrowExceptionForHR(unchecked((int)0x80004005));

			return null;
		}

		string IDtmSingleInstanceDataAccess.Write(string doc)
		{
			// Always throws E_FAIL, as Read does; the return is never reached.
			Marshal.ThrowExceptionForHR(unchecked((int)0x80004005));

			return null;
		}
	#endregion
	/// <summary>
	/// Creates the log event and forwards it to the registered logger.
	/// </summary>
	/// <param name="eventType">The event type to log.</param>
	/// <param name="message">The message.</param>
	/// <param name="data">The data.</param>
	protected override void Log(LogEventTypeEnum eventType, string message, params object[] data)
	{
		// Logging is skipped silently when no logging aspect is registered.
		if (this.EventLoggingAspect == null)
		{
			return;
		}

		LogEvent logEvent = new LogEvent
		{
			Type = eventType,
			Source = AssemblyInfo.AssemblyName,
			DtmId = GuidConverter.GuidToString(this.fdt3Proxy.DtmSystemTag),
			DtmSystemGuiLabel = this.fdt3Proxy.DtmSystemGuiLabel,
			Message = message,
			Data = data
		};

		this.EventLoggingAspect.LogEvent(logEvent);
	}

	/// <summary>
	/// Gets the FDT 3 parameter transformer.
	/// </summary>
	/// <returns>The parameter transformer or <c>null</c>.</returns>
	/// <exception cref="FdtInteropException">If the transformer is not available.</exception>
	protected DtmParameterSchemaTransformer GetParameterSchema()
	{
		try
		{
			return this.transformerManager.GetDtmParameterSchemaTransformer(this.GetFirstProtocol().ProtocolId);
		}
		catch (Exception ex)
		{
			// The full exception text goes into the warning log, while the thrown exception
			// carries only the short message plus the inner exception.
			string log = ErrorMessages.ConversionFdt1From3Exception + Environment.NewLine + ex;
			this.Log(LogEventTypeEnum.Warning, log);
			throw new FdtInteropException(this, ErrorMessages.ConversionFdt1From3Exception, ex);
		}
	}

	/// <summary>
	/// Sets the device address to the id of the first network data item
	/// when the address info holds a single device address without id.
	/// </summary>
	/// <param name="networkData">The network data of the FDT 3 DTM.</param>
	/// <param name="addressInfo">The address info to fix.</param>
	private static void FixUnitedDeviceAddress(INetworkData networkData, ref AddressInfo addressInfo)
	{
		if (networkData == null)
		{
			return;
		}

		if (addressInfo?.DeviceAddresses == null || addressInfo.DeviceAddresses.Count == 0)
		{
			return;
		}

		FdtList<DeviceAddress> deviceAddresses = addressInfo.DeviceAddresses;
		// Only a single address can be matched unambiguously, so several addresses are left as
		// they are.
		if (deviceAddresses.Count > 1)
		{
			return;
		}

		// Id 0 is treated as "no id assigned"; an address that already has an id is kept.
		if (deviceAddresses[0].Id != 0)
		{
			return;
		}

		FdtList<NetworkDataItem> networkDataItems = networkData.GetNetworkDataInfo(addressInfo.ProtocolId)?.NetworkDataItems;
		if (networkDataItems == null || networkDataItems.Count == 0)
		{
			return;
		}

		// Items of other NetworkDataItem types are skipped; the first plain NetworkData supplies
		// the id.
		NetworkData firstNetworkData = networkDataItems.FirstOrDefault(item => item is NetworkData) as NetworkData;
		if (firstNetworkData == null)
		{
			return;
		}

		addressInfo.DeviceAddresses[0].Id = firstNetworkData.Id;
	}

	/// <summary>
	/// Gets a copy of the FDT 3 DTM information from the catalog.
	/// </summary>
	/// <returns>The DTM information.</returns>
	private DtmInfo GetDtmInfo()
	{
		using (ICatalogProxy catalogProxy = this.IocContainer.Resolve<IDtmRuntimeProject>(true).GetCatalogProxy())
		{
			IDtmInfoEntryFdt3 dtmInfoEntry = (IDtmInfoEntryFdt3)catalogProxy.GetDeviceTypeInfoEntry(this.InteropInfo.TypeInfoProvider).DTM;
			// Cloned so the returned data stays valid after the catalog proxy is disposed at the
			// end of this block.
			return dtmInfoEntry.DtmInfoFdt3.Clone();
		}
	}

	/// <summary>
	/// Gets the protocols that are matching between the runtime topology of the
	/// <see cref="IDtmRuntimeProject"/> and the protocols supported by the
	/// transformer manager.
	/// </summary>
	/// <param name="fdt3DtmProxyGuid">The system tag of the FDT 3 DTM.</param>
	/// <param name="fdt1DeviceTypeGuid">The system tag of the owner.</param>
	/// <returns>The matching protocols.</returns>
	public IReadOnlyCollection<BusProtocol> GetMatchingProtocols(Guid fdt3DtmProxyGuid, Guid fdt1DeviceTypeGuid)
	{
		var runtimeProject = this.IocContainer.Resolve<IDtmRuntimeProject>(true);

		var activeProtocols = runtimeProject.RuntimeTopology.GetMatchingProtocols(fdt3DtmProxyGuid, fdt1DeviceTypeGuid);
		var supportedProtocols = this.transformerManager.SupportedProtocols;

		// Yields only protocols that the topology reports and for which the transformer manager
		// has support.
		return Fdt3DatatypeHelper.GetMatches(activeProtocols, supportedProtocols);
	}
}
