/*
 * Describes one command of a view type by name, fully qualified name, type text and command guid,
 * with a link to a command extension view type.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ViewCommandType
    {
        public ViewCommandType()
        {
        }

        public virtual long Id { get; set; }

        public virtual CommandExtensionViewType CommandExtensionViewType { get; set; }

        public virtual Guid CommandUuid { get; set; }

        public virtual string FullyQualifiedName { get; set; } = string.Empty;

        public virtual string Name { get; set; } = string.Empty;

        public virtual string Type { get; set; } = string.Empty;

        public virtual ViewType ViewType { get; set; }
    }
}
