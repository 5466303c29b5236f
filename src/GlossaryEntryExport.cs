using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// This class implements the export of GlossaryEntry objects.
	/// </summary>
	public class GlossaryEntryExport : EntityExportBase<GlossaryEntry, ExportContext>
	{
		/// <summary>
		/// Writes all primitive property values for the given entity.
		/// </summary>
		/// <param name="entity">The entity for which all properties needs to be exported.</param>
		/// <param name="writer">The XmlWriter where the result is written to.</param>
		/// <param name="context">The context information that is needed during the export of the entity.</param>
		public override void WriteXmiValueAttributes(GlossaryEntry entity, XmlWriter writer, ExportContext context)
		{
			// The shared element attributes are written first, and GlossaryEntryDescription is
			// then added as the one attribute specific to GlossaryEntry.
			context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

			// A null description leaves out the attribute value for XmlWriter, so an import side
			// that supplies a default for missing attributes would not bring back null.
			writer.WriteAttributeString("GlossaryEntryDescription", entity.GlossaryEntryDescription);
		}

		/// <summary>
		/// Exports references to other entities. <br/>
		/// For example for Element entities:<br/>
		///   &lt;Office:Element xsi:type="ClassEditorElement" Id="ClassEditorElement1" Name="General Machine" Description="" CurrentStatus="1" IsTemplate="false" IsReferenceDesign="false"&gt;
		///	&#160;&#160;&lt;Model xlink:type="simple" xlink:href="EAModel.xml#EAModel1" /&gt;
		/// </summary>
		/// <param name="entity">The entity for which references needs to be exported.</param>
		/// <param name="writer">The XmlWriter where the result is written to.</param>
		/// <param name="context">The context information that is needed during the export of the entity.</param>
		public override void WriteXmiReferenceAttributes(GlossaryEntry entity, XmlWriter writer, ExportContext context)
		{
			// References, file streams and object elements go through the element exporter
			// unchanged; GlossaryEntry adds nothing of its own to them.
			context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		/// <summary>
		/// Exports references to FileStreams.
		/// </summary>
		/// <param name="entity">The entity for which references needs to be exported.</param>
		/// <param name="entityIdentifier">The EntityIdentifier that contains the type information and XmiId for the current entity.</param>
		/// <param name="writer">The XmlWriter where the result is written to.</param>
		/// <param name="context">The context information that is needed during the export of the entity.</param>
		public override void WriteFileStreamReferences(GlossaryEntry entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Exports FileStreams.
		/// </summary>
		/// <param name="entity">The entity for which references needs to be exported.</param>
		/// <param name="entityIdentifier">The EntityIdentifier that contains the type information and XmiId for the current entity.</param>
		/// <param name="writer">The XmlWriter where the result is written to.</param>
		/// <param name="context">The context information that is needed during the export of the entity.</param>
		public override void WriteFileStreams(GlossaryEntry entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Exports XmiObjectElements.
		/// </summary>
		/// <param name="entity">The entity for which references needs to be exported.</param>
		/// <param name="entityIdentifier">The EntityIdentifier that contains the type information and XmiId for the current entity.</param>
		/// <param name="writer">The XmlWriter where the result is written to.</param>
		/// <param name="context">The context information that is needed during the export of the entity.</param>
		public override void WriteXmiObjectElements(GlossaryEntry entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Marks entity references to other entities for export. <br/>
        /// This method has to be implemented for each frequently referenced class.<br/>
        /// If your entity should be frequently referenced you might need to add the following construct to ExportContext:<br/><br/>
        ///
        ///    public GlossaryEntryExport GlossaryEntryExportInstance<br/>
        ///	    {<br/>
		/// &#160;&#160;&#160;    get<br/>
		///	&#160;&#160;&#160;    {<br/>
		///	&#160;&#160;&#160;&#160;&#160;        if (glossaryEntryExport == null)<br/>
		///	&#160;&#160;&#160;&#160;&#160;        {<br/>
		///	&#160;&#160;&#160;&#160;&#160;&#160;&#160;            this.glossaryEntryExport = (GlossaryEntryExport)exporters[typeof(GlossaryEntry).Name];<br/>
		///	&#160;&#160;&#160;&#160;&#160;        }<br/>
		///	&#160;&#160;&#160;&#160;&#160;        return glossaryEntryExport;<br/>
		///	&#160;&#160;&#160;    }<br/>
		///    }<br/>
		///
		/// e.g. in ExportContextMember.OwningElementExport:
		/// <code>
		///	if (entity.OwningElement != null)
		///	{
		///		context.OwningElementExportInstance.MarkForExport(entity.OwningElement, context);
		///		AddMarkedChildEntity(entity.OwningElement, "ExportContextMembers", context);
		///	}
		/// </code>
			/// </summary>
		/// <param name="entity">The entity whose dependencies needs to be fetched and flagged.</param>
		/// <param name="entityIdentifier">The EntityIdentifier that contains the type information and XmiId for the current entity.</param>
        /// <param name="context">The context information that is needed during the export of the entity.</param>
        public override void MarkDependencies(GlossaryEntry entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
			// GlossaryEntry marks no dependencies of its own, so any link to a Glossary has to
			// come from the element-level marking.
			context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

        /// <summary>
		/// Marks children for export.<br/>
		/// For example for Element entities if Status derivations are to be exported as Element children:<br/>
		/// ...<br/>
		/// foreach (StatusDerivation statusDerivation in entity.StatusDerivations)<br/>
		/// {<br/>
		/// &#160;&#160;&#160;    StatusDerivationExportInstance.MarkForExport(statusDerivation, context);<br/>
		///  &#160;&#160;&#160;   AddMarkedChildEntity(statusDerivation, "StatusDerivations", context);<br/>
		/// }<br/>
		/// </summary>
		/// <param name="entity">The entity whose children are to be flagged.</param>
		/// <param name="entityIdentifier">The EntityIdentifier that contains the type information and XmiId for the current entity.</param>
		/// <param name="context">The context information that is needed during the export of the entity.</param>
		public override void MarkChildren(GlossaryEntry entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Children are marked only through the shared element logic.
			context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		/// <summary>
		/// Returns the Uuid of a given entity.
		/// </summary>
		/// <param name="entity">The entity for which the Uuid is determined.</param>
		/// <param name="context">The context information that is needed during the export of the entity.</param>
		/// <returns>The Uuid of the given entity.</returns>
		public override string GetUuid(GlossaryEntry entity, ExportContext context)
		{
			// The Uuid, Ouid and Cuid are the element identifiers, so an entry is matched on
			// import by the same keys as other elements.
			return context.IElementExportInstance.GetUuid(entity, context);
		}

		/// <summary>
		/// Returns the Ouid of a given entity.
		/// </summary>
		/// <param name="entity">The entity for which the Ouid is determined.</param>
		/// <param name="context">The context information that is needed during the export of the entity.</param>
		/// <returns>The Ouid of the given entity.</returns>
		public override string GetOuid(GlossaryEntry entity, ExportContext context)
		{
			return context.IElementExportInstance.GetOuid(entity, context);
		}

		/// <summary>
		/// Returns the Cuid of a given entity.
		/// </summary>
		/// <param name="entity">The entity for which the Cuid is determined.</param>
		/// <param name="context">The context information that is needed during the export of the entity.</param>
		/// <returns>The Cuid of the given entity.</returns>
		public override string GetCuid(GlossaryEntry entity, ExportContext context)
		{
			return context.IElementExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Returns the Revision Id given entity in the export context database's last revision point
		/// </summary>
		/// <param name="entity">The entity for which the Revision Id is determined.</param>
		/// <param name="context">The context information that is needed during the export of the entity.</param>
		/// <returns>The Revision Id of the given entity.</returns>
		public override long GetLastRevisionId(GlossaryEntry entity, ExportContext context)
		{
			// The last revision is looked up through the export context's NHibernate session.
			Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.GlossaryEntryRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);

			if (lastRevision != null)
			{
				return lastRevision.GlossaryEntryRevisionPointId;
			}

			// -1 signals that the entry has no revision, the same sentinel GlossaryExport uses.
			return -1;
		}
	}
}
