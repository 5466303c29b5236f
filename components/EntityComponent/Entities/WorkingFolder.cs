/*
 * Relationship derived from IDependsRelationship that stores a path and whether it is relative.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class WorkingFolder : IDependsRelationship
    {
        public WorkingFolder()
        {
        }

        public virtual bool IsRelative { get; set; }

        public virtual string Path { get; set; }
    }
}
