/*
 * A depends relationship carrying one bookmark name, which is empty rather than null on a new
 * instance.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class DocumentTemplateReference : IDependsRelationship
    {
        public DocumentTemplateReference()
        {
        }

        public virtual string BookmarkName { get; set; } = string.Empty;
    }
}
