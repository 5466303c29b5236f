/*
 * Describes a patch: its name, version, and path with a flag saying whether the path is relative.
 * It links to a release, an update and a production snapshot, and keeps lists of component and dev
 * template references. The constructor starts both lists empty. ProductionSnapshot also refers to
 * a Patch, and setting either reference does not set the other.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class Patch
    {
        public Patch()
        {
            ComponentReferences = new List<ComponentReference>();
            DevTemplateReferences = new List<DevTemplateReference>();
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual IList<ComponentReference> ComponentReferences { get; set; }

        public virtual IList<DevTemplateReference> DevTemplateReferences { get; set; }

        public virtual bool IsRelativePath { get; set; }

        public virtual string Name { get; set; } = string.Empty;

        public virtual long? PatchVersion { get; set; }

        public virtual string Path { get; set; }

        public virtual ProductionSnapshot ProductionSnapshot { get; set; }

        public virtual Release Release { get; set; }

        public virtual Update Update { get; set; }
    }
}
