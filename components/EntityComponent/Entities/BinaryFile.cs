/*
 * An IElement-based type that stores raw content as a byte array.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class BinaryFile : IElement
    {
        public BinaryFile()
        {
        }

        public virtual byte[] Content { get; set; }
    }
}
