namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ProjectGroupFunctionalScopeAssignment at one revision point.
    /// </summary>
    public class ProjectGroupFunctionalScopeAssignmentRevision
    {
        public virtual long Id { get; set; }

        public virtual long ProjectGroupFunctionalScopeAssignmentId { get; set; }

        public virtual long ProjectGroupFunctionalScopeAssignmentRevisionPointId { get; set; }

        public virtual int EntityVersion { get; set; }

        /// <summary>-1 marks the revision that records the deletion of the entity.</summary>
        public virtual int RevisionKind { get; set; }

        /// <summary>Owner path ("1,5,9,") under which the entity lies; places the revision in its project.</summary>
        public virtual string HierarchicalOwnerId { get; set; }
    }
}
