/*
 * One property of a query. It belongs to a QueryType, may go through a QueryJoin, and carries a
 * display name, visibility, kind, date-time format and sort settings.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class QueryProperty : IElement
    {
        public QueryProperty()
        {
        }

        public virtual DateTimeFormat DateTimeFormat { get; set; }

        public virtual string DisplayName { get; set; } = string.Empty;

        public virtual bool IsHidden { get; set; }

        public virtual QueryPropertyKind PropertyKind { get; set; }

        public virtual QueryJoin QueryJoin { get; set; }

        public virtual QueryType QueryType { get; set; }

        /// <summary>
        /// Nullable, so a property with no sort index stays distinct from index 0; SortOrder is a
        /// non-nullable enum and keeps its default value when unset.
        /// </summary>
        public virtual long? SortIndex { get; set; }

        public virtual SortOrderKind SortOrder { get; set; }
    }
}
