/*
 * An exception for interop failures whose Source is the full type name of the object passed in, or
 * null when that object is null.
 */
namespace OEMFDTContainer.Runtime.Exceptions
{
    using System;

    /// <summary>A failure of the FDT interop.</summary>
    public sealed class FdtInteropException : Exception
    {
        public FdtInteropException(object source, string message, Exception innerException = null)
            : base(message, innerException)
        {
            this.Source = source?.GetType().FullName;
        }
    }
}
