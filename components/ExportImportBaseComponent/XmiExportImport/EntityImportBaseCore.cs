using System.Xml;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// The out forms of MergeChildCollection and MergeSingleChild. The importers call them with ref
    /// and with out; C# allows the two forms only in different classes, so EntityImportBase (ref)
    /// derives from this class (out). Both find the target with the same code.
    /// </summary>
    public abstract class EntityImportBaseCore<TEntity, TContext>
        where TEntity : class
        where TContext : ImportContextBase
    {
        protected void MergeChildCollection(XmlReader xmlReader, EntityIdentifier entityIdentifier, string collectionName, string entityTypeName, string xmiId, string uuid, string ouid, string cuid,
            TContext context, ElementImportMode parentImportMode, out EntityImportIdentifier targetEntityIdentifier)
        {
            targetEntityIdentifier = FindChildInCollection(xmlReader, entityIdentifier, collectionName, entityTypeName, uuid, context);
        }

        protected void MergeSingleChild(XmlReader xmlReader, EntityIdentifier entityIdentifier, string propertyName, string entityTypeName, string xmiId, string uuid, string ouid, string cuid,
            TContext context, ElementImportMode parentImportMode, out EntityImportIdentifier targetEntityIdentifier)
        {
            targetEntityIdentifier = FindSingleChildOfProperty(xmlReader, entityIdentifier, propertyName, entityTypeName, uuid, context);
        }

        private protected abstract EntityImportIdentifier FindChildInCollection(XmlReader xmlReader, EntityIdentifier entityIdentifier, string collectionName, string entityTypeName, string uuid, TContext context);

        private protected abstract EntityImportIdentifier FindSingleChildOfProperty(XmlReader xmlReader, EntityIdentifier entityIdentifier, string propertyName, string entityTypeName, string uuid, TContext context);
    }
}
