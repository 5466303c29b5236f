/*
 * Event element of a class: access right, event type, technical name, note, specifier bits and
 * whether it has add and remove code.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IClassEvent : IElement
    {
        public IClassEvent()
        {
        }

        public virtual AccessRight AccessType { get; set; }

        public virtual bool HasAddRemoveCode { get; set; }

        public virtual Guid MddId { get; set; }

        public virtual string Note { get; set; }

        public virtual long Specifiers { get; set; }

        public virtual string TechnicalName { get; set; } = string.Empty;

        public virtual IType Type { get; set; }
    }
}
