using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// Reads the schema version that the database holds.
    /// </summary>
    public static class DatabaseSchemaExtensions
    {
        /// <summary>
        /// The highest SchemaNumber of the DatabaseSchema rows as text ("224"), or null when the
        /// database holds no DatabaseSchema row.
        /// </summary>
        public static string GetCurrentDatabaseSchemaVersion(this ISession session)
        {
            long? schemaNumber = session.Query<DatabaseSchema>()
                .OrderByDescending(s => s.SchemaNumber)
                .Select(s => (long?)s.SchemaNumber)
                .FirstOrDefault();
            return schemaNumber.HasValue ? XmlConvert.ToString(schemaNumber.Value) : null;
        }
    }
}
