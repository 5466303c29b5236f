/*
 * Joins one activity to one use case and carries its own Id, Uuid, Ouid, Cuid, Version and Stub
 * values, so each link between the two stands as a separate record.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ModelActivityUseCaseReference
    {
        public ModelActivityUseCaseReference()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual ModelActivity ModelActivity { get; set; }

        public virtual IUseCase UseCase { get; set; }
    }
}
