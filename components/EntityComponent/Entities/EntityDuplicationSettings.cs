/*
 * Stores a duplication configuration string for one entity class name, scoped by context
 * stereotype, project and project user, each of which may be null.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class EntityDuplicationSettings
    {
        public EntityDuplicationSettings()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        /// <summary>The class name of the entity.</summary>
        public virtual string EntityTypeName { get; set; } = string.Empty;

        /// <summary>
        /// Starts as an empty string, and this class does not parse it.
        /// </summary>
        public virtual string Configuration { get; set; } = string.Empty;

        public virtual IStereoType ContextStereoType { get; set; }

        public virtual Project Project { get; set; }

        public virtual ProjectUser ProjectUser { get; set; }
    }
}
