/// <summary>The strings of the interop layer.</summary>
internal static class Resources
{
	/// <summary>An FDT 1.2 document without content.</summary>
	public const string EmptyXmlDocument = "<?xml version=\"1.0\" encoding=\"utf-8\"?><FDT />";

	/// <summary>The FMS transaction type of a flash firmware download; its steps are named below it.</summary>
	public const string FmsFlashFirmware = "FmsFlashFirmware";

	/// <summary>The FMS transaction type that starts writing a firmware.</summary>
	public const string FmsWriteStart = FmsFlashFirmware + ".WriteStart";
}
