using System;
using System.IO;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// Opens the streams over file stream content that an entity keeps as a byte array property
    /// (one property per file stream column, named like the column).
    /// </summary>
    public static class FileStreamContent
    {
        /// <summary>
        /// For reading, returns a read-only stream over the stored bytes, or null when nothing is
        /// stored. For writing, returns a stream that hands its bytes to <paramref name="store"/>
        /// when it is disposed; with <paramref name="append"/> it starts with the stored bytes.
        /// </summary>
        public static Stream Open(byte[] content, bool append, FileAccess access, Action<byte[]> store)
        {
            if (access == FileAccess.Read)
            {
                return content == null ? null : new MemoryStream(content, false);
            }
            var stream = new StoringStream(store);
            if (append && content != null)
            {
                stream.Write(content, 0, content.Length);
            }
            return stream;
        }

        /// <summary>
        /// Memory stream that stores its bytes once, when it is disposed.
        /// </summary>
        private sealed class StoringStream : MemoryStream
        {
            private Action<byte[]> store;

            public StoringStream(Action<byte[]> store)
            {
                this.store = store;
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing && store != null)
                {
                    Action<byte[]> storeOnce = store;
                    store = null;
                    storeOnce(ToArray());
                }
                base.Dispose(disposing);
            }
        }
    }
}
