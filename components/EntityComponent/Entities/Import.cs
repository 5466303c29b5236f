/*
 * A depends relationship that also records an import kind.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class Import : IDependsRelationship
    {
        public Import()
        {
        }

        public virtual ImportKind Kind { get; set; }
    }
}
