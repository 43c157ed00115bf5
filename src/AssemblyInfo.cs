using System.Reflection;

/// <summary>
/// Provides information about the executing assembly.
/// </summary>
internal sealed class AssemblyInfo
{
	/// <summary>
	/// The name of the executing assembly.
	/// </summary>
	public static readonly string AssemblyName = Assembly.GetExecutingAssembly().GetName().Name;
}
