namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ConfigurableAiAssistant at one revision point.
    /// </summary>
    public class ConfigurableAiAssistantRevision : IElementRevision
    {
        /// <summary>The revised ConfigurableAiAssistant; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ConfigurableAiAssistantId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ConfigurableAiAssistantRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
