namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ViewGroupProjectGroup at one revision point.
    /// </summary>
    public class ViewGroupProjectGroupRevision
    {
        public virtual long Id { get; set; }

        public virtual long ViewGroupProjectGroupId { get; set; }

        public virtual long ViewGroupProjectGroupRevisionPointId { get; set; }

        public virtual int EntityVersion { get; set; }

        /// <summary>-1 marks the revision that records the deletion of the entity.</summary>
        public virtual int RevisionKind { get; set; }

        /// <summary>Owner path ("1,5,9,") under which the entity lies; places the revision in its project.</summary>
        public virtual string HierarchicalOwnerId { get; set; }
    }
}
