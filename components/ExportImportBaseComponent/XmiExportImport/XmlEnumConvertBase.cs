using System;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Converts enum values to and from their text in XMI attributes.
    /// </summary>
    public class XmlEnumConvertBase
    {
        /// <summary>
        /// The text of an enum value (its name; flags joined by ", ").
        /// </summary>
        public virtual string ToString(Enum value)
        {
            return value.ToString();
        }

        /// <summary>
        /// The enum value of a text written by <see cref="ToString(Enum)"/>.
        /// </summary>
        public virtual EnumType ToEnum<EnumType>(string enumValue) where EnumType : struct
        {
            return (EnumType)Enum.Parse(typeof(EnumType), enumValue);
        }
    }
}
