namespace OEMFDTContainer.Runtime
{
    using System;
    using System.Collections.Generic;
    using Fdt.Dtm;

    /// <summary>A bus protocol, by id.</summary>
    public sealed record BusProtocol(Guid ProtocolId);

    /// <summary>The type information of a device type.</summary>
    public interface ITypeInfoProvider
    {
    }

    /// <summary>The type information of an FDT 3 device type.</summary>
    public interface ITypeInfoProviderFdt3 : ITypeInfoProvider
    {
        IReadOnlyCollection<BusProtocol> RequiredProtocols { get; }

        DeviceTypeInfo DeviceTypeInfo { get; }
    }

    /// <summary>The services of the runtime that a DTM is created with.</summary>
    public interface IBaseAspects
    {
        IocContainer IocContainer { get; }

        /// <summary>Gets the logging aspect, or <c>null</c>.</summary>
        IEventLoggingAspect EventLoggingAspect { get; }
    }

    /// <summary>Receives the log events.</summary>
    public interface IEventLoggingAspect
    {
        void LogEvent(LogEvent logEvent);
    }

    /// <summary>A log event.</summary>
    public sealed class LogEvent
    {
        public LogEventTypeEnum Type { get; set; }

        public string Source { get; set; }

        public string DtmId { get; set; }

        public string DtmSystemGuiLabel { get; set; }

        public string Message { get; set; }

        public object[] Data { get; set; }
    }

    /// <summary>The log event types.</summary>
    public enum LogEventTypeEnum
    {
        Error,

        Warning,
    }

    /// <summary>The runtime's strings.</summary>
    internal static class Resources
    {
        /// <summary>The DTM must be running.</summary>
        public const string RunningRequired = "The DTM must be running.";
    }
}
