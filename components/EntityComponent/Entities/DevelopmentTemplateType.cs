/*
 * Gives string names for a development template's XMI attributes and child collections.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// XMI attribute and child collection names of a development template.
    /// </summary>
    public static class DevelopmentTemplateType
    {
        /// <summary>
        /// The attribute names equal DevelopmentTemplate property names, so renaming a property
        /// leaves these strings unchanged, and they must be edited by hand.
        /// </summary>
        public const string AttributeDevTemplateVersion = "DevTemplateVersion";
        public const string AttributeIsRelativePath = "IsRelativePath";
        public const string AttributeName = "Name";
        public const string AttributePath = "Path";
        public const string CollectionNameComponentReferences = "ComponentReferences";
        public const string CollectionNameFeatures = "Features";
        public const string CollectionNameSystemTemplates = "SystemTemplates";
    }
}
