/// <summary>The error messages of the interop layer.</summary>
internal static class ErrorMessages
{
	/// <summary>No FDT 3 transformer for the protocol.</summary>
	public const string ConversionFdt1From3Exception = "The FDT 3 data cannot be converted to FDT 1.2: no transformer for the protocol.";

	/// <summary>Gets the message for a missing host instance.</summary>
	public static string HostInstanceIdNull()
	{
		return "The host instance id is null.";
	}
}
