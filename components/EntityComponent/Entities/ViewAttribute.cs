/*
 * Describes one attribute of a view type by name, type text and attribute guid, with the view type
 * path it belongs to and a profile-relevance flag.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ViewAttribute
    {
        public ViewAttribute()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid AttributeUuid { get; set; }

        public virtual bool IsProfileRelevant { get; set; }

        public virtual string Name { get; set; } = string.Empty;

        public virtual string Type { get; set; } = string.Empty;

        public virtual ViewType ViewType { get; set; }

        public virtual ViewTypePath ViewTypePath { get; set; }
    }
}
