/*
 * A generalization link from an element to its superclass, with an access level, a note, a flag
 * for implements relationships and a long-valued Virtual field.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IGeneralisation : IElement
    {
        public IGeneralisation()
        {
        }

        public virtual AccessRight AccessType { get; set; }

        public virtual bool IsImplementsRelationship { get; set; }

        public virtual string Note { get; set; }

        public virtual IClass SuperClass { get; set; }

        public virtual long Virtual { get; set; }
    }
}
