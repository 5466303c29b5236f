/*
 * Offers a HierarchicalQuery as a command for elements of one stereotype within a
 * ContextElementConfiguration. It stores the command's menu group, weight, icon and localizations.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class AvailableHierarchicalQueryForStereotype
    {
        public AvailableHierarchicalQueryForStereotype()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual string CommandContextMenuGroupName { get; set; } = string.Empty;

        public virtual long CommandContextMenuWeight { get; set; }

        public virtual byte[] CommandIcon { get; set; }

        public virtual string CommandLocalizations { get; set; }

        /// <summary>
        /// This back-reference and the configuration's AvailableHierarchicalQueriesForStereotypes
        /// list are not synced here, so callers set both.
        /// </summary>
        public virtual ContextElementConfiguration ContextElementConfiguration { get; set; }

        public virtual HierarchicalQuery HierarchicalQuery { get; set; }

        public virtual IStereoType StereoType { get; set; }
    }
}
