/*
 * Declares no members of its own; only its type distinguishes it.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class DocumentComposition : IDependsRelationship
    {
        public DocumentComposition()
        {
        }
    }
}
