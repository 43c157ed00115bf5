namespace OEMFDTContainer.DtmRuntime
{
    using OEMFDTContainer.Runtime;

    /// <summary>The base of a DTM created by the runtime.</summary>
    public abstract class DtmBase
    {
        protected DtmBase(IBaseAspects aspects)
        {
            this.IocContainer = aspects.IocContainer;
            this.EventLoggingAspect = aspects.EventLoggingAspect;
        }

        protected IocContainer IocContainer { get; }

        /// <summary>Gets the logging aspect, or <c>null</c>.</summary>
        protected IEventLoggingAspect EventLoggingAspect { get; }

        protected abstract void Log(LogEventTypeEnum eventType, string message, params object[] data);
    }
}
