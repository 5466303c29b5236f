/*
 * Serializes a Project entity to XMI through an XmlWriter, as the Project-specific exporter in the
 * generic entity export. Export runs in phases that share the ExportContext. MarkChildren and
 * MarkDependencies first flag owned children and referenced entities for export, and record each
 * child under a role name. The Write methods then emit attributes and nested child elements,
 * reading those recorded roles back instead of walking the entity again. Most overrides first pass
 * the entity to context.IElementExportInstance, so the base element data always comes before the
 * Project data; private helpers turn child collections and single references into EntityIdentifier
 * values, filtered by the context's export switches and per-child ignore list.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Exporter for project entities
	/// </summary>
	public class ProjectExport : EntityExportBase<Entities.Project, ExportContext>
	{
		/// <summary>
		/// Exports the xmi value attributes for this entity
		/// </summary>
		/// <param name="entity">The entity to export.</param>
		/// <param name="writer">The xml writer instance.</param>
		/// <param name="context">The export context.</param>
		public override void WriteXmiValueAttributes(Entities.Project entity, System.Xml.XmlWriter writer, ExportContext context)
		{
			// The shared element attributes are written first and the Project attributes follow on
			// the same open element. An XmlWriter element cannot carry the same attribute name
			// twice, so a name added below must not repeat one that the element exporter writes.
			context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

			// Optional properties all follow this pattern. ExportProperty decides whether the
			// property belongs to this export at all. A null reference or an empty nullable then
			// leaves the attribute out entirely rather than writing a blank one, so on import
			// absence and an empty value stay distinct.
			if (ExportProperty("CurrencyUnit", context))
			{
				if (entity.CurrencyUnit != null)
				{
					// Only null is filtered out here; an empty string still produces the attribute
					// with an empty value.
					writer.WriteAttributeString("CurrencyUnit", entity.CurrencyUnit);
				}
			}

			// Non-nullable enum and value properties are written unconditionally, with no
			// ExportProperty check, so these attributes are present in every export of a project.
			// Enums are turned into text by context.XmlEnumConvert, so their spelling in the file
			// is whatever that converter defines.
			writer.WriteAttributeString("DefaultActivityCalculationMode", context.XmlEnumConvert.ToString(entity.DefaultActivityCalculationMode));
			writer.WriteAttributeString("DefaultActivityRestrictionType", context.XmlEnumConvert.ToString(entity.DefaultActivityRestrictionType));
			// XmlConvert.ToString on a bool yields the lowercase XML Schema forms, true or false,
			// independent of culture.
			writer.WriteAttributeString("SetIgnoreChildrenForActivities", System.Xml.XmlConvert.ToString(entity.SetIgnoreChildrenForActivities));

			// ProcessName follows the same optional pattern: it is skipped when excluded by
			// ExportProperty or when null.
			if (ExportProperty("ProcessName", context))
			{
				if (entity.ProcessName != null)
				{
					writer.WriteAttributeString("ProcessName", entity.ProcessName);
				}
			}

			writer.WriteAttributeString("DisableTimeManager", System.Xml.XmlConvert.ToString(entity.DisableTimeManager));
			// Both working-day times use UTC serialization mode: a DateTime of local kind is
			// converted to UTC before formatting. The exported text therefore does not depend on
			// the time zone of the exporting machine, and start and end stay comparable after
			// import.
			writer.WriteAttributeString("DefaultWorkingDayStartTime", System.Xml.XmlConvert.ToString(entity.DefaultWorkingDayStartTime, System.Xml.XmlDateTimeSerializationMode.Utc));
			writer.WriteAttributeString("DefaultWorkingDayEndTime", System.Xml.XmlConvert.ToString(entity.DefaultWorkingDayEndTime, System.Xml.XmlDateTimeSerializationMode.Utc));
			writer.WriteAttributeString("SchedulingPrecision", context.XmlEnumConvert.ToString(entity.SchedulingPrecision));
			writer.WriteAttributeString("DefaultWorkingTimeUnit", context.XmlEnumConvert.ToString(entity.DefaultWorkingTimeUnit));
			// XmlConvert formats numbers with invariant, culture-independent rules, so the decimal
			// separator does not follow the thread culture.
			writer.WriteAttributeString("DefaultWorkingTimePerDay", System.Xml.XmlConvert.ToString(entity.DefaultWorkingTimePerDay));
			writer.WriteAttributeString("SchedulingDirection", context.XmlEnumConvert.ToString(entity.SchedulingDirection));
			writer.WriteAttributeString("EarnedValueCalculationMode", context.XmlEnumConvert.ToString(entity.EarnedValueCalculationMode));

			// PlanningRevisionPoint is nullable; only a set value is written, so a project without
			// a planning revision point has no such attribute.
			if (ExportProperty("PlanningRevisionPoint", context))
			{
				if (entity.PlanningRevisionPoint.HasValue)
				{
					writer.WriteAttributeString("PlanningRevisionPoint", System.Xml.XmlConvert.ToString(entity.PlanningRevisionPoint.Value));
				}
			}

			// ProjectKind and IsDeleted are written even at their default values, so both always
			// travel with the project.
			writer.WriteAttributeString("ProjectKind", context.XmlEnumConvert.ToString(entity.ProjectKind));
			writer.WriteAttributeString("IsDeleted", System.Xml.XmlConvert.ToString(entity.IsDeleted));
			// ShortName and Note below are optional strings handled like CurrencyUnit: excluded by
			// ExportProperty, or skipped when null.
			if (ExportProperty("ShortName", context))
			{
				if (entity.ShortName != null)
				{
					writer.WriteAttributeString("ShortName", entity.ShortName);
				}
			}

			if (ExportProperty("Note", context))
			{
				if (entity.Note != null)
				{
					writer.WriteAttributeString("Note", entity.Note);
				}
			}

			// DefaultActivitySchedulingKind is unconditional, like the other activity defaults
			// written earlier.
			writer.WriteAttributeString("DefaultActivitySchedulingKind", context.XmlEnumConvert.ToString(entity.DefaultActivitySchedulingKind));

			// Configuration strings are written as attribute text. WriteAttributeString escapes
			// characters such as ampersand, less-than and double quote, so structured text in
			// these properties survives as one attribute value.
			if (ExportProperty("ProjectWizardConfiguration", context))
			{
				if (entity.ProjectWizardConfiguration != null)
				{
					writer.WriteAttributeString("ProjectWizardConfiguration", entity.ProjectWizardConfiguration);
				}
			}

			// MailboxConfiguration uses the same optional string pattern as
			// ProjectWizardConfiguration.
			if (ExportProperty("MailboxConfiguration", context))
			{
				if (entity.MailboxConfiguration != null)
				{
					writer.WriteAttributeString("MailboxConfiguration", entity.MailboxConfiguration);
				}
			}

			// These four flags and settings are always written. UploadFileSizeLimit goes through
			// XmlEnumConvert, so it is converted as an enum, while MaxFileSize below is a separate
			// nullable value written with XmlConvert only when set.
			writer.WriteAttributeString("IsPublic", System.Xml.XmlConvert.ToString(entity.IsPublic));
			writer.WriteAttributeString("ProjectStatus", context.XmlEnumConvert.ToString(entity.ProjectStatus));
			writer.WriteAttributeString("ShowEventsInDynamicChangeStateCommands", System.Xml.XmlConvert.ToString(entity.ShowEventsInDynamicChangeStateCommands));
			writer.WriteAttributeString("UploadFileSizeLimit", context.XmlEnumConvert.ToString(entity.UploadFileSizeLimit));

			// MaxFileSize is written only when it has a value; with no value the attribute is
			// absent even when the property is selected for export.
			if (ExportProperty("MaxFileSize", context))
			{
				if (entity.MaxFileSize.HasValue)
				{
					writer.WriteAttributeString("MaxFileSize", System.Xml.XmlConvert.ToString(entity.MaxFileSize.Value));
				}
			}

			// The source template revision point id and the source template uuid are two
			// independent nullable values; either can be written without the other.
			if (ExportProperty("SourceTemplateRevisionPointId", context))
			{
				if (entity.SourceTemplateRevisionPointId.HasValue)
				{
					writer.WriteAttributeString("SourceTemplateRevisionPointId", System.Xml.XmlConvert.ToString(entity.SourceTemplateRevisionPointId.Value));
				}
			}

			if (ExportProperty("SourceTemplateUuid", context))
			{
				if (entity.SourceTemplateUuid.HasValue)
				{
					writer.WriteAttributeString("SourceTemplateUuid", System.Xml.XmlConvert.ToString(entity.SourceTemplateUuid.Value));
				}
			}

			// CustomColor is written with XmlConvert only when set, so an unset color leaves no
			// attribute.
			if (ExportProperty("CustomColor", context))
			{
				if (entity.CustomColor.HasValue)
				{
					writer.WriteAttributeString("CustomColor", System.Xml.XmlConvert.ToString(entity.CustomColor.Value));
				}
			}

			// The icon bytes are embedded inline as Base64 text instead of a file stream. Base64
			// grows the size by four thirds: 3000 bytes become 4000 characters. An empty, non-null
			// array still writes an attribute with an empty value.
			if (ExportProperty("Icon", context))
			{
				if (entity.Icon != null)
				{
					writer.WriteAttributeString("Icon", System.Convert.ToBase64String(entity.Icon));
				}
			}

			// ParentActivityProgressCalculation and CheckInOfficeDocumentsOnDocumentClose are
			// unconditional, one enum and one value converted with XmlConvert.
			writer.WriteAttributeString("ParentActivityProgressCalculation", context.XmlEnumConvert.ToString(entity.ParentActivityProgressCalculation));
			writer.WriteAttributeString("CheckInOfficeDocumentsOnDocumentClose", System.Xml.XmlConvert.ToString(entity.CheckInOfficeDocumentsOnDocumentClose));

			// The default font name and size are separate optional values, a string checked for
			// null and a nullable checked with HasValue.
			if (ExportProperty("DefaultFontName", context))
			{
				if (entity.DefaultFontName != null)
				{
					writer.WriteAttributeString("DefaultFontName", entity.DefaultFontName);
				}
			}

			if (ExportProperty("DefaultFontSize", context))
			{
				if (entity.DefaultFontSize.HasValue)
				{
					writer.WriteAttributeString("DefaultFontSize", System.Xml.XmlConvert.ToString(entity.DefaultFontSize.Value));
				}
			}

			// DeleteProtectionDisabled is always written, whatever its value.
			writer.WriteAttributeString("DeleteProtectionDisabled", System.Xml.XmlConvert.ToString(entity.DeleteProtectionDisabled));

			// The two grid paging settings are independent nullables: one may be present in the
			// output while the other is missing.
			if (ExportProperty("GridPagingIsEnabled", context))
			{
				if (entity.GridPagingIsEnabled.HasValue)
				{
					writer.WriteAttributeString("GridPagingIsEnabled", System.Xml.XmlConvert.ToString(entity.GridPagingIsEnabled.Value));
				}
			}

			if (ExportProperty("GridPagingDefaultSize", context))
			{
				if (entity.GridPagingDefaultSize.HasValue)
				{
					writer.WriteAttributeString("GridPagingDefaultSize", System.Xml.XmlConvert.ToString(entity.GridPagingDefaultSize.Value));
				}
			}

			// The migration flag and migration guid are always written and are the last attributes
			// of the element.
			writer.WriteAttributeString("IsMigratedFromOtherSystem", System.Xml.XmlConvert.ToString(entity.IsMigratedFromOtherSystem));
			writer.WriteAttributeString("MigrationGuid", System.Xml.XmlConvert.ToString(entity.MigrationGuid));
		}

		/// <summary>
		/// Exports the reference attributes for references (associations) to other entities.
		/// </summary>
		/// <param name="entity">The entity to export.</param>
		/// <param name="writer">The xml writer instance.</param>
		/// <param name="context">The export context.</param>
		public override void WriteXmiReferenceAttributes(Entities.Project entity, System.Xml.XmlWriter writer, ExportContext context)
		{
			// A reference attribute holds only the XMI id of the target, obtained from the
			// exporter for the target's entity type, not the target's data. The same
			// ExportReferenceEntity check guards the GetAssociated...Identifier helpers used by
			// MarkDependencies, so a reference written here names an entity marked in the earlier
			// phase; changing one check without the other breaks that pairing.
			context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

			if (ExportReferenceEntity(entity, "MailAttachmentInbox", context))
			{
				if (entity.MailAttachmentInbox != null)
				{
					// MailAttachmentInbox is a DirectoryProduct, so its XMI id comes from the
					// directory product exporter held by the context.
					writer.WriteAttributeString("MailAttachmentInbox", context.DirectoryProductExportInstance.GetXmiId(entity.MailAttachmentInbox, context));
				}
			}

			if (ExportReferenceEntity(entity, "ContainedInValueStream", context))
			{
				if (entity.ContainedInValueStream != null)
				{
					// The value stream that contains the project is referenced by the id its own
					// exporter assigns, when one is set.
					writer.WriteAttributeString("ContainedInValueStream", context.ValueStreamExportInstance.GetXmiId(entity.ContainedInValueStream, context));
				}
			}

			if (ExportReferenceEntity(entity, "GeographicalRegion", context))
			{
				if (entity.GeographicalRegion != null)
				{
					// GeographicalRegion is written last, and only when the reference is selected
					// and set.
					writer.WriteAttributeString("GeographicalRegion", context.GeographicalRegionExportInstance.GetXmiId(entity.GeographicalRegion, context));
				}
			}
		}

		/// <summary>
		/// <para>Exports the reference to file streams.</para>
		/// <remarks>
		/// It is required to implement the specific files that the entity owns.
		/// It may be that the entity has a file property that holds the FullFilePath or the Id of the file.
		/// It is the responsibility of entity exporter to map it to a generic Guid (see FileStream entity) for export.
		/// </remarks>
		/// </summary>
		/// <param name="entity">The entity to export.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="writer">The xml writer instance.</param>
		/// <param name="context">The export context.</param>
		public override void WriteFileStreamReferences(Entities.Project entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
		{
			// Project adds no file stream references of its own; only the element-level ones are
			// written. Its Icon is stored inline as an attribute in WriteXmiValueAttributes
			// instead.
			context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Exports the file streams (binary files to be exported).
		/// </summary>
		/// <param name="entity">The entity to export.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="writer">The xml writer instance.</param>
		/// <param name="context">The export context.</param>
		public override void WriteFileStreams(Entities.Project entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
		{
			// As with the references above, only the element-level binary streams are written;
			// Project contributes none.
			context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Exports the child object elements that are composition of entity.
		/// </summary>
		/// <param name="entity">The entity to export.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="writer">The xml writer instance.</param>
		/// <param name="context">The export context.</param>
		public override void WriteXmiObjectElements(Entities.Project entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
		{
			// Children are not read from the entity here but from the roles recorded by
			// AddMarkedChildEntity during MarkChildren. A child appears only if it was marked
			// under exactly the same role string, so MarkChildren must have run for this
			// identifier first. The order of the blocks below is the order of the child elements
			// in the output.
			context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

			foreach (EntityIdentifier entityIdentifierInstance in this.GetMarkedChildrenIdentifiers(entityIdentifier, "CostCategories", context))
			{
				// The exporter is chosen by the type stored in the identifier, which the helpers
				// take from GetType on the child. A collection typed by an interface, such as
				// ContextStereoTypes, therefore still reaches the exporter for each concrete type.
				var childExporter = context.GetExporterInstance(entityIdentifierInstance.Type);
				// The role name given to Write is the same string used when marking, here
				// CostCategories; each loop below repeats this with its own role.
				childExporter.Write(entityIdentifierInstance, "CostCategories", writer, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetMarkedChildrenIdentifiers(entityIdentifier, "Calendars", context))
			{
				var childExporter = context.GetExporterInstance(entityIdentifierInstance.Type);
				childExporter.Write(entityIdentifierInstance, "Calendars", writer, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetMarkedChildrenIdentifiers(entityIdentifier, "WorkingDays", context))
			{
				var childExporter = context.GetExporterInstance(entityIdentifierInstance.Type);
				childExporter.Write(entityIdentifierInstance, "WorkingDays", writer, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetMarkedChildrenIdentifiers(entityIdentifier, "SettingGroups", context))
			{
				var childExporter = context.GetExporterInstance(entityIdentifierInstance.Type);
				childExporter.Write(entityIdentifierInstance, "SettingGroups", writer, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetMarkedChildrenIdentifiers(entityIdentifier, "ContextStereoTypes", context))
			{
				var childExporter = context.GetExporterInstance(entityIdentifierInstance.Type);
				childExporter.Write(entityIdentifierInstance, "ContextStereoTypes", writer, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetMarkedChildrenIdentifiers(entityIdentifier, "UniqueIdSettings", context))
			{
				var childExporter = context.GetExporterInstance(entityIdentifierInstance.Type);
				childExporter.Write(entityIdentifierInstance, "UniqueIdSettings", writer, context);
			}

			// This loop may find nothing even when the project has UniqueIds, because
			// GetChildUniqueIdsIdentifiers drops every one of them in OnlyUuid exports, so none
			// were recorded.
			foreach (EntityIdentifier entityIdentifierInstance in this.GetMarkedChildrenIdentifiers(entityIdentifier, "UniqueIds", context))
			{
				var childExporter = context.GetExporterInstance(entityIdentifierInstance.Type);
				childExporter.Write(entityIdentifierInstance, "UniqueIds", writer, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetMarkedChildrenIdentifiers(entityIdentifier, "ObjectifTaskConfigurations", context))
			{
				var childExporter = context.GetExporterInstance(entityIdentifierInstance.Type);
				childExporter.Write(entityIdentifierInstance, "ObjectifTaskConfigurations", writer, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetMarkedChildrenIdentifiers(entityIdentifier, "RemoteProjectReferences", context))
			{
				var childExporter = context.GetExporterInstance(entityIdentifierInstance.Type);
				childExporter.Write(entityIdentifierInstance, "RemoteProjectReferences", writer, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetMarkedChildrenIdentifiers(entityIdentifier, "RemoteServiceAuthentications", context))
			{
				var childExporter = context.GetExporterInstance(entityIdentifierInstance.Type);
				childExporter.Write(entityIdentifierInstance, "RemoteServiceAuthentications", writer, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetMarkedChildrenIdentifiers(entityIdentifier, "StereotypeSettings", context))
			{
				var childExporter = context.GetExporterInstance(entityIdentifierInstance.Type);
				childExporter.Write(entityIdentifierInstance, "StereotypeSettings", writer, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetMarkedChildrenIdentifiers(entityIdentifier, "ExtensionCommands", context))
			{
				var childExporter = context.GetExporterInstance(entityIdentifierInstance.Type);
				childExporter.Write(entityIdentifierInstance, "ExtensionCommands", writer, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetMarkedChildrenIdentifiers(entityIdentifier, "HourlyRates", context))
			{
				var childExporter = context.GetExporterInstance(entityIdentifierInstance.Type);
				childExporter.Write(entityIdentifierInstance, "HourlyRates", writer, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetMarkedChildrenIdentifiers(entityIdentifier, "Budgets", context))
			{
				var childExporter = context.GetExporterInstance(entityIdentifierInstance.Type);
				childExporter.Write(entityIdentifierInstance, "Budgets", writer, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetMarkedChildrenIdentifiers(entityIdentifier, "AssignedResourcePools", context))
			{
				var childExporter = context.GetExporterInstance(entityIdentifierInstance.Type);
				childExporter.Write(entityIdentifierInstance, "AssignedResourcePools", writer, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetMarkedChildrenIdentifiers(entityIdentifier, "EntityDuplicationSettings", context))
			{
				var childExporter = context.GetExporterInstance(entityIdentifierInstance.Type);
				childExporter.Write(entityIdentifierInstance, "EntityDuplicationSettings", writer, context);
			}

			// ProjectConfiguration is a single child, read with GetMarkedChildIdentifier instead
			// of a collection; the null check covers a project for which no configuration was
			// marked, and then no element is written.
			EntityIdentifier entityIdentifierInstanceProjectConfiguration = this.GetMarkedChildIdentifier(entityIdentifier, "ProjectConfiguration", context);
			if (entityIdentifierInstanceProjectConfiguration != null)
			{
				var childExporter = context.GetExporterInstance(entityIdentifierInstanceProjectConfiguration.Type);
				childExporter.Write(entityIdentifierInstanceProjectConfiguration, "ProjectConfiguration", writer, context);
			}

			// ConfigurableAiAssistantCommands are the last child elements written for a project.
			foreach (EntityIdentifier entityIdentifierInstance in this.GetMarkedChildrenIdentifiers(entityIdentifier, "ConfigurableAiAssistantCommands", context))
			{
				var childExporter = context.GetExporterInstance(entityIdentifierInstance.Type);
				childExporter.Write(entityIdentifierInstance, "ConfigurableAiAssistantCommands", writer, context);
			}
		}

		/// <summary>
		/// <para>Mark the entities for export that are referenced (associated) by this entity.</para>
		/// <para>It is important to mark these entities, otherwise the references will not be resolvable during the xmi import.</para>
		/// <para>Additionally please check the WriteXmiReferenceAttributes: here the reference attribute is exported.</para>
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="context">The export context.</param>
		public override void MarkDependencies(Entities.Project entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Referenced entities are marked with MarkForExport, whereas MarkChildren uses
			// MarkForExportWithChildren for owned children. Each helper below returns null when
			// the reference is excluded or unset, so nothing is marked in either case.
			context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

			EntityIdentifier entityIdentifierMailAttachmentInbox = this.GetAssociatedMailAttachmentInboxIdentifier(entity, context);
			if (entityIdentifierMailAttachmentInbox != null)
			{
				// The exporter is picked by the runtime type stored in the identifier, so the
				// target is marked by the exporter responsible for its own type.
				var export = context.GetExporterInstance(entityIdentifierMailAttachmentInbox.Type);
				export.MarkForExport(entityIdentifierMailAttachmentInbox, context);
			}

			// The containing value stream is marked so that the ContainedInValueStream attribute
			// written later names an entity that is in the export.
			EntityIdentifier entityIdentifierContainedInValueStream = this.GetAssociatedContainedInValueStreamIdentifier(entity, context);
			if (entityIdentifierContainedInValueStream != null)
			{
				var export = context.GetExporterInstance(entityIdentifierContainedInValueStream.Type);
				export.MarkForExport(entityIdentifierContainedInValueStream, context);
			}

			// GeographicalRegion is marked last, following the same null check as the two
			// references before it.
			EntityIdentifier entityIdentifierGeographicalRegion = this.GetAssociatedGeographicalRegionIdentifier(entity, context);
			if (entityIdentifierGeographicalRegion != null)
			{
				var export = context.GetExporterInstance(entityIdentifierGeographicalRegion.Type);
				export.MarkForExport(entityIdentifierGeographicalRegion, context);
			}
		}

		/// <summary>
		/// <para>Marks the child entities of this entity for export.</para>
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="context">The export context.</param>
		public override void MarkChildren(Entities.Project entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Every role takes the same two steps: mark the child together with its own children
			// through the exporter for its runtime type, then record it under the role name on
			// this project's identifier. WriteXmiObjectElements reads only that record, so a child
			// that is marked but not recorded is never written under this project.
			context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);

			foreach (EntityIdentifier entityIdentifierInstance in this.GetChildCostCategoriesIdentifiers(entity, context))
			{
				var export = context.GetExporterInstance(entityIdentifierInstance.Type);
				export.MarkForExportWithChildren(entityIdentifierInstance, context);
				// Recording comes after the recursive mark, so the child's subtree is already
				// flagged when it is attached to the CostCategories role.
				AddMarkedChildEntity(entityIdentifier, "CostCategories", entityIdentifierInstance, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetChildCalendarsIdentifiers(entity, context))
			{
				var export = context.GetExporterInstance(entityIdentifierInstance.Type);
				export.MarkForExportWithChildren(entityIdentifierInstance, context);
				AddMarkedChildEntity(entityIdentifier, "Calendars", entityIdentifierInstance, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetChildWorkingDaysIdentifiers(entity, context))
			{
				var export = context.GetExporterInstance(entityIdentifierInstance.Type);
				export.MarkForExportWithChildren(entityIdentifierInstance, context);
				AddMarkedChildEntity(entityIdentifier, "WorkingDays", entityIdentifierInstance, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetChildSettingGroupsIdentifiers(entity, context))
			{
				var export = context.GetExporterInstance(entityIdentifierInstance.Type);
				export.MarkForExportWithChildren(entityIdentifierInstance, context);
				AddMarkedChildEntity(entityIdentifier, "SettingGroups", entityIdentifierInstance, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetChildContextStereoTypesIdentifiers(entity, context))
			{
				var export = context.GetExporterInstance(entityIdentifierInstance.Type);
				export.MarkForExportWithChildren(entityIdentifierInstance, context);
				AddMarkedChildEntity(entityIdentifier, "ContextStereoTypes", entityIdentifierInstance, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetChildUniqueIdSettingsIdentifiers(entity, context))
			{
				var export = context.GetExporterInstance(entityIdentifierInstance.Type);
				export.MarkForExportWithChildren(entityIdentifierInstance, context);
				AddMarkedChildEntity(entityIdentifier, "UniqueIdSettings", entityIdentifierInstance, context);
			}

			// In OnlyUuid exports this loop sees no items, so UniqueIds are neither marked nor
			// recorded for the project.
			foreach (EntityIdentifier entityIdentifierInstance in this.GetChildUniqueIdsIdentifiers(entity, context))
			{
				var export = context.GetExporterInstance(entityIdentifierInstance.Type);
				export.MarkForExportWithChildren(entityIdentifierInstance, context);
				AddMarkedChildEntity(entityIdentifier, "UniqueIds", entityIdentifierInstance, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetChildObjectifTaskConfigurationsIdentifiers(entity, context))
			{
				var export = context.GetExporterInstance(entityIdentifierInstance.Type);
				export.MarkForExportWithChildren(entityIdentifierInstance, context);
				AddMarkedChildEntity(entityIdentifier, "ObjectifTaskConfigurations", entityIdentifierInstance, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetChildRemoteProjectReferencesIdentifiers(entity, context))
			{
				var export = context.GetExporterInstance(entityIdentifierInstance.Type);
				export.MarkForExportWithChildren(entityIdentifierInstance, context);
				AddMarkedChildEntity(entityIdentifier, "RemoteProjectReferences", entityIdentifierInstance, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetChildRemoteServiceAuthenticationsIdentifiers(entity, context))
			{
				var export = context.GetExporterInstance(entityIdentifierInstance.Type);
				export.MarkForExportWithChildren(entityIdentifierInstance, context);
				AddMarkedChildEntity(entityIdentifier, "RemoteServiceAuthentications", entityIdentifierInstance, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetChildStereotypeSettingsIdentifiers(entity, context))
			{
				var export = context.GetExporterInstance(entityIdentifierInstance.Type);
				export.MarkForExportWithChildren(entityIdentifierInstance, context);
				AddMarkedChildEntity(entityIdentifier, "StereotypeSettings", entityIdentifierInstance, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetChildExtensionCommandsIdentifiers(entity, context))
			{
				var export = context.GetExporterInstance(entityIdentifierInstance.Type);
				export.MarkForExportWithChildren(entityIdentifierInstance, context);
				AddMarkedChildEntity(entityIdentifier, "ExtensionCommands", entityIdentifierInstance, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetChildHourlyRatesIdentifiers(entity, context))
			{
				var export = context.GetExporterInstance(entityIdentifierInstance.Type);
				export.MarkForExportWithChildren(entityIdentifierInstance, context);
				AddMarkedChildEntity(entityIdentifier, "HourlyRates", entityIdentifierInstance, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetChildBudgetsIdentifiers(entity, context))
			{
				var export = context.GetExporterInstance(entityIdentifierInstance.Type);
				export.MarkForExportWithChildren(entityIdentifierInstance, context);
				AddMarkedChildEntity(entityIdentifier, "Budgets", entityIdentifierInstance, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetChildAssignedResourcePoolsIdentifiers(entity, context))
			{
				var export = context.GetExporterInstance(entityIdentifierInstance.Type);
				export.MarkForExportWithChildren(entityIdentifierInstance, context);
				AddMarkedChildEntity(entityIdentifier, "AssignedResourcePools", entityIdentifierInstance, context);
			}

			foreach (EntityIdentifier entityIdentifierInstance in this.GetChildEntityDuplicationSettingsIdentifiers(entity, context))
			{
				var export = context.GetExporterInstance(entityIdentifierInstance.Type);
				export.MarkForExportWithChildren(entityIdentifierInstance, context);
				AddMarkedChildEntity(entityIdentifier, "EntityDuplicationSettings", entityIdentifierInstance, context);
			}

			// Single-valued child: the helper returns null when ExportChildEntity disables the
			// role or no configuration is set, and the block is skipped.
			EntityIdentifier entityIdentifierInstanceProjectConfiguration = this.GetChildProjectConfigurationIdentifier(entity, context);
			if (entityIdentifierInstanceProjectConfiguration != null)
			{
				var export = context.GetExporterInstance(entityIdentifierInstanceProjectConfiguration.Type);
				export.MarkForExportWithChildren(entityIdentifierInstanceProjectConfiguration, context);
				AddMarkedChildEntity(entityIdentifier, "ProjectConfiguration", entityIdentifierInstanceProjectConfiguration, context);
			}

			// The AI assistant commands are marked and recorded like the other collection roles,
			// under ConfigurableAiAssistantCommands.
			foreach (EntityIdentifier entityIdentifierInstance in this.GetChildConfigurableAiAssistantCommandsIdentifiers(entity, context))
			{
				var export = context.GetExporterInstance(entityIdentifierInstance.Type);
				export.MarkForExportWithChildren(entityIdentifierInstance, context);
				AddMarkedChildEntity(entityIdentifier, "ConfigurableAiAssistantCommands", entityIdentifierInstance, context);
			}
		}

		/// <summary>
		/// Gets the UUID for the specified entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The uuid for the entity.</returns>
		public override string GetUuid(Entities.Project entity, ExportContext context)
		{
			// The identity strings come entirely from the element exporter; Project adds nothing
			// to them.
			return context.IElementExportInstance.GetUuid(entity, context);
		}

		/// <summary>
		/// Gets the OUID (old version of identifier) for the specified entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The ouid for the entity.</returns>
		public override string GetOuid(Entities.Project entity, ExportContext context)
		{
			// As with GetUuid, the result is whatever the element exporter returns for this
			// entity.
			return context.IElementExportInstance.GetOuid(entity, context);
		}

		/// <summary>
		/// Gets the CUID (change identifier) for the specified entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The cuid for the entity.</returns>
		public override string GetCuid(Entities.Project entity, ExportContext context)
		{
			// The change identifier is likewise delegated unchanged to the element exporter.
			return context.IElementExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// ExportType.OnlyUuid: Gets the ID of the last revision of the project.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The revision id.</returns>
		public override long GetLastRevisionId(Entities.Project entity, ExportContext context)
		{
			// The project's last revision is looked up through entity.GetLastRevision, using the
			// context's NHibernate session.
			EntityRevisions.ProjectRevision revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
				// The value returned is the revision's ProjectRevisionPointId.
				return revision.ProjectRevisionPointId;
			}
			else
			{
				// A null revision yields -1; for example, a project for which GetLastRevision
				// finds no revision reports -1 here.
				return -1;
			}
		}

		/// <summary>
		/// Collects identifiers for the CostCategories role. When ExportChildEntities disables the
		/// role, an empty list comes back, so the calling loop simply runs zero times.
		/// </summary>
		private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildCostCategoriesIdentifiers(Entities.Project entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "CostCategories", context))
			{
				return new System.Collections.Generic.List<EntityIdentifier>();
			}

			// The filter accepts every element. GetChildUniqueIdsIdentifiers shows a filter that
			// rejects elements, and putting a condition here is how a role can be narrowed.
			System.Func<Entities.CostCategory, bool> whereClause = (Entities.CostCategory childEntityInstance) => true;

			System.Collections.ObjectModel.Collection<EntityIdentifier> entityIdentifierList = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
			foreach (Entities.CostCategory childEntityInstance in entity.CostCategories.Where(whereClause))
			{
				// The ignore list is keyed by the qualified role Project.CostCategories and the
				// child's Id, so an entry affects only this role. Example: categories with Ids 1,
				// 2 and 3, with Id 2 ignored for this role, give two identifiers.
				if (!context.IgnoreChildByExport("Project.CostCategories", childEntityInstance.Id))
				{
					// The identifier pairs the runtime type, used later to choose the child
					// exporter, with the identifier EntityManager gives the child in this context.
					EntityIdentifier entityIdentifierInstance = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
					entityIdentifierList.Add(entityIdentifierInstance);
				}
			}

			// The list is filled eagerly, so later changes to entity.CostCategories do not affect
			// the identifiers already returned.
			return entityIdentifierList;
		}

		/// <summary>
		/// Same pattern as GetChildCostCategoriesIdentifiers for the Calendars role, with ignore
		/// key Project.Calendars.
		/// </summary>
		private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildCalendarsIdentifiers(Entities.Project entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "Calendars", context))
			{
				return new System.Collections.Generic.List<EntityIdentifier>();
			}

			System.Func<Entities.Calendar, bool> whereClause = (Entities.Calendar childEntityInstance) => true;

			System.Collections.ObjectModel.Collection<EntityIdentifier> entityIdentifierList = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
			foreach (Entities.Calendar childEntityInstance in entity.Calendars.Where(whereClause))
			{
				if (!context.IgnoreChildByExport("Project.Calendars", childEntityInstance.Id))
				{
					EntityIdentifier entityIdentifierInstance = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
					entityIdentifierList.Add(entityIdentifierInstance);
				}
			}

			return entityIdentifierList;
		}

		/// <summary>
		/// Same pattern for WorkingDays; each WorkingDay not ignored under Project.WorkingDays
		/// gives one identifier.
		/// </summary>
		private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildWorkingDaysIdentifiers(Entities.Project entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "WorkingDays", context))
			{
				return new System.Collections.Generic.List<EntityIdentifier>();
			}

			System.Func<Entities.WorkingDay, bool> whereClause = (Entities.WorkingDay childEntityInstance) => true;

			System.Collections.ObjectModel.Collection<EntityIdentifier> entityIdentifierList = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
			foreach (Entities.WorkingDay childEntityInstance in entity.WorkingDays.Where(whereClause))
			{
				if (!context.IgnoreChildByExport("Project.WorkingDays", childEntityInstance.Id))
				{
					EntityIdentifier entityIdentifierInstance = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
					entityIdentifierList.Add(entityIdentifierInstance);
				}
			}

			return entityIdentifierList;
		}

		/// <summary>
		/// Returns null both when ExportReferenceEntity excludes GeographicalRegion and when the
		/// project has none; MarkDependencies skips null, so neither case marks anything.
		/// </summary>
		private EntityIdentifier GetAssociatedGeographicalRegionIdentifier(Entities.Project entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, "GeographicalRegion", context))
			{
				return null;
			}

			Entities.GeographicalRegion entityInstance = entity.GeographicalRegion;
			if (entityInstance == null)
			{
				return null;
			}

			return new EntityIdentifier(entityInstance.GetType(), EntityManager.GetIdentifier(entityInstance, context));
		}

		/// <summary>
		/// Same collection pattern for SettingGroups, keyed by Project.SettingGroups in the ignore
		/// list.
		/// </summary>
		private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildSettingGroupsIdentifiers(Entities.Project entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "SettingGroups", context))
			{
				return new System.Collections.Generic.List<EntityIdentifier>();
			}

			System.Func<Entities.SettingGroup, bool> whereClause = (Entities.SettingGroup childEntityInstance) => true;

			System.Collections.ObjectModel.Collection<EntityIdentifier> entityIdentifierList = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
			foreach (Entities.SettingGroup childEntityInstance in entity.SettingGroups.Where(whereClause))
			{
				if (!context.IgnoreChildByExport("Project.SettingGroups", childEntityInstance.Id))
				{
					EntityIdentifier entityIdentifierInstance = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
					entityIdentifierList.Add(entityIdentifierInstance);
				}
			}

			return entityIdentifierList;
		}

		private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildContextStereoTypesIdentifiers(Entities.Project entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "ContextStereoTypes", context))
			{
				return new System.Collections.Generic.List<EntityIdentifier>();
			}

			// ContextStereoTypes is typed by the IStereoType interface. GetType below records each
			// concrete implementation, so WriteXmiObjectElements can later choose a matching
			// exporter for each element.
			System.Func<Entities.IStereoType, bool> whereClause = (Entities.IStereoType childEntityInstance) => true;

			System.Collections.ObjectModel.Collection<EntityIdentifier> entityIdentifierList = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
			foreach (Entities.IStereoType childEntityInstance in entity.ContextStereoTypes.Where(whereClause))
			{
				if (!context.IgnoreChildByExport("Project.ContextStereoTypes", childEntityInstance.Id))
				{
					EntityIdentifier entityIdentifierInstance = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
					entityIdentifierList.Add(entityIdentifierInstance);
				}
			}

			return entityIdentifierList;
		}

		/// <summary>
		/// Same pattern for UniqueIdSettings; unlike UniqueIds, these settings are not filtered by
		/// export type.
		/// </summary>
		private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildUniqueIdSettingsIdentifiers(Entities.Project entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "UniqueIdSettings", context))
			{
				return new System.Collections.Generic.List<EntityIdentifier>();
			}

			System.Func<Entities.UniqueIdSettings, bool> whereClause = (Entities.UniqueIdSettings childEntityInstance) => true;

			System.Collections.ObjectModel.Collection<EntityIdentifier> entityIdentifierList = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
			foreach (Entities.UniqueIdSettings childEntityInstance in entity.UniqueIdSettings.Where(whereClause))
			{
				if (!context.IgnoreChildByExport("Project.UniqueIdSettings", childEntityInstance.Id))
				{
					EntityIdentifier entityIdentifierInstance = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
					entityIdentifierList.Add(entityIdentifierInstance);
				}
			}

			return entityIdentifierList;
		}

		private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildUniqueIdsIdentifiers(Entities.Project entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "UniqueIds", context))
			{
				return new System.Collections.Generic.List<EntityIdentifier>();
			}

			// Unlike every other role, this filter depends on the export type and ignores its
			// element. In OnlyUuid exports it rejects every UniqueId, so an empty collection is
			// returned even when the role is enabled; in all other export types it accepts every
			// element.
			System.Func<Entities.UniqueId, bool> whereClause = (Entities.UniqueId i) => context.ExportType != ExportType.OnlyUuid;

			System.Collections.ObjectModel.Collection<EntityIdentifier> entityIdentifierList = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
			foreach (Entities.UniqueId childEntityInstance in entity.UniqueIds.Where(whereClause))
			{
				// Only UniqueIds that passed the export-type filter reach the ignore check under
				// Project.UniqueIds.
				if (!context.IgnoreChildByExport("Project.UniqueIds", childEntityInstance.Id))
				{
					EntityIdentifier entityIdentifierInstance = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
					entityIdentifierList.Add(entityIdentifierInstance);
				}
			}

			return entityIdentifierList;
		}

		/// <summary>
		/// Same pattern for the ObjectifTaskConfigurations role, with ignore key
		/// Project.ObjectifTaskConfigurations.
		/// </summary>
		private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildObjectifTaskConfigurationsIdentifiers(Entities.Project entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "ObjectifTaskConfigurations", context))
			{
				return new System.Collections.Generic.List<EntityIdentifier>();
			}

			System.Func<Entities.ObjectifTaskConfiguration, bool> whereClause = (Entities.ObjectifTaskConfiguration childEntityInstance) => true;

			System.Collections.ObjectModel.Collection<EntityIdentifier> entityIdentifierList = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
			foreach (Entities.ObjectifTaskConfiguration childEntityInstance in entity.ObjectifTaskConfigurations.Where(whereClause))
			{
				if (!context.IgnoreChildByExport("Project.ObjectifTaskConfigurations", childEntityInstance.Id))
				{
					EntityIdentifier entityIdentifierInstance = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
					entityIdentifierList.Add(entityIdentifierInstance);
				}
			}

			return entityIdentifierList;
		}

		/// <summary>
		/// Returns null when the MailAttachmentInbox reference is excluded or unset; otherwise the
		/// identifier of the DirectoryProduct it points to.
		/// </summary>
		private EntityIdentifier GetAssociatedMailAttachmentInboxIdentifier(Entities.Project entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, "MailAttachmentInbox", context))
			{
				return null;
			}

			Entities.DirectoryProduct entityInstance = entity.MailAttachmentInbox;
			if (entityInstance == null)
			{
				return null;
			}

			return new EntityIdentifier(entityInstance.GetType(), EntityManager.GetIdentifier(entityInstance, context));
		}

		/// <summary>
		/// The RemoteProjectReferences role holds RemoteProject entities; the ignore key uses the
		/// role name, Project.RemoteProjectReferences, not the element type name.
		/// </summary>
		private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildRemoteProjectReferencesIdentifiers(Entities.Project entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "RemoteProjectReferences", context))
			{
				return new System.Collections.Generic.List<EntityIdentifier>();
			}

			System.Func<Entities.RemoteProject, bool> whereClause = (Entities.RemoteProject childEntityInstance) => true;

			System.Collections.ObjectModel.Collection<EntityIdentifier> entityIdentifierList = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
			foreach (Entities.RemoteProject childEntityInstance in entity.RemoteProjectReferences.Where(whereClause))
			{
				if (!context.IgnoreChildByExport("Project.RemoteProjectReferences", childEntityInstance.Id))
				{
					EntityIdentifier entityIdentifierInstance = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
					entityIdentifierList.Add(entityIdentifierInstance);
				}
			}

			return entityIdentifierList;
		}

		/// <summary>
		/// Same pattern for RemoteServiceAuthentications, keyed by
		/// Project.RemoteServiceAuthentications.
		/// </summary>
		private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildRemoteServiceAuthenticationsIdentifiers(Entities.Project entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "RemoteServiceAuthentications", context))
			{
				return new System.Collections.Generic.List<EntityIdentifier>();
			}

			System.Func<Entities.RemoteServiceAuthentication, bool> whereClause = (Entities.RemoteServiceAuthentication childEntityInstance) => true;

			System.Collections.ObjectModel.Collection<EntityIdentifier> entityIdentifierList = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
			foreach (Entities.RemoteServiceAuthentication childEntityInstance in entity.RemoteServiceAuthentications.Where(whereClause))
			{
				if (!context.IgnoreChildByExport("Project.RemoteServiceAuthentications", childEntityInstance.Id))
				{
					EntityIdentifier entityIdentifierInstance = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
					entityIdentifierList.Add(entityIdentifierInstance);
				}
			}

			return entityIdentifierList;
		}

		/// <summary>
		/// Same pattern for StereotypeSettings; each element is identified by its own runtime type.
		/// </summary>
		private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildStereotypeSettingsIdentifiers(Entities.Project entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "StereotypeSettings", context))
			{
				return new System.Collections.Generic.List<EntityIdentifier>();
			}

			System.Func<Entities.StereotypeSettings, bool> whereClause = (Entities.StereotypeSettings childEntityInstance) => true;

			System.Collections.ObjectModel.Collection<EntityIdentifier> entityIdentifierList = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
			foreach (Entities.StereotypeSettings childEntityInstance in entity.StereotypeSettings.Where(whereClause))
			{
				if (!context.IgnoreChildByExport("Project.StereotypeSettings", childEntityInstance.Id))
				{
					EntityIdentifier entityIdentifierInstance = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
					entityIdentifierList.Add(entityIdentifierInstance);
				}
			}

			return entityIdentifierList;
		}

		/// <summary>
		/// Same pattern for ExtensionCommands, keyed by Project.ExtensionCommands in the ignore
		/// list.
		/// </summary>
		private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildExtensionCommandsIdentifiers(Entities.Project entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "ExtensionCommands", context))
			{
				return new System.Collections.Generic.List<EntityIdentifier>();
			}

			System.Func<Entities.ExtensionCommand, bool> whereClause = (Entities.ExtensionCommand childEntityInstance) => true;

			System.Collections.ObjectModel.Collection<EntityIdentifier> entityIdentifierList = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
			foreach (Entities.ExtensionCommand childEntityInstance in entity.ExtensionCommands.Where(whereClause))
			{
				if (!context.IgnoreChildByExport("Project.ExtensionCommands", childEntityInstance.Id))
				{
					EntityIdentifier entityIdentifierInstance = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
					entityIdentifierList.Add(entityIdentifierInstance);
				}
			}

			return entityIdentifierList;
		}

		/// <summary>
		/// Same pattern for HourlyRates, keyed by Project.HourlyRates.
		/// </summary>
		private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildHourlyRatesIdentifiers(Entities.Project entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "HourlyRates", context))
			{
				return new System.Collections.Generic.List<EntityIdentifier>();
			}

			System.Func<Entities.HourlyRate, bool> whereClause = (Entities.HourlyRate childEntityInstance) => true;

			System.Collections.ObjectModel.Collection<EntityIdentifier> entityIdentifierList = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
			foreach (Entities.HourlyRate childEntityInstance in entity.HourlyRates.Where(whereClause))
			{
				if (!context.IgnoreChildByExport("Project.HourlyRates", childEntityInstance.Id))
				{
					EntityIdentifier entityIdentifierInstance = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
					entityIdentifierList.Add(entityIdentifierInstance);
				}
			}

			return entityIdentifierList;
		}

		/// <summary>
		/// Executes the additional export action.
		/// </summary>
		/// <param name="entity">Exported object.</param>
		/// <param name="entityIdentifier">Entity Identifier.</param>
		/// <param name="exportContext">Export context.</param>
		public override void ExecuteAdditionalExportAction(Entities.Project entity, EntityIdentifier entityIdentifier, ExportContext exportContext)
		{
			// Records each exported project once, by Id, in the context's ExportedProjects. The
			// early return keeps a second call for the same Id from reaching Add, so the entity
			// instance stored first stays in place.
			if (exportContext.ExportedProjects.ContainsKey(entity.Id))
			{
				return;
			}

			exportContext.ExportedProjects.Add(entity.Id, entity);
		}

		/// <summary>
		/// The Budgets role holds ProjectBudget entities; the ignore key is Project.Budgets.
		/// </summary>
		private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildBudgetsIdentifiers(Entities.Project entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "Budgets", context))
			{
				return new System.Collections.Generic.List<EntityIdentifier>();
			}

			System.Func<Entities.ProjectBudget, bool> whereClause = (Entities.ProjectBudget childEntityInstance) => true;

			System.Collections.ObjectModel.Collection<EntityIdentifier> entityIdentifierList = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
			foreach (Entities.ProjectBudget childEntityInstance in entity.Budgets.Where(whereClause))
			{
				if (!context.IgnoreChildByExport("Project.Budgets", childEntityInstance.Id))
				{
					EntityIdentifier entityIdentifierInstance = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
					entityIdentifierList.Add(entityIdentifierInstance);
				}
			}

			return entityIdentifierList;
		}

		/// <summary>
		/// Same pattern for AssignedResourcePools, keyed by Project.AssignedResourcePools.
		/// </summary>
		private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildAssignedResourcePoolsIdentifiers(Entities.Project entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "AssignedResourcePools", context))
			{
				return new System.Collections.Generic.List<EntityIdentifier>();
			}

			System.Func<Entities.AssignedResourcePool, bool> whereClause = (Entities.AssignedResourcePool childEntityInstance) => true;

			System.Collections.ObjectModel.Collection<EntityIdentifier> entityIdentifierList = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
			foreach (Entities.AssignedResourcePool childEntityInstance in entity.AssignedResourcePools.Where(whereClause))
			{
				if (!context.IgnoreChildByExport("Project.AssignedResourcePools", childEntityInstance.Id))
				{
					EntityIdentifier entityIdentifierInstance = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
					entityIdentifierList.Add(entityIdentifierInstance);
				}
			}

			return entityIdentifierList;
		}

		/// <summary>
		/// Returns null when the ContainedInValueStream reference is excluded or unset; otherwise
		/// the identifier of that ValueStream.
		/// </summary>
		private EntityIdentifier GetAssociatedContainedInValueStreamIdentifier(Entities.Project entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, "ContainedInValueStream", context))
			{
				return null;
			}

			Entities.ValueStream entityInstance = entity.ContainedInValueStream;
			if (entityInstance == null)
			{
				return null;
			}

			return new EntityIdentifier(entityInstance.GetType(), EntityManager.GetIdentifier(entityInstance, context));
		}

		/// <summary>
		/// Same pattern for EntityDuplicationSettings, keyed by Project.EntityDuplicationSettings.
		/// </summary>
		private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildEntityDuplicationSettingsIdentifiers(Entities.Project entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "EntityDuplicationSettings", context))
			{
				return new System.Collections.Generic.List<EntityIdentifier>();
			}

			System.Func<Entities.EntityDuplicationSettings, bool> whereClause = (Entities.EntityDuplicationSettings childEntityInstance) => true;

			System.Collections.ObjectModel.Collection<EntityIdentifier> entityIdentifierList = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
			foreach (Entities.EntityDuplicationSettings childEntityInstance in entity.EntityDuplicationSettings.Where(whereClause))
			{
				if (!context.IgnoreChildByExport("Project.EntityDuplicationSettings", childEntityInstance.Id))
				{
					EntityIdentifier entityIdentifierInstance = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
					entityIdentifierList.Add(entityIdentifierInstance);
				}
			}

			return entityIdentifierList;
		}

		private EntityIdentifier GetChildProjectConfigurationIdentifier(Entities.Project entity, ExportContext context)
		{
			// Uses ExportChildEntity, the check for a single child, while the collection helpers
			// use ExportChildEntities.
			if (!ExportChildEntity(entity, "ProjectConfiguration", context))
			{
				return null;
			}

			// ProjectConfiguration is a ContextElementConfiguration; when none is set, no
			// identifier is produced and MarkChildren records nothing under this role.
			Entities.ContextElementConfiguration entityInstance = entity.ProjectConfiguration;
			if (entityInstance == null)
			{
				return null;
			}

			return new EntityIdentifier(entityInstance.GetType(), EntityManager.GetIdentifier(entityInstance, context));
		}

		/// <summary>
		/// Last of the collection helpers, for ConfigurableAiAssistantCommands, keyed by
		/// Project.ConfigurableAiAssistantCommands in the ignore list.
		/// </summary>
		private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildConfigurableAiAssistantCommandsIdentifiers(Entities.Project entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "ConfigurableAiAssistantCommands", context))
			{
				return new System.Collections.Generic.List<EntityIdentifier>();
			}

			System.Func<Entities.ConfigurableAiAssistantCommand, bool> whereClause = (Entities.ConfigurableAiAssistantCommand childEntityInstance) => true;

			System.Collections.ObjectModel.Collection<EntityIdentifier> entityIdentifierList = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
			foreach (Entities.ConfigurableAiAssistantCommand childEntityInstance in entity.ConfigurableAiAssistantCommands.Where(whereClause))
			{
				if (!context.IgnoreChildByExport("Project.ConfigurableAiAssistantCommands", childEntityInstance.Id))
				{
					EntityIdentifier entityIdentifierInstance = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
					entityIdentifierList.Add(entityIdentifierInstance);
				}
			}

			return entityIdentifierList;
		}
	}
}
