/*
 * Stores a named access token as two byte arrays, hash and salt, rather than as text, and links it
 * to a DatabaseUser and an ElementHierarchyAccess.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class AccessToken
    {
        public AccessToken()
        {
        }

        public virtual long Id { get; set; }

        public virtual byte[] AccessTokenHash { get; set; }

        public virtual byte[] AccessTokenSalt { get; set; }

        public virtual DatabaseUser DatabaseUser { get; set; }

        public virtual ElementHierarchyAccess ElementHierarchyAccess { get; set; }

        /// <summary>
        /// Nullable, so null means no expiry value is stored.
        /// </summary>
        public virtual DateTime? ExpirationDateTime { get; set; }

        /// <summary>
        /// Starts as an empty string, not null.
        /// </summary>
        public virtual string Name { get; set; } = string.Empty;
    }
}
