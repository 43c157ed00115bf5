// Declared for the using line of DtmProtocolInfoAdapter; it holds no type.
namespace OEMFDTContainer.DtmInterop.FdtAdapter
{
}
