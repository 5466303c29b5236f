namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one HierarchicalQueryProperty at one revision point.
    /// </summary>
    public class HierarchicalQueryPropertyRevision
    {
        public virtual long Id { get; set; }

        public virtual long HierarchicalQueryPropertyId { get; set; }

        public virtual long HierarchicalQueryPropertyRevisionPointId { get; set; }

        public virtual int EntityVersion { get; set; }

        /// <summary>-1 marks the revision that records the deletion of the entity.</summary>
        public virtual int RevisionKind { get; set; }

        /// <summary>Owner path ("1,5,9,") under which the entity lies; places the revision in its project.</summary>
        public virtual string HierarchicalOwnerId { get; set; }
    }
}
