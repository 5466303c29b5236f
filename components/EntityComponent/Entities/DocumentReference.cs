/*
 * A depends relationship with a single bookmark name that starts empty, not null.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class DocumentReference : IDependsRelationship
    {
        public DocumentReference()
        {
        }

        public virtual string BookmarkName { get; set; } = string.Empty;
    }
}
