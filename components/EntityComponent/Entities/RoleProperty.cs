/*
 * Lets callers write, for example, RoleProperty.Document.Checksum instead of a string literal.
 * Every value equals its own constant's name, and the same string can appear under more than one
 * nested class.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// Names of entity properties (XMI attribute and role names), grouped by entity.
    /// </summary>
    public static class RoleProperty
    {
        public static class ClassExtendsRelationship
        {
            public const string ClassExtensionPoint = "ClassExtensionPoint";
        }

        public static class DescriptionTemplate
        {
            public const string TemplateContent = "TemplateContent";
        }

        public static class Document
        {
            /// <summary>
            /// Checksum, ContextStereoType and DataFormat also appear in DocumentTemplate; changing
            /// the string in one nested class leaves the other unchanged.
            /// </summary>
            public const string Checksum = "Checksum";
            public const string Content = "Content";
            public const string ContextElement = "ContextElement";
            public const string ContextStereoType = "ContextStereoType";
            public const string DataFormat = "DataFormat";
        }

        public static class DocumentTemplate
        {
            public const string Checksum = "Checksum";
            public const string ContextStereoType = "ContextStereoType";
            public const string DataFormat = "DataFormat";
            public const string TemplateContent = "TemplateContent";
            public const string TemplateKind = "TemplateKind";
        }

        public static class TemplateSpecificationData
        {
            public const string DocumentTemplateUid = "DocumentTemplateUid";
        }
    }
}
