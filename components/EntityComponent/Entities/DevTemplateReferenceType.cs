namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// XMI attribute and collection names of a development template reference.
    /// </summary>
    public static class DevTemplateReferenceType
    {
        public const string AttributeDevTemplate = "DevTemplate";
        public const string CollectionNameDevTemplateReferences = "DevTemplateReferences";
    }
}
