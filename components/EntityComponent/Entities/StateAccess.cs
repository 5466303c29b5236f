/*
 * Entity that records an access kind granted on a state, together with a project group and a
 * project user it belongs to, plus the id, three guids and stub flag shared with other entities
 * here, but no version number.
 */
using System;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class StateAccess
    {
        public StateAccess()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual ProjectGroup ProjectGroup { get; set; }

        public virtual ProjectUser ProjectUser { get; set; }

        public virtual IState State { get; set; }

        public virtual AccessKind StateAccessKind { get; set; }
    }
}
