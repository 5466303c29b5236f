/*
 * One node in a tree of joins under a hierarchical query. A join follows NavigationProperty from
 * its parent, which is either the query itself through ParentQuery or another join through
 * ParentQueryJoin, and may hold its own nested QueryJoins. Like the query, it carries its own type
 * name and stereotype, each with a derived counterpart.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class HierarchicalQueryJoin
    {
        public HierarchicalQueryJoin()
        {
            // Created here so that a new join never has a null child list.
            QueryJoins = new List<HierarchicalQueryJoin>();
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual IStereoType ContextStereoType { get; set; }

        public virtual IStereoType DerivedContextStereoType { get; set; }

        public virtual string DerivedEntityOrWrapperTypeFullName { get; set; }

        public virtual string EntityOrWrapperTypeFullName { get; set; } = string.Empty;

        /// <summary>
        /// Starts as an empty string, like EntityOrWrapperTypeFullName.
        /// </summary>
        public virtual string NavigationProperty { get; set; } = string.Empty;

        public virtual HierarchicalQuery ParentQuery { get; set; }

        public virtual HierarchicalQueryJoin ParentQueryJoin { get; set; }

        public virtual IList<HierarchicalQueryJoin> QueryJoins { get; set; }

        public virtual string SourceArtifactPropertyName { get; set; }
    }
}
