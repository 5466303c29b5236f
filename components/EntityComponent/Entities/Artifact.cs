namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class Artifact : IElement
    {
        public Artifact()
        {
        }

        public virtual string Identifier { get; set; } = string.Empty;

        /// <summary>Names of the XMI attributes of an artifact.</summary>
        public static class AttributeNames
        {
            public const string Identifier = "Identifier";
        }
    }
}
