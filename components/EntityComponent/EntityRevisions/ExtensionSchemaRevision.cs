namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ExtensionSchema at one revision point.
    /// </summary>
    public class ExtensionSchemaRevision : IElementRevision
    {
        /// <summary>The revised ExtensionSchema; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ExtensionSchemaId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ExtensionSchemaRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
