/*
 * A method element with access level, kind, return type, script, technical name and several flags.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IMethod : IElement
    {
        public IMethod()
        {
        }

        /// <summary>
        /// Abstract, ClassMethod and Specifiers are stored as long values while Generic and the
        /// partial flags are bools; no member here converts or checks them.
        /// </summary>
        public virtual long Abstract { get; set; }

        public virtual AccessRight AccessType { get; set; }

        public virtual long ClassMethod { get; set; }

        public virtual bool Generic { get; set; }

        /// <summary>
        /// IsPartial and IsPartialDefinition are independent; the class does not require one when
        /// the other is set.
        /// </summary>
        public virtual bool IsPartial { get; set; }

        public virtual bool IsPartialDefinition { get; set; }

        public virtual MethodKind Kind { get; set; }

        public virtual Guid MddId { get; set; }

        public virtual string Note { get; set; }

        public virtual IType ReturnType { get; set; }

        public virtual string Script { get; set; }

        public virtual long Specifiers { get; set; }

        public virtual string TechnicalName { get; set; } = string.Empty;
    }
}
