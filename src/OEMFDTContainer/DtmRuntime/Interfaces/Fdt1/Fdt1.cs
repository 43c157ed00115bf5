// Declared for the using line of FdtDtmAdapter; it holds no type.
namespace OEMFDTContainer.DtmRuntime.Interfaces.Fdt1
{
}
