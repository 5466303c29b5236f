using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class ElementExtensions
    {
        /// <summary>
        /// The project that holds the element (the element itself when it is a project), found
        /// along its owners; null when there is none.
        /// </summary>
        public static Project GetProject(this IElement element)
        {
            for (IElement current = element; current != null; current = current.Owner)
            {
                var project = current as Project;
                if (project != null)
                {
                    return project;
                }
            }

            return null;
        }
    }
}
