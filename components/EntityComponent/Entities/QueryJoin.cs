/*
 * Join step of a query that names a navigation property and the full name of the target element,
 * optionally with a context stereotype. Both strings default to empty rather than null.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class QueryJoin : IElement
    {
        public QueryJoin()
        {
        }

        public virtual IStereoType ContextStereoType { get; set; }

        public virtual string NavigationProperty { get; set; } = string.Empty;

        public virtual string TargetElementFullName { get; set; } = string.Empty;
    }
}
