/*
 * Adds no members to IDependsRelationship, and its constructor does nothing.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ModelActivityPartitionElement : IDependsRelationship
    {
        public ModelActivityPartitionElement()
        {
        }
    }
}
