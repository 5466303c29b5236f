/*
 * One named value of a domain element, with typed slots plus a byte array that can be read and
 * written as a stream. GetValueAsFileStreamFileStream and GetFileStream both pass the stored bytes
 * to FileStreamContent.Open together with a callback that assigns new bytes back to
 * ValueAsFileStream, so writes made through the stream are meant to land in that property.
 * ExistValueAsFileStreamFileStream and DeleteValueAsFileStreamFileStream check and clear the same
 * property.
 */
using System;
using System.IO;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IDomainElementProperty
    {
        public IDomainElementProperty()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual IDomainElement DomainElement { get; set; }

        public virtual string PropertyName { get; set; } = string.Empty;

        public virtual bool? ValueAsBool { get; set; }

        public virtual byte[] ValueAsByteArray { get; set; }

        public virtual DateTime? ValueAsDateTime { get; set; }

        public virtual double? ValueAsDouble { get; set; }

        public virtual long? ValueAsLong { get; set; }

        public virtual IElement ValueAsReference { get; set; }

        public virtual string ValueAsRtf { get; set; }

        public virtual string ValueAsString { get; set; }

        public virtual byte[] ValueAsFileStream { get; set; }

        public virtual Stream GetValueAsFileStreamFileStream(FileAccess access)
        {
            // Equivalent to GetFileStream with the column "ValueAsFileStream" and append set to
            // false.
            return FileStreamContent.Open(ValueAsFileStream, false, access, value => ValueAsFileStream = value);
        }

        public virtual bool ExistValueAsFileStreamFileStream()
        {
            // A zero-length array still counts as present; only null reports false.
            return ValueAsFileStream != null;
        }

        public virtual void DeleteValueAsFileStreamFileStream()
        {
            // After this, ExistValueAsFileStreamFileStream returns false until new bytes are
            // assigned.
            ValueAsFileStream = null;
        }

        /// <summary>
        /// Opens the content of the file stream column <paramref name="columnName"/>; with <paramref name="append"/>
        /// a write stream starts with the stored bytes.
        /// </summary>
        public virtual Stream GetFileStream(string columnName, bool append, FileAccess access)
        {
            // The string switch compares exactly and case-sensitively, so "valueAsFileStream" or a
            // null name falls to the default branch and throws ArgumentException.
            switch (columnName)
            {
                case "ValueAsFileStream":
                    return FileStreamContent.Open(ValueAsFileStream, append, access, value => ValueAsFileStream = value);
                default:
                    throw new ArgumentException("Unknown file stream column: " + columnName, nameof(columnName));
            }
        }
    }
}
