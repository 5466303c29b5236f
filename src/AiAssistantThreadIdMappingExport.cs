using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// This class offers a method to export a object
    /// <see cref="AiAssistantThreadIdMapping"/> to a XMI file.
    /// </summary>
    public class AiAssistantThreadIdMappingExport : EntityExportBase<AiAssistantThreadIdMapping, ExportContext>

    {

        #region Overriden Methods from EntityExportBase

        /// <summary>
        /// Writes the XMI value attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteXmiValueAttributes(AiAssistantThreadIdMapping entity, XmlWriter writer, ExportContext context)
        {
            // The Guid is always written, even when it is empty, so every exported mapping carries
            // the element it belongs to.
            writer.WriteAttributeString("ContextElementUuid", XmlConvert.ToString(entity.ContextElementUuid));
            // Optional attribute: it is left out when the context excludes it or the thread id is
            // null, so an importer has to accept its absence.
            if (ExportProperty("ApiAssistantThreadId", context) && entity.ApiAssistantThreadId != null)
            {
                writer.WriteAttributeString("ApiAssistantThreadId", entity.ApiAssistantThreadId);
            }
            // Utc mode converts the time to UTC and writes a trailing Z, so local and unspecified
            // kinds end up in one form and the value reads back unambiguously.
            writer.WriteAttributeString("LastThreadAccessDateTime", XmlConvert.ToString(entity.LastThreadAccessDateTime, XmlDateTimeSerializationMode.Utc));
            // The assistant and user are written as plain id values here rather than as XMI
            // references, so WriteXmiReferenceAttributes has nothing to write for this type.
            writer.WriteAttributeString("AiAssistantId", XmlConvert.ToString(entity.AiAssistantId));
            writer.WriteAttributeString("DatabaseUserId", XmlConvert.ToString(entity.DatabaseUserId));
            // Same rule as the thread id: null or excluded means the attribute is omitted, not
            // written empty.
            if (ExportProperty("LastResponseId", context) && entity.LastResponseId != null)
            {
                writer.WriteAttributeString("LastResponseId", entity.LastResponseId);
            }
        }


        /// <summary>
        /// Writes the XMI reference attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteXmiReferenceAttributes(AiAssistantThreadIdMapping entity, XmlWriter writer, ExportContext context)
        {
        }


        /// <summary>
        /// This method is called after all xmi attributes intended to be written have already been written.
        /// It can be used to write additional attributes but it is not specified, whether they will be
        /// imported at any point or at all. If attributes need to be imported, the Export and Import Classes
        /// have to be manipulated accordingly by overriding more methods. Keep in mind, that all attributes
        /// must be in the correct namespace prefix, which references the Entities.xsd. Add the attribute names
        /// to the corresponding getter in the corresponding Import class. Currently this method is used
        /// to add an "array" type attribute for collections.
        /// </summary>
        /// <param name="entity">Entity that has already been processed.</param>
        /// <param name="writer">Writer currently in use.</param>
        /// <param name="context">Context currently used.</param>
        public override void WriteFileStreamReferences(AiAssistantThreadIdMapping entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }


        /// <summary>
        /// Writes the filestreams of a <see cref="AiAssistantThreadIdMapping"/> object to the XMI file. If the property is set to a null value,
        /// no filestreams are written.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteFileStreams(AiAssistantThreadIdMapping entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }


        /// <summary>
        /// Writes those child elements of a entity that contain XmiValueAttributes, XmiReferenceAttributes or FileStreamReferences
        /// that need to be exported as well, but need the root entity to already exist.
        /// The writing of the Xmi attributes has to be added to the connected import class.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The XML writer.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiObjectElements(AiAssistantThreadIdMapping entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {

        }


        /// <summary>
        /// Set all entity dependencies that need to be exported.
        /// Also mark children that depend on the entity being available.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override void MarkDependencies(AiAssistantThreadIdMapping entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }


        /// <summary>
        /// Marks the children.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override void MarkChildren(AiAssistantThreadIdMapping entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        /// <summary>
        /// Returns the identifier of the AiAssistantThreadIdMapping entity's Uuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        /// <returns>AiAssistantThreadIdMapping' Uuid.</returns>
        public override string GetUuid(AiAssistantThreadIdMapping entity, ExportContext context)
        {
            // XmlConvert gives the culture-independent Guid form that XmlConvert.ToGuid reads back
            // on import.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Returns the identifier of the AiAssistantThreadIdMapping entity's Ouid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        /// <returns>AiAssistantThreadIdMapping' Ouid.</returns>
        public override string GetOuid(AiAssistantThreadIdMapping entity, ExportContext context)
        {
            // Written in the same XmlConvert form as the Uuid so that both are read back by the
            // same parser.
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Returns the identifier of the AiAssistantThreadIdMapping entity's Cuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        /// <returns>AiAssistantThreadIdMapping' Cuid.</returns>
        public override string GetCuid(AiAssistantThreadIdMapping entity, ExportContext context)
        {
            // The Cuid is written in the same form as the Uuid and Ouid.
            return XmlConvert.ToString(entity.Cuid);
        }

        #endregion


    }
}
