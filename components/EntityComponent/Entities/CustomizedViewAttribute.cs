/*
 * Holds one attribute setting of a customized view type: its display name, hidden flag, position,
 * optional sort index and order, date-time format, and the view type and path it belongs to. Every
 * member is a virtual auto-property with no logic, so a subclass can override any of them.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class CustomizedViewAttribute
    {
        public CustomizedViewAttribute()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual ViewAttributeKind AttributeKind { get; set; }

        /// <summary>
        /// Nullable, so an attribute can exist with no AttributeUuid, unlike
        /// CustomizedAttributeUuid, which always holds a Guid value.
        /// </summary>
        public virtual Guid? AttributeUuid { get; set; }

        public virtual string CalculatedPropertyFullTypeName { get; set; }

        public virtual Guid CustomizedAttributeUuid { get; set; }

        public virtual CustomizedViewType CustomizedViewType { get; set; }

        public virtual CustomizedViewTypePath CustomizedViewTypePath { get; set; }

        public virtual DateTimeFormat DateTimeFormat { get; set; }

        public virtual string DisplayName { get; set; } = string.Empty;

        public virtual bool IsHidden { get; set; }

        public virtual long Position { get; set; }

        public virtual long? SortIndex { get; set; }

        public virtual SortOrderKind SortOrder { get; set; }

        public virtual IPropertyType StereoTypePropertyType { get; set; }
    }
}
