namespace Ixtevo.Objectif.Components.EntityComponent.EntityConflicts
{
    /// <summary>
    /// A reference that blocks or accompanies the delete of an entity: some entity refers to the
    /// deleted entity or to something deleted along with it.
    /// </summary>
    public class ConflictInfo
    {
        /// <summary>The entity asked to be deleted whose delete takes the referenced entity along.</summary>
        public long TopMostDeletedEntityId { get; set; }

        /// <summary>
        /// For an internal conflict, the entity asked to be deleted whose delete takes the
        /// referencing entity along; for an external conflict, the referencing entity.
        /// </summary>
        public long? TopMostReferencingEntityId { get; set; }

        /// <summary>True when the referencing entity is not deleted with the given entities.</summary>
        public bool IsExternalConflict { get; set; }
    }
}
