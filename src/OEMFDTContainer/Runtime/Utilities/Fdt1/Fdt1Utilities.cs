namespace OEMFDTContainer.Runtime.Utilities.Fdt1
{
    using System;
    using System.Xml.Linq;

    /// <summary>Writes GUIDs as FDT 1.2 ids.</summary>
    public static class GuidConverter
    {
        /// <summary>Writes a GUID in braces, upper case.</summary>
        public static string GuidToString(Guid guid)
        {
            return guid.ToString("B").ToUpperInvariant();
        }
    }

    /// <summary>Prepares transformer output for FDT 1.2.</summary>
    public static class TransformerXmlHelper
    {
        /// <summary>Checks the XML and writes it without formatting.</summary>
        public static string ProcessXml(string xml)
        {
            return XDocument.Parse(xml).ToString(SaveOptions.DisableFormatting);
        }
    }
}
