/*
 * Query definition that names its context element and query service, with an optional detail
 * QueryType reached through a navigation property.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class QueryType : IElement
    {
        public QueryType()
        {
        }

        public virtual string ContextElementFullName { get; set; } = string.Empty;

        public virtual IStereoType ContextStereoType { get; set; }

        public virtual QueryType DetailQueryType { get; set; }

        public virtual string QueryServiceId { get; set; } = string.Empty;

        /// <summary>
        /// Unlike the other strings in this class, this one has no empty default and starts null.
        /// </summary>
        public virtual string ToDetailNavigationProperty { get; set; }
    }
}
