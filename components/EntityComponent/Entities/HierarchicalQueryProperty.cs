/*
 * One displayed column of a hierarchical query: the property it reads, its display name,
 * visibility, read-only flag, date format, layout and sort settings. It belongs to a query and may
 * also point to one of that query's joins.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class HierarchicalQueryProperty
    {
        public HierarchicalQueryProperty()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual string CalculatedPropertyFullTypeName { get; set; }

        public virtual DateTimeFormat DateTimeFormat { get; set; }

        public virtual string DisplayName { get; set; } = string.Empty;

        public virtual HierarchicalQuery HierarchicalQuery { get; set; }

        public virtual bool IsHidden { get; set; }

        public virtual bool IsReadOnly { get; set; }

        public virtual string LayoutSettings { get; set; }

        /// <summary>
        /// Position is always set, while SortIndex is nullable, so a column can be shown without
        /// taking part in sorting.
        /// </summary>
        public virtual long Position { get; set; }

        public virtual QueryPropertyKind PropertyKind { get; set; }

        public virtual string PropertyName { get; set; } = string.Empty;

        public virtual HierarchicalQueryJoin QueryJoin { get; set; }

        public virtual long? SortIndex { get; set; }

        public virtual SortOrderKind SortOrder { get; set; }
    }
}
