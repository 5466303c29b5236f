/*
 * Class element based on IType: access right, class key, color, elementary and partial flags,
 * script text, note, specifier bits and an optional model activity element.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IClass : IType
    {
        public IClass()
        {
        }

        public virtual AccessRight AccessType { get; set; }

        public virtual string ClassKey { get; set; } = string.Empty;

        public virtual long Color { get; set; }

        public virtual bool Elementary { get; set; }

        public virtual bool IsPartial { get; set; }

        public virtual Guid MddId { get; set; }

        public virtual ModelActivityElement ModelActivityObjectElement { get; set; }

        public virtual string Note { get; set; }

        public virtual string Script { get; set; }

        public virtual long Specifiers { get; set; }
    }
}
