/*
 * Element holding two Guids, CompositionUuid and CustomizedCompositionUuid, with no logic of its
 * own.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class CustomizedViewTypeComposition : IElement
    {
        public CustomizedViewTypeComposition()
        {
        }

        public virtual Guid CompositionUuid { get; set; }

        public virtual Guid CustomizedCompositionUuid { get; set; }
    }
}
