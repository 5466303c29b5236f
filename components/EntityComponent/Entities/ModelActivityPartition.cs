/*
 * An activity group with a note and with dimension and external flags, both of which are false on
 * a new instance.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ModelActivityPartition : AbstractModelActivityGroup
    {
        public ModelActivityPartition()
        {
        }

        public virtual bool IsDimension { get; set; }

        public virtual bool IsExternal { get; set; }

        public virtual string Note { get; set; }
    }
}
