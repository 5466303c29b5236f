/*
 * Element that only points to one DirectoryProduct, which is null on a new instance.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class DirectoryProductReference : IElement
    {
        public DirectoryProductReference()
        {
        }

        public virtual DirectoryProduct ReferencedDirectoryProduct { get; set; }
    }
}
