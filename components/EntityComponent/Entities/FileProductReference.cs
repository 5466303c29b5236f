/*
 * Element type based on IElement that declares no members of its own.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class FileProductReference : IElement
    {
        public FileProductReference()
        {
        }
    }
}
