/*
 * A depends relationship carrying two flags, Hierarchical and IsSource, both false on a new
 * instance.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class CustomizedViewTypeContext : IDependsRelationship
    {
        public CustomizedViewTypeContext()
        {
        }

        public virtual bool Hierarchical { get; set; }

        public virtual bool IsSource { get; set; }
    }
}
