/*
 * Code object that belongs to an element and holds its named codes and its references to other
 * elements.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ICode
    {
        public ICode()
        {
            // Both lists are created here so that a new code object never has null collections.
            FromCodeReferences = new List<FromCodeReference>();
            NamedCodes = new List<INamedCode>();
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual IElement Element { get; set; }

        public virtual IList<FromCodeReference> FromCodeReferences { get; set; }

        public virtual IList<INamedCode> NamedCodes { get; set; }
    }
}
