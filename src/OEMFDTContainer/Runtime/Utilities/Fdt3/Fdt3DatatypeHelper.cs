namespace OEMFDTContainer.Runtime.Utilities.Fdt3
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>Helps with FDT 3 data types.</summary>
    public static class Fdt3DatatypeHelper
    {
        /// <summary>Gets the protocols whose ids are among the supported ones.</summary>
        public static IReadOnlyCollection<BusProtocol> GetMatches(IEnumerable<BusProtocol> protocols, IEnumerable<Guid> supportedProtocols)
        {
            return protocols.Where(protocol => supportedProtocols.Contains(protocol.ProtocolId)).ToList();
        }
    }
}
