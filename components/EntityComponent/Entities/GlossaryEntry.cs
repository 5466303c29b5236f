/*
 * Glossary entry element whose only own member is its description.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class GlossaryEntry : IElement
    {
        public GlossaryEntry()
        {
        }

        /// <summary>
        /// Starts as an empty string, not null.
        /// </summary>
        public virtual string GlossaryEntryDescription { get; set; } = string.Empty;
    }
}
