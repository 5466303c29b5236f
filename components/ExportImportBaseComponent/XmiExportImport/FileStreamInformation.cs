using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// The file streams of an export or import: each FileStream element id with the entity and the
    /// file stream column it belongs to. Export registers them while entities are written and writes
    /// their content at the end; import registers them while entities are read and fills the
    /// columns when the FileStreams section is read.
    /// </summary>
    public class FileStreamInformation
    {
        /// <summary>
        /// Element name of one file stream's content.
        /// </summary>
        public const string ElementTagName = "FileStream";

        /// <summary>
        /// Attribute holding the file stream id, on the reference element and on the FileStream element.
        /// </summary>
        public const string IdAttribute = "Id";

        private readonly FileStreamContentCollection fileStreams = new FileStreamContentCollection();
        private readonly IDictionary<EntityIdentifier, int> nextContentIndex = new Dictionary<EntityIdentifier, int>();

        /// <summary>
        /// Registers a file stream id for the file stream column of an entity (an id registered again replaces the earlier entry).
        /// </summary>
        public void AddFileStream(string fileStreamIdentifier, EntityIdentifier entityIdentifier, string columnId)
        {
            if (fileStreams.Contains(fileStreamIdentifier))
            {
                fileStreams.Remove(fileStreamIdentifier);
            }

            fileStreams.Add(new FileStreamContent(fileStreamIdentifier, entityIdentifier, columnId));
        }

        /// <summary>
        /// The registered file streams, in order of registration (the live collection).
        /// </summary>
        public ICollection<FileStreamContent> GetFileStreams()
        {
            return fileStreams;
        }

        /// <summary>
        /// Finds the file stream registered under an id.
        /// </summary>
        public bool TryGetFileStreamContent(string fileStreamIdentifier, out FileStreamContent fileStreamContent)
        {
            if (fileStreamIdentifier != null && fileStreams.Contains(fileStreamIdentifier))
            {
                fileStreamContent = fileStreams[fileStreamIdentifier];
                return true;
            }

            fileStreamContent = null;
            return false;
        }

        /// <summary>
        /// The file stream of an entity. An entity with several file streams gets them one per call,
        /// in the order they were registered, starting again after the last one.
        /// </summary>
        public FileStreamContent GetFileStreamContent(EntityIdentifier entityIdentifier)
        {
            var contents = fileStreams.GetContentsOfEntity(entityIdentifier);
            if (contents.Count == 0)
            {
                return null;
            }

            int index;
            nextContentIndex.TryGetValue(entityIdentifier, out index);
            nextContentIndex[entityIdentifier] = (index + 1) % contents.Count;
            return contents[index % contents.Count];
        }

        /// <summary>
        /// One file stream: its id in the file, its entity and the entity's file stream column.
        /// </summary>
        public class FileStreamContent
        {
            public FileStreamContent(string fileStreamIdentifier, EntityIdentifier entityIdentifier, string columnId)
            {
                FileStreamIdentifier = fileStreamIdentifier;
                EntityIdentifier = entityIdentifier;
                ColumnId = columnId;
            }

            /// <summary>
            /// The id that links the reference element to the FileStream element.
            /// </summary>
            public string FileStreamIdentifier { get; }

            public EntityIdentifier EntityIdentifier { get; }

            /// <summary>
            /// The name of the entity's file stream column ("Content").
            /// </summary>
            public string ColumnId { get; }
        }

        /// <summary>
        /// The file streams by id, with an index by entity kept on add, remove and clear.
        /// </summary>
        private class FileStreamContentCollection : KeyedCollection<string, FileStreamContent>
        {
            private readonly IDictionary<EntityIdentifier, List<FileStreamContent>> contentsByEntity = new Dictionary<EntityIdentifier, List<FileStreamContent>>();

            public IList<FileStreamContent> GetContentsOfEntity(EntityIdentifier entityIdentifier)
            {
                List<FileStreamContent> contents;
                return contentsByEntity.TryGetValue(entityIdentifier, out contents) ? contents : new List<FileStreamContent>();
            }

            protected override string GetKeyForItem(FileStreamContent item)
            {
                return item.FileStreamIdentifier;
            }

            protected override void InsertItem(int index, FileStreamContent item)
            {
                base.InsertItem(index, item);
                List<FileStreamContent> contents;
                if (!contentsByEntity.TryGetValue(item.EntityIdentifier, out contents))
                {
                    contents = new List<FileStreamContent>();
                    contentsByEntity.Add(item.EntityIdentifier, contents);
                }

                contents.Add(item);
            }

            protected override void RemoveItem(int index)
            {
                var item = this[index];
                base.RemoveItem(index);
                contentsByEntity[item.EntityIdentifier].Remove(item);
            }

            protected override void ClearItems()
            {
                base.ClearItems();
                contentsByEntity.Clear();
            }
        }
    }
}
