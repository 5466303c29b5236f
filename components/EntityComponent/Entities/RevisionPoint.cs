/*
 * Point in the revision history that records when a change happened, who made it and its
 * description, optionally tied to a VersionControlCommit. ReplicationPoint derives from it.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class RevisionPoint
    {
        public RevisionPoint()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        /// <summary>
        /// The user is kept as a nullable id and as a name string, not as an entity reference.
        /// </summary>
        public virtual long? DatabaseUserId { get; set; }

        public virtual string Description { get; set; }

        /// <summary>
        /// Nullable bool, so "unknown" stays distinct from false.
        /// </summary>
        public virtual bool? IsPublished { get; set; }

        public virtual Guid? SystemUuid { get; set; }

        public virtual DateTime Time { get; set; }

        public virtual string UserName { get; set; }

        public virtual VersionControlCommit VersionControlCommit { get; set; }
    }
}
