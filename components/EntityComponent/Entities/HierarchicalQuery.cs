/*
 * Defines a hierarchical query element: the entity or wrapper type it reads, its context
 * stereotype and elements, its joins, navigations to other queries, displayed properties and where
 * conditions, along with display options such as color, icon, paging and rich-text handling. The
 * joins, navigation infos, properties and context elements each point back to this query.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class HierarchicalQuery : IElement
    {
        public HierarchicalQuery()
        {
            // All four lists are created here so a new query never has null collections.
            ContextElements = new List<HierarchicalQueryContextElement>();
            QueryJoins = new List<HierarchicalQueryJoin>();
            QueryNavigationInfos = new List<HierarchicalQueryNavigationInfo>();
            QueryProperties = new List<HierarchicalQueryProperty>();
        }

        /// <summary>
        /// Nullable, so a query can leave its color unset; Color on HierarchicalQueryNavigationInfo
        /// follows the same pattern.
        /// </summary>
        public virtual long? Color { get; set; }

        public virtual IList<HierarchicalQueryContextElement> ContextElements { get; set; }

        public virtual string ContextMenuConfiguration { get; set; }

        public virtual IStereoType ContextStereoType { get; set; }

        /// <summary>
        /// Each Derived property sits beside a non-derived counterpart; only
        /// EntityOrWrapperTypeFullName starts as an empty string.
        /// </summary>
        public virtual IStereoType DerivedContextStereoType { get; set; }

        public virtual string DerivedEntityOrWrapperTypeFullName { get; set; }

        public virtual string EntityOrWrapperTypeFullName { get; set; } = string.Empty;

        public virtual ExecutionKind ExecutionKind { get; set; }

        /// <summary>
        /// Both paging settings are nullable, so either can stay unset apart from the other.
        /// </summary>
        public virtual long? GridPagingDefaultSize { get; set; }

        public virtual bool? GridPagingIsEnabled { get; set; }

        public virtual byte[] Icon { get; set; }

        public virtual bool IsRow { get; set; }

        public virtual IList<HierarchicalQueryJoin> QueryJoins { get; set; }

        public virtual IList<HierarchicalQueryNavigationInfo> QueryNavigationInfos { get; set; }

        public virtual IList<HierarchicalQueryProperty> QueryProperties { get; set; }

        public virtual bool ShowMultiLineRTF { get; set; }

        public virtual bool ShowRTFAsPlainText { get; set; }

        public virtual TimeUnit TimeUnit { get; set; }

        public virtual string WhereConditions { get; set; }

        public virtual WorkloadUnit WorkloadUnit { get; set; }
    }
}
