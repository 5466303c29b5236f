/*
 * Holds an activity's note, a flag named IsUml15 and its use case references; the constructor
 * starts the reference list empty rather than null.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ModelActivity : IElement
    {
        public ModelActivity()
        {
            UseCaseReferences = new List<ModelActivityUseCaseReference>();
        }

        public virtual bool IsUml15 { get; set; }

        public virtual string Note { get; set; }

        public virtual IList<ModelActivityUseCaseReference> UseCaseReferences { get; set; }
    }
}
