/*
 * Describes a development template: its name, version string, a path with a flag for whether it is
 * relative, its parent package, and lists of component references and system templates. The
 * constructor sets both lists to empty lists, so callers can add entries at once.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class DevelopmentTemplate
    {
        public DevelopmentTemplate()
        {
            ComponentReferences = new List<ComponentReference>();
            SystemTemplates = new List<SystemTemplate>();
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual IList<ComponentReference> ComponentReferences { get; set; }

        public virtual string DevTemplateVersion { get; set; } = string.Empty;

        public virtual bool IsRelativePath { get; set; }

        public virtual string Name { get; set; } = string.Empty;

        public virtual IPackage ParentAsPackage { get; set; }

        /// <summary>
        /// Path starts null, unlike Name and DevTemplateVersion, which start empty.
        /// </summary>
        public virtual string Path { get; set; }

        public virtual IList<SystemTemplate> SystemTemplates { get; set; }
    }
}
