/*
 * Records a database schema's name, number, product name, version and last upgrade time; it is not
 * an element and has only plain auto-properties.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class DatabaseSchema
    {
        public DatabaseSchema()
        {
        }

        public virtual long Id { get; set; }

        public virtual int Version { get; set; }

        public virtual DateTime LastUpgradedAt { get; set; }

        public virtual string ProductName { get; set; }

        public virtual string SchemaName { get; set; } = string.Empty;

        public virtual long SchemaNumber { get; set; }
    }
}
