/*
 * Record of one version control commit: author, message, time stamp, commit, tree and repository
 * ids, URL, changed files and a link to a revision point. It has only a numeric Id, with no guids,
 * version or stub flag.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class VersionControlCommit
    {
        public VersionControlCommit()
        {
        }

        public virtual long Id { get; set; }

        /// <summary>
        /// Added, modified and removed files are each a single string, not a list, and start null,
        /// while Author and the id fields start empty.
        /// </summary>
        public virtual string AddedFiles { get; set; }

        public virtual string Author { get; set; } = string.Empty;

        public virtual string CommitId { get; set; } = string.Empty;

        public virtual string CommitMessage { get; set; } = string.Empty;

        public virtual DateTime CommitTimeStamp { get; set; }

        public virtual string CommitTreeId { get; set; } = string.Empty;

        public virtual string CommitUrl { get; set; } = string.Empty;

        public virtual string ModifiedFiles { get; set; }

        public virtual string RemovedFiles { get; set; }

        public virtual string RepositoryId { get; set; } = string.Empty;

        public virtual string RepositoryName { get; set; } = string.Empty;

        public virtual RevisionPoint RevisionPoint { get; set; }

        /// <summary>
        /// Identifier and name start null, unlike CommitId and RepositoryName.
        /// </summary>
        public virtual string VersionControlCommitIdentifier { get; set; }

        public virtual VersionControlCommitKind VersionControlCommitKind { get; set; }

        public virtual string VersionControlCommitName { get; set; }
    }
}
