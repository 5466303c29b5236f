/*
 * An IDependsRelationship type that adds no members of its own.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ActivityRealizePackageRship : IDependsRelationship
    {
        public ActivityRealizePackageRship()
        {
        }
    }
}
