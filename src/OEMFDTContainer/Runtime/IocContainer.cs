namespace OEMFDTContainer.Runtime
{
    using System;
    using System.Collections.Generic;

    /// <summary>Holds the services of the runtime by type.</summary>
    public sealed class IocContainer
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void Register<T>(T service)
        {
            this.services[typeof(T)] = service;
        }

        /// <summary>Resolves the service of type <typeparamref name="T"/>; a missing one throws when required.</summary>
        public T Resolve<T>(bool required)
        {
            if (this.services.TryGetValue(typeof(T), out object service))
            {
                return (T)service;
            }

            if (required)
            {
                throw new InvalidOperationException("No service " + typeof(T).Name + " is registered.");
            }

            return default;
        }
    }
}
