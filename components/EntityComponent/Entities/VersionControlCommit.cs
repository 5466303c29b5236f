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

        public virtual string AddedFiles { get; set; }

        public virtual string Author { get; set; }

        public virtual string CommitId { get; set; }

        public virtual string CommitMessage { get; set; }

        public virtual DateTime CommitTimeStamp { get; set; }

        public virtual string CommitTreeId { get; set; }

        public virtual string CommitUrl { get; set; }

        public virtual string ModifiedFiles { get; set; }

        public virtual string RemovedFiles { get; set; }

        public virtual string RepositoryId { get; set; }

        public virtual string RepositoryName { get; set; }

        public virtual RevisionPoint RevisionPoint { get; set; }

        public virtual string VersionControlCommitIdentifier { get; set; }

        public virtual VersionControlCommitKind VersionControlCommitKind { get; set; }

        public virtual string VersionControlCommitName { get; set; }
    }
}
