/*
 * Writes a FunctionalScopeStereotypeConfiguration to XMI: four value attributes, the StereoType
 * reference as an XMI id, and Uuid, Ouid and Cuid as XmlConvert strings. The entity has no file
 * streams, object elements or children, so those writers are empty. Marking it for export also
 * marks its parent FunctionalScope and its stereotype, and registers it as the parent's child
 * under FunctionalScopeStereotypeConfigurations.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class FunctionalScopeStereotypeConfigurationExport : EntityExportBase<FunctionalScopeStereotypeConfiguration, ExportContext>
    {
        public override void WriteXmiValueAttributes(FunctionalScopeStereotypeConfiguration entity, System.Xml.XmlWriter writer, ExportContext context)
        {
            // HiddenCommands is written as it is, the access kind goes through
            // context.XmlEnumConvert, and the two flags go through XmlConvert, which writes "true"
            // or "false".
            writer.WriteAttributeString("HiddenCommands", entity.HiddenCommands);
            writer.WriteAttributeString("FunctionalScopeAccessKind", context.XmlEnumConvert.ToString(entity.FunctionalScopeAccessKind));
            
            writer.WriteAttributeString("IsParentAccessKindOverridden", System.Xml.XmlConvert.ToString(entity.IsParentAccessKindOverridden));
            writer.WriteAttributeString("StereotypeIsAvailableForCreatingElements", System.Xml.XmlConvert.ToString(entity.StereotypeIsAvailableForCreatingElements));
        }

        public override void WriteXmiReferenceAttributes(FunctionalScopeStereotypeConfiguration entity, System.Xml.XmlWriter writer, ExportContext context)
        {
            // The reference is stored as the stereotype's XMI id from IStereoTypeExportInstance,
            // not as its database identifier.
            writer.WriteAttributeString("StereoType", context.IStereoTypeExportInstance.GetXmiId(entity.StereoType, context));
            
        }

        public override void WriteFileStreamReferences(FunctionalScopeStereotypeConfiguration entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreams(FunctionalScopeStereotypeConfiguration entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiObjectElements(FunctionalScopeStereotypeConfiguration entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Requires both entity.FunctionalScope and entity.StereoType to be set, because the
        /// identifiers the helpers return for them are read without a null check. Each exporter is
        /// chosen by the runtime type of the referenced entity.
        /// </summary>
        public override void MarkDependencies(FunctionalScopeStereotypeConfiguration entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            var parent = GetParentFunctionalScopeIdentifier(entity, context);
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parent.Type).MarkForExport(parent, context);
            AddMarkedChildEntity(parent, "FunctionalScopeStereotypeConfigurations", entityIdentifier, context);
            var associatedStereotype = GetAssociatedStereoTypeIdentifier(entity, context);
            context.GetExporterInstance(associatedStereotype.Type).MarkForExport(associatedStereotype, context);
        }

        public override void MarkChildren(FunctionalScopeStereotypeConfiguration entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        public override string GetUuid(FunctionalScopeStereotypeConfiguration entity, ExportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Uuid);
        }

        private static EntityIdentifier GetParentFunctionalScopeIdentifier(FunctionalScopeStereotypeConfiguration entity, ExportContext context)
        {
			FunctionalScope function = entity.FunctionalScope;
			if (function != null)
			{
				return new EntityIdentifier(function.GetType(), EntityManager.GetIdentifier(function, context));
			}
			return null;
		}

        public override string GetOuid(FunctionalScopeStereotypeConfiguration entity, ExportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Ouid);
        }

		private EntityIdentifier GetAssociatedStereoTypeIdentifier(FunctionalScopeStereotypeConfiguration entity, ExportContext context)
        {
			IStereoType stereotype = entity.StereoType;
            if(stereotype == null)
            {
				return null;
			}
			return new EntityIdentifier(stereotype.GetType(), EntityManager.GetIdentifier(stereotype, context));
		}

        public override string GetCuid(FunctionalScopeStereotypeConfiguration entity, ExportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Returns the revision point id of the latest revision, or -1 when the entity has no
        /// revision.
        /// </summary>
        public override long GetLastRevisionId(FunctionalScopeStereotypeConfiguration entity, ExportContext context)
        {
		FunctionalScopeStereotypeConfigurationRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
		if (lastRevision != null)
		{
			return lastRevision.FunctionalScopeStereotypeConfigurationRevisionPointId;
		}
		return -1L;
	}
    }
}
