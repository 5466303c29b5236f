/*
 * Element holding a document's bytes together with its checksum, data format, context element and
 * stereotype, and an optional template Guid. The Content methods open streams through
 * FileStreamContent.Open, passing a callback that writes new bytes back into Content, and they
 * treat null content as no stream.
 */
using System;
using System.IO;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class Document : IElement
    {
        public Document()
        {
        }

        public virtual string Checksum { get; set; } = string.Empty;

        public virtual IElement ContextElement { get; set; }

        public virtual IStereoType ContextStereoType { get; set; }

        public virtual string DataFormat { get; set; } = string.Empty;

        public virtual Guid? DocumentTemplateUid { get; set; }

        public virtual byte[] Content { get; set; }

        public virtual Stream GetContentFileStream(FileAccess access)
        {
            // Passes append as false, whereas GetFileStream lets the caller choose it.
            return FileStreamContent.Open(Content, false, access, value => Content = value);
        }

        public virtual bool ExistContentFileStream()
        {
            // An empty array still counts as existing; only null means absent.
            return Content != null;
        }

        public virtual void DeleteContentFileStream()
        {
            // After this call, ExistContentFileStream returns false until new bytes are set.
            Content = null;
        }

        /// <summary>
        /// Opens the content of the file stream column <paramref name="columnName"/>; with <paramref name="append"/>
        /// a write stream starts with the stored bytes.
        /// </summary>
        public virtual Stream GetFileStream(string columnName, bool append, FileAccess access)
        {
            // Matching is exact and case-sensitive, so "content" or a null name falls to default
            // and throws ArgumentException.
            switch (columnName)
            {
                case "Content":
                    return FileStreamContent.Open(Content, append, access, value => Content = value);
                default:
                    throw new ArgumentException("Unknown file stream column: " + columnName, nameof(columnName));
            }
        }
    }
}
