/*
 * Base class for model elements: identity fields, an owner tree, properties, state, stereotype and
 * display data. The constructor records the runtime class name and creates four empty lists, so
 * every subclass starts with non-null collections. IsEntityTransient is the only member computed
 * from another value.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IElement
    {
        public IElement()
        {
            // GetType returns the runtime type, so an IPackage records "IPackage", and a class
            // derived at runtime would record its own name.
            EntityTypeName = GetType().Name;
            AllProperties = new List<IProperty>();
            ElementHierarchyAccess = new List<ElementHierarchyAccess>();
            OwnedElements = new List<IElement>();
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual bool IsEntityDeleted { get; set; }

        /// <summary>
        /// Owner and OwnedElements are separate properties; setting one does not update the other.
        /// </summary>
        public virtual IElement Owner { get; set; }

        /// <summary>Ids from the root down to and including this element, each followed by a comma.</summary>
        public virtual string HierarchicalOwnerId { get; set; }

        /// <summary>The class name of the entity.</summary>
        public virtual string EntityTypeName { get; set; }

        public virtual IList<IProperty> AllProperties { get; set; }

        public virtual bool CalculatedPropertiesEnabled { get; set; }

        public virtual ICode Code { get; set; }

        public virtual IState CurrentState { get; set; }

        public virtual Document DescribingDocument { get; set; }

        public virtual IList<ElementHierarchyAccess> ElementHierarchyAccess { get; set; }

        public virtual ElementPosition ElementPosition { get; set; }

        public virtual ElementRank ElementRank { get; set; }

        public virtual string GeneratedAiAssistantId { get; set; }

        public virtual string Name { get; set; } = string.Empty;

        public virtual IList<IElement> OwnedElements { get; set; }

        public virtual IElement ReferencedElement { get; set; }

        public virtual IStereoType StereoType { get; set; }

        /// <summary>True while the entity has not been saved yet (it has no database id).</summary>
        public virtual bool IsEntityTransient
        {
            // Any nonzero Id, negative values included, makes this false.
            get { return Id == 0; }
        }
    }
}
