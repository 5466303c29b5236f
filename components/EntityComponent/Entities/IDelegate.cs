/*
 * Describes a delegate type as an IType element, adding an access level, a note, an MddId, a
 * numeric Specifiers value and the return type it refers to.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IDelegate : IType
    {
        public IDelegate()
        {
        }

        public virtual AccessRight AccessType { get; set; }

        public virtual Guid MddId { get; set; }

        public virtual string Note { get; set; }

        /// <summary>
        /// ReturnType is itself an IType, so the delegate and its return type are both elements in
        /// the same tree.
        /// </summary>
        public virtual IType ReturnType { get; set; }

        public virtual long Specifiers { get; set; }
    }
}
