/*
 * Decides whether a child element is written out with an owned-elements collection. Mailboxes and
 * working folders are excluded. Domain elements and domain dependencies are excluded only when
 * their SubtypeName equals one specific full type name. Everything else is included.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions
{
    internal static class ElementCollectionFilterPredicate
    {
        internal static bool IsExportableOwnedElementsCollectionItem(this IElement childEntity)
        {
            switch (childEntity)
            {
                case Mailbox _:
                case WorkingFolder _:
                    return false;
                case IDomainElement domainElement:
                    // The comparison is an exact, case-sensitive string match on the full type
                    // name, so any other subtype of a domain element passes.
                    return domainElement.SubtypeName != "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagramDataPoint";

                case IDomainDependency domainDependency:
                    return domainDependency.SubtypeName != "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.MailDerivedReqRshp";

                default:
                    return true;
            }
        }
    }
}
