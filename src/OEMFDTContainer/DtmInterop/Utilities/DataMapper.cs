namespace OEMFDTContainer.DtmInterop.Utilities
{
    /// <summary>
    /// Hands objects of the runtime on as FDT types; the runtime uses the same FDT types, so an
    /// object is handed on as it is.
    /// </summary>
    public static class DataMapper
    {
        /// <summary>Hands a service of the runtime on as <typeparamref name="T"/>.</summary>
        public static T Adapt<T>(object runtimeObject)
            where T : class
        {
            return (T)runtimeObject;
        }

        /// <summary>Hands data of the runtime on as <typeparamref name="T"/>.</summary>
        public static T DataMap<T>(object runtimeData)
            where T : class
        {
            return Adapt<T>(runtimeData);
        }
    }
}
