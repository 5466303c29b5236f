/*
 * Entity that links a local Project to a project on a remote service, identified by
 * RemoteProjectUuid, with an endpoint authentication record attached.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class RemoteProject
    {
        public RemoteProject()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual string Name { get; set; } = string.Empty;

        public virtual Project Project { get; set; }

        public virtual Guid RemoteProjectUuid { get; set; }

        /// <summary>
        /// Typed to the derived RemoteServiceEndpointAuthentication, so a plain
        /// RemoteServiceAuthentication cannot be assigned here.
        /// </summary>
        public virtual RemoteServiceEndpointAuthentication ServiceAuthentication { get; set; }
    }
}
