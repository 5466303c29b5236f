/*
 * Element holding the Guid pair ExtensionUuid and CustomizedExtensionUuid; both are Guid.Empty
 * until set.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class CustomizedViewTypeExtension : IElement
    {
        public CustomizedViewTypeExtension()
        {
        }

        public virtual Guid CustomizedExtensionUuid { get; set; }

        public virtual Guid ExtensionUuid { get; set; }
    }
}
