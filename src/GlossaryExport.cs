using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// This class implements the export of Glossary objects.
	/// </summary>
	public class GlossaryExport : EntityExportBase<Glossary, ExportContext>
	{
		/// <summary>
		/// Writes all primitive property values for the given entity.
		/// </summary>
		/// <param name="entity">The entity for which all properties needs to be exported.</param>
		/// <param name="writer">The XmlWriter where the result is written to.</param>
		/// <param name="context">The context information that is needed during the export of the entity.</param>
		public override void WriteXmiValueAttributes(Glossary entity, XmlWriter writer, ExportContext context)
		{
			// Glossary has no attributes of its own here; everything is written by the IElement
			// exporter, so a Glossary comes out with the shared element attributes.
			context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
		}

        /// <summary>
        /// Exports references to other entities. <br/>
        /// For example for Element entities:<br/>
        ///   &lt;Office:Element xsi:type="ClassEditorElement" Id="ClassEditorElement1" Name="General Machine" Description="" CurrentStatus="1" IsTemplate="false" IsReferenceDesign="false"&gt;
        ///	    &lt;Model xlink:type="simple" xlink:href="EAModel.xml#EAModel1" /&gt;
        /// </summary>
        /// <param name="entity">The entity for which references needs to be exported.</param>
        /// <param name="writer">The XmlWriter where the result is written to.</param>
        /// <param name="context">The context information that is needed during the export of the entity.</param>
        public override void WriteXmiReferenceAttributes(Glossary entity, XmlWriter writer, ExportContext context)
		{
			// References, file streams, object elements, dependencies and children are all
			// delegated to the shared IElement exporter, keeping the Glossary output identical to
			// that of any other element.
			context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		/// <summary>
		/// Exports references to FileStreams.
		/// </summary>
		/// <param name="entity">The entity for which references needs to be exported.</param>
		/// <param name="entityIdentifier">The EntityIdentifier that contains the type information and XmiId for the current entity.</param>
		/// <param name="writer">The XmlWriter where the result is written to.</param>
		/// <param name="context">The context information that is needed during the export of the entity.</param>
		public override void WriteFileStreamReferences(Glossary entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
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
		public override void WriteFileStreams(Glossary entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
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
		public override void WriteXmiObjectElements(Glossary entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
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
		/// </summary>
        /// <param name="entity">The entity whose dependencies needs to be fetched and flagged.</param>
        /// <param name="entityIdentifier">The EntityIdentifier that contains the type information and XmiId for the current entity.</param>
        /// <param name="context">The context information that is needed during the export of the entity.</param>
        public override void MarkDependencies(Glossary entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Glossary adds no dependencies of its own; the shared element logic decides what gets
			// marked.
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
		public override void MarkChildren(Glossary entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Children are marked through the element logic; Glossary adds no collections here.
			context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		/// <summary>
		/// Returns the Uuid of a given entity.
		/// </summary>
		/// <param name="entity">The entity for which the Uuid is determined.</param>
		/// <param name="context">The context information that is needed during the export of the entity.</param>
		/// <returns>The Uuid of the given entity.</returns>
		public override string GetUuid(Glossary entity, ExportContext context)
		{
			// Identifiers come from the element exporter, so a Glossary keeps the Uuid, Ouid and
			// Cuid format shared by all elements.
			return context.IElementExportInstance.GetUuid(entity, context);
		}

		/// <summary>
		/// Returns the Ouid of a given entity.
		/// </summary>
		/// <param name="entity">The entity for which the Ouid is determined.</param>
		/// <param name="context">The context information that is needed during the export of the entity.</param>
		/// <returns>The Ouid of the given entity.</returns>
		public override string GetOuid(Glossary entity, ExportContext context)
		{
			return context.IElementExportInstance.GetOuid(entity, context);
		}

		/// <summary>
		/// Returns the Cuid of a given entity.
		/// </summary>
		/// <param name="entity">The entity for which the Cuid is determined.</param>
		/// <param name="context">The context information that is needed during the export of the entity.</param>
		/// <returns>The Cuid of the given entity.</returns>
		public override string GetCuid(Glossary entity, ExportContext context)
		{
			return context.IElementExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Returns the Revision Id given entity in the export context database's last revision point
		/// </summary>
		/// <param name="entity">The entity for which the Revision Id is determined.</param>
		/// <param name="context">The context information that is needed during the export of the entity.</param>
		/// <returns>The Revision Id of the given entity.</returns>
		public override long GetLastRevisionId(Glossary entity, ExportContext context)
		{
			// The last revision is loaded through the export context's NHibernate session, so it
			// reflects the database that session is bound to.
			Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.GlossaryRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);

			if (lastRevision != null)
			{
				return lastRevision.GlossaryRevisionPointId;
			}

			// -1 means the glossary has no revision yet; revision point ids are expected to be
			// non-negative.
			return -1;
		}
	}
}
