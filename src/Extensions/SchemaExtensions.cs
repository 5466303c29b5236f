using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions
{
    public static class SchemaExtensions
    {
        /// <summary>
        /// Lowest accepted version; newer schema numbers also pass.
        /// </summary>
        public const long CompatibleSchemaVersion = 224L;

        /// <summary>
        /// Defines if a schema version can be imported
        /// </summary>
        /// <param name="schemaVersion">string representation of a <see cref="System.Int64"/> value describing the xmi schema version</param>
        /// <returns>True if accepted and compatible with current import, otherwise false</returns>
        public static bool IsSchemaCompatible(this string schemaVersion)
        {
            // Null or non-numeric versions, such as "224a", are rejected rather than throwing.
            if (schemaVersion == null || !long.TryParse(schemaVersion, out long xmiVersion))
            {
                return false;
            }

            return xmiVersion >= CompatibleSchemaVersion;
        }
    }
}
