/*
 * Credential record for a remote service within a Project. It stores the service URL, client id
 * and secret, and access and refresh tokens as plain string properties.
 * RemoteServiceEndpointAuthentication derives from it.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class RemoteServiceAuthentication
    {
        public RemoteServiceAuthentication()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        /// <summary>
        /// This class only holds these values; it does no token refresh, expiry handling or
        /// encoding itself.
        /// </summary>
        public virtual string AccessToken { get; set; }

        public virtual string ClientId { get; set; }

        public virtual string ClientSecret { get; set; }

        public virtual string Name { get; set; }

        public virtual Project Project { get; set; }

        public virtual string RefreshToken { get; set; }

        public virtual string ServiceUrl { get; set; }
    }
}
