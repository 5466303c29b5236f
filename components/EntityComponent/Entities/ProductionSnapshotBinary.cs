/*
 * Keeps four binary outputs of a production snapshot as byte arrays. Each output is exposed
 * through three methods: get-stream, exists and delete. GetFileStream picks one of the outputs by
 * column name. Every stream call passes FileStreamContent.Open the current array, an append flag,
 * the access mode and a lambda that assigns a new array to the property; that lambda is how a new
 * array gets back into the property. The exists and delete methods work on the property alone:
 * exists tests for null, and delete sets it to null.
 */
using System;
using System.IO;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ProductionSnapshotBinary
    {
        public ProductionSnapshotBinary()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual ProductionSnapshot ProductionSnapshot { get; set; }

        public virtual byte[] ProductImage { get; set; }

        /// <summary>
        /// The named getters always pass append as false, so appending to stored bytes goes through
        /// GetFileStream with append set to true.
        /// </summary>
        public virtual Stream GetProductImageFileStream(FileAccess access)
        {
            return FileStreamContent.Open(ProductImage, false, access, value => ProductImage = value);
        }

        public virtual bool ExistProductImageFileStream()
        {
            // An empty array counts as existing content; only null means there is none.
            return ProductImage != null;
        }

        public virtual void DeleteProductImageFileStream()
        {
            // Clears the content by setting it to null, so ExistProductImageFileStream returns
            // false afterwards.
            ProductImage = null;
        }

        public virtual byte[] WixClientOutput { get; set; }

        public virtual Stream GetWixClientOutputFileStream(FileAccess access)
        {
            return FileStreamContent.Open(WixClientOutput, false, access, value => WixClientOutput = value);
        }

        public virtual bool ExistWixClientOutputFileStream()
        {
            return WixClientOutput != null;
        }

        public virtual void DeleteWixClientOutputFileStream()
        {
            WixClientOutput = null;
        }

        public virtual byte[] WixServerOutput { get; set; }

        public virtual Stream GetWixServerOutputFileStream(FileAccess access)
        {
            return FileStreamContent.Open(WixServerOutput, false, access, value => WixServerOutput = value);
        }

        public virtual bool ExistWixServerOutputFileStream()
        {
            return WixServerOutput != null;
        }

        public virtual void DeleteWixServerOutputFileStream()
        {
            WixServerOutput = null;
        }

        public virtual byte[] WixWebClientOutput { get; set; }

        public virtual Stream GetWixWebClientOutputFileStream(FileAccess access)
        {
            return FileStreamContent.Open(WixWebClientOutput, false, access, value => WixWebClientOutput = value);
        }

        public virtual bool ExistWixWebClientOutputFileStream()
        {
            return WixWebClientOutput != null;
        }

        public virtual void DeleteWixWebClientOutputFileStream()
        {
            WixWebClientOutput = null;
        }

        /// <summary>
        /// Opens the content of the file stream column <paramref name="columnName"/>; with <paramref name="append"/>
        /// a write stream starts with the stored bytes.
        /// </summary>
        public virtual Stream GetFileStream(string columnName, bool append, FileAccess access)
        {
            // The string switch compares ordinally and is case-sensitive, and the case labels are
            // exactly the property names. For example, "WixClientOutput" with append true and
            // FileAccess.Write opens WixClientOutput with append true, while "wixClientOutput"
            // falls through to default.
            switch (columnName)
            {
                case "ProductImage":
                    return FileStreamContent.Open(ProductImage, append, access, value => ProductImage = value);
                case "WixClientOutput":
                    return FileStreamContent.Open(WixClientOutput, append, access, value => WixClientOutput = value);
                case "WixServerOutput":
                    return FileStreamContent.Open(WixServerOutput, append, access, value => WixServerOutput = value);
                case "WixWebClientOutput":
                    return FileStreamContent.Open(WixWebClientOutput, append, access, value => WixWebClientOutput = value);
                default:
                    // Any name other than the four, null included, throws an ArgumentException
                    // that names columnName, and no stream is opened.
                    throw new ArgumentException("Unknown file stream column: " + columnName, nameof(columnName));
            }
        }
    }
}
