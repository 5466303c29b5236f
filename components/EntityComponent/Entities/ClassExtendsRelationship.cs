/*
 * An IDependsRelationship type that references the ClassExtensionPoint it uses.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ClassExtendsRelationship : IDependsRelationship
    {
        public ClassExtendsRelationship()
        {
        }

        public virtual ClassExtensionPoint ClassExtensionPoint { get; set; }
    }
}
