using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Converters
{
    /// <summary>
    /// Enum converter for import that maps one legacy spelling before parsing.
    /// </summary>
    public class XmiImportEnumConverter : XmlEnumConvertBase
    {
        private static readonly Type Enum_StereoTypeContextKind = typeof(StereoTypeContextKind);
        private static readonly string Enum_StereoTypeContextKind_Application = "Application";
        private static readonly string Enum_StereoTypeContextKind_Global = "Global";

        public override EnumType ToEnum<EnumType>(string enumValue)
        {
            var type = typeof(EnumType);

            // StereoType anomaly - 2016-12-15, 603 - Application must be Converted to Global - Global no break change, xml export, exports enum value Application but value is Global
            if (type == Enum_StereoTypeContextKind && enumValue == Enum_StereoTypeContextKind_Application)
            {
                enumValue = Enum_StereoTypeContextKind_Global;
            }

            return (EnumType)Enum.Parse(type, enumValue);
        }
    }
}
