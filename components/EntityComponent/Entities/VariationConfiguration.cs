/*
 * Relationship type derived from IDependsRelationship that adds no members of its own.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class VariationConfiguration : IDependsRelationship
    {
        public VariationConfiguration()
        {
        }
    }
}
