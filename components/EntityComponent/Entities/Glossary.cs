/*
 * Glossary element based on IElement with no members of its own.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class Glossary : IElement
    {
        public Glossary()
        {
        }
    }
}
