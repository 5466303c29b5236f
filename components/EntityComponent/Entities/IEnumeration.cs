/*
 * An enumeration type, an IType with the same access, note, MddId and Specifiers fields as
 * IDelegate but no return type.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IEnumeration : IType
    {
        public IEnumeration()
        {
        }

        public virtual AccessRight AccessType { get; set; }

        public virtual Guid MddId { get; set; }

        public virtual string Note { get; set; }

        public virtual long Specifiers { get; set; }
    }
}
