/*
 * Groups the document templates and hierarchical queries offered per stereotype, and references an
 * Organization and a Project.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ContextElementConfiguration
    {
        public ContextElementConfiguration()
        {
            // Both lists start empty. Each item points back through its
            // ContextElementConfiguration property, which adding here does not set.
            AvailableDocumentTemplatesForStereotypes = new List<AvailableDocumentTemplateForStereotype>();
            AvailableHierarchicalQueriesForStereotypes = new List<AvailableHierarchicalQueryForStereotype>();
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual IList<AvailableDocumentTemplateForStereotype> AvailableDocumentTemplatesForStereotypes { get; set; }

        public virtual IList<AvailableHierarchicalQueryForStereotype> AvailableHierarchicalQueriesForStereotypes { get; set; }

        /// <summary>
        /// Organization and Project are separate references, so either, both or neither may be set.
        /// </summary>
        public virtual Organization Organization { get; set; }

        public virtual Project Project { get; set; }
    }
}
