/*
 * Element holding a document template's bytes with a checksum, data format, context stereotype and
 * template kind. Stream access to TemplateContent goes through FileStreamContent.Open, whose
 * callback stores new bytes back into TemplateContent, and null TemplateContent counts as no
 * stream.
 */
using System;
using System.IO;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class DocumentTemplate : IElement
    {
        public DocumentTemplate()
        {
        }

        public virtual string Checksum { get; set; } = string.Empty;

        public virtual IStereoType ContextStereoType { get; set; }

        public virtual string DataFormat { get; set; } = string.Empty;

        public virtual DocumentTemplateKind TemplateKind { get; set; }

        public virtual byte[] TemplateContent { get; set; }

        public virtual Stream GetTemplateContentFileStream(FileAccess access)
        {
            // Passes append as false, whereas GetFileStream lets the caller set it.
            return FileStreamContent.Open(TemplateContent, false, access, value => TemplateContent = value);
        }

        public virtual bool ExistTemplateContentFileStream()
        {
            // An empty array still counts as existing; only null means absent.
            return TemplateContent != null;
        }

        public virtual void DeleteTemplateContentFileStream()
        {
            // Clearing to null makes ExistTemplateContentFileStream return false.
            TemplateContent = null;
        }

        /// <summary>
        /// Opens the content of the file stream column <paramref name="columnName"/>; with <paramref name="append"/>
        /// a write stream starts with the stored bytes.
        /// </summary>
        public virtual Stream GetFileStream(string columnName, bool append, FileAccess access)
        {
            // Only the exact name "TemplateContent" matches, so "Content", which Document accepts,
            // throws here like any other name, including null.
            switch (columnName)
            {
                case "TemplateContent":
                    return FileStreamContent.Open(TemplateContent, append, access, value => TemplateContent = value);
                default:
                    throw new ArgumentException("Unknown file stream column: " + columnName, nameof(columnName));
            }
        }
    }
}
