/*
 * Configured query entity. It points to a QueryType, lists the context elements it runs against,
 * and stores where-condition and context-menu text, grid paging and display options. A group of
 * ToCreateEntity settings holds a type, a stereotype, a target element and default values.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class QueryInstance : IElement
    {
        /// <summary>
        /// Only ContextElements is created here; QueryType, Icon and ToCreateEntityTarget start
        /// null.
        /// </summary>
        public QueryInstance()
        {
            ContextElements = new List<QueryInstanceContextElement>();
        }

        public virtual IList<QueryInstanceContextElement> ContextElements { get; set; }

        public virtual string ContextMenuConfiguration { get; set; }

        public virtual string ContextWhereConditions { get; set; }

        public virtual ExecutionKind ExecutionKind { get; set; }

        /// <summary>
        /// Both paging values are nullable, so null ("not set") stays distinct from zero or false.
        /// </summary>
        public virtual long? GridPagingDefaultSize { get; set; }

        public virtual bool? GridPagingIsEnabled { get; set; }

        public virtual byte[] Icon { get; set; }

        public virtual QueryType QueryType { get; set; }

        public virtual bool ShowMultiLineRTF { get; set; }

        public virtual bool ShowRTFAsPlainText { get; set; }

        public virtual bool ShowRowNumbers { get; set; }

        public virtual bool ShowToCreateEntityRow { get; set; }

        public virtual string ToCreateEntityDefaultValues { get; set; }

        public virtual string ToCreateEntityStereotype { get; set; }

        public virtual IElement ToCreateEntityTarget { get; set; }

        public virtual string ToCreateEntityType { get; set; }

        /// <summary>
        /// Defaults to an empty string, while ContextWhereConditions and ContextMenuConfiguration
        /// start null, so readers must handle both empty and null.
        /// </summary>
        public virtual string WhereConditions { get; set; } = string.Empty;
    }
}
