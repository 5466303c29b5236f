/*
 * Links an extending view type to the view type it extends at a named extension point, with an
 * extension guid and a profile-relevance flag.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ViewTypeExtension
    {
        public ViewTypeExtension()
        {
        }

        public virtual long Id { get; set; }

        public virtual ViewType ExtendedViewType { get; set; }

        public virtual ViewType ExtendingViewType { get; set; }

        public virtual string ExtensionPointName { get; set; } = string.Empty;

        public virtual Guid ExtensionUuid { get; set; }

        public virtual bool IsProfileRelevant { get; set; }
    }
}
