using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class StereoTypeExtensions
    {
        /// <summary>
        /// A stereotype is global when it belongs to neither an organization nor a project.
        /// </summary>
        public static bool IsGlobal(this IStereoType stereoType)
        {
            return stereoType.ParentAsOrganization == null && stereoType.ParentAsProject == null;
        }

        /// <summary>
        /// True when the property type is bound to an organization or a project.
        /// </summary>
        public static bool HasContextOrganizationOrProject(this IPropertyType propertyType)
        {
            return propertyType.ContextOrganization != null || propertyType.ContextProject != null;
        }
    }
}
