/*
 * Serializes an ActivityCost entity into XMI by filling in the per-entity hooks of
 * EntityExportBase: value attributes, reference attributes, identifiers and the revision lookup.
 * MarkDependencies marks the owning activity, the optional project user and the cost category for
 * export through their own exporters. It also records this cost as an "ActivityCosts" child of the
 * activity. A cost has no file streams, nested object elements or child collections, so those
 * hooks write or mark nothing. The ExportContext is passed to every call and supplies the
 * NHibernate session, the enum converter and the other exporters.
 */
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ActivityCostExport : EntityExportBase<ActivityCost, ExportContext>
    {
        /// <summary>
        /// Writes scalar fields as XML attributes. Name and RegistrationDate are optional: each is
        /// written only when the context allows that property and the value is non-null. The two
        /// cost amounts and PaymentDue are written every time.
        /// </summary>
        public override void WriteXmiValueAttributes(ActivityCost entity, XmlWriter writer, ExportContext context)
        {
            if (ExportProperty("Name", context) && entity.Name != null)
            {
                writer.WriteAttributeString("Name", entity.Name);
            }
            // XmlConvert produces culture-invariant XML Schema text, so the decimal separator does
            // not depend on the exporting machine's locale.
            writer.WriteAttributeString("PlannedCosts", XmlConvert.ToString(entity.PlannedCosts));
            writer.WriteAttributeString("ActualCosts", XmlConvert.ToString(entity.ActualCosts));
            if (ExportProperty("RegistrationDate", context))
            {
                if (entity.RegistrationDate != null)
                {
                    // The Utc serialization mode converts the value to UTC, so the attribute holds
                    // a normalized instant with a Z suffix rather than local time.
                    writer.WriteAttributeString("RegistrationDate", XmlConvert.ToString(entity.RegistrationDate.Value, XmlDateTimeSerializationMode.Utc));
                }
            }
            // Enum text comes from the converter shared on the context, not from the enum's own
            // ToString.
            writer.WriteAttributeString("PaymentDue", context.XmlEnumConvert.ToString(entity.PaymentDue));
        }

        /// <summary>
        /// References are written as the XMI id that the target type's exporter assigns. The
        /// project user passes the same ExportReferenceEntity check that
        /// GetAssociatedProjectUserIdentifier uses, so a written id belongs to an entity that
        /// MarkDependencies has marked.
        /// </summary>
        public override void WriteXmiReferenceAttributes(ActivityCost entity, XmlWriter writer, ExportContext context)
        {
            if (ExportReferenceEntity(entity, "ProjectUser", context) && entity.ProjectUser != null)
            {
                writer.WriteAttributeString("ProjectUser", context.ProjectUserExportInstance.GetXmiId(entity.ProjectUser, context));
            }
            writer.WriteAttributeString("CostCategory", context.CostCategoryExportInstance.GetXmiId(entity.CostCategory, context));
        }


        /// <summary>
        /// Activity costs carry no file streams or nested elements, so these three overrides write
        /// nothing.
        /// </summary>
        public override void WriteFileStreamReferences(ActivityCost entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }
        public override void WriteFileStreams(ActivityCost entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiObjectElements(ActivityCost entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Marks the parent activity and the associated entities, each through the exporter
        /// registered for its runtime type. The call to AddMarkedChildEntity records the cost under
        /// the activity's "ActivityCosts" role. That record is the list
        /// GetMarkedChildrenIdentifiers reads when a parent exporter writes its children.
        /// </summary>
        public override void MarkDependencies(ActivityCost entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            EntityIdentifier parentActivityIdentifier = GetParentActivityIdentifier(entity, context);
            entityIdentifier.HasParent = true;
            // The exporter is looked up by the activity's runtime type, so a subclass of Activity
            // is handled by the exporter for that subclass.
            context.GetExporterInstance(parentActivityIdentifier.Type).MarkForExport(parentActivityIdentifier, context);
            AddMarkedChildEntity(parentActivityIdentifier, "ActivityCosts", entityIdentifier, context);
            EntityIdentifier projectUserIdentifier = GetAssociatedProjectUserIdentifier(entity, context);
            if (projectUserIdentifier != null)
            {
                context.GetExporterInstance(projectUserIdentifier.Type).MarkForExport(projectUserIdentifier, context);
            }
            EntityIdentifier costCategoryIdentifier = GetAssociatedCostCategoryIdentifier(entity, context);
            context.GetExporterInstance(costCategoryIdentifier.Type).MarkForExport(costCategoryIdentifier, context);
        }

        /// <summary>
        /// Costs have no child collections, so nothing is marked here.
        /// </summary>
        public override void MarkChildren(ActivityCost entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        /// <summary>
        /// Uuid, Ouid and Cuid are each formatted by XmlConvert according to their declared type.
        /// </summary>
        public override string GetUuid(ActivityCost entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Pairs the activity's runtime type with the id EntityManager gives it, or returns null
        /// when the cost has no activity.
        /// </summary>
        private static EntityIdentifier GetParentActivityIdentifier(ActivityCost entity, ExportContext context)
        {
            Activity parentActivity = entity.Activity;
            if (parentActivity != null)
            {
                return new EntityIdentifier(parentActivity.GetType(), EntityManager.GetIdentifier(parentActivity, context));
            }
            return null;
        }

        public override string GetOuid(ActivityCost entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Returns null when the context excludes the ProjectUser reference or the cost has no
        /// user; in either case MarkDependencies skips marking.
        /// </summary>
        private EntityIdentifier GetAssociatedProjectUserIdentifier(ActivityCost entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "ProjectUser", context))
            {
                return null;
            }
            ProjectUser projectUser = entity.ProjectUser;
            if (projectUser == null)
            {
                return null;
            }
            return new EntityIdentifier(projectUser.GetType(), EntityManager.GetIdentifier(projectUser, context));
        }

        public override string GetCuid(ActivityCost entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Unlike the project user, the category is not filtered by ExportReferenceEntity, so it is
        /// resolved whenever it is set.
        /// </summary>
        private EntityIdentifier GetAssociatedCostCategoryIdentifier(ActivityCost entity, ExportContext context)
        {
            CostCategory costCategory = entity.CostCategory;
            if (costCategory == null)
            {
                return null;
            }
            return new EntityIdentifier(costCategory.GetType(), EntityManager.GetIdentifier(costCategory, context));
        }

        /// <summary>
        /// Returns the revision point id of the latest revision that GetLastRevision finds through
        /// the context's NHibernate session, or -1 when it finds none.
        /// </summary>
        public override long GetLastRevisionId(ActivityCost entity, ExportContext context)
        {
            ActivityCostRevision activityCostRevision = entity.GetLastRevision(context.NHibernateSession);
            if(activityCostRevision != null)
            {
                return activityCostRevision.ActivityCostRevisionPointId;
            }
            else
            {
                return -1;
            }            
        }
    }
}
