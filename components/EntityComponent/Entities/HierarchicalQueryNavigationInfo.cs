/*
 * Navigation from one hierarchical query to another: HierarchicalQuery is the owning query and
 * TargetQuery the query reached along NavigationPath, optionally filtered by WhereConditions and
 * colored.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class HierarchicalQueryNavigationInfo
    {
        public HierarchicalQueryNavigationInfo()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual long? Color { get; set; }

        public virtual HierarchicalQuery HierarchicalQuery { get; set; }

        public virtual string NavigationPath { get; set; } = string.Empty;

        public virtual string SourceArtifactPropertyName { get; set; }

        public virtual HierarchicalQuery TargetQuery { get; set; }

        public virtual string WhereConditions { get; set; }
    }
}
