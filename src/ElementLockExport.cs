/*
 * Writes an element lock into the XMI export as three value attributes: the locked element's ID,
 * the user ID and the user name. It also supplies the lock's identifiers and last revision point
 * ID. It writes no references, file streams or child elements, and marks no dependencies or
 * children, so nothing else is pulled into the export because of a lock.
 */
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
/// <summary>
/// Provides export functionality for ElementLock entities.
/// </summary>
public class ElementLockExport : EntityExportBase<ElementLock, ExportContext>
{
#region Implementation of abstract methods

public override void WriteXmiValueAttributes(ElementLock entity, System.Xml.XmlWriter writer, ExportContext context)
{
// XmlConvert.ToString produces culture-invariant XML text, so the exported IDs read the same
// whatever the exporting machine's locale.
writer.WriteAttributeString("ElementId", XmlConvert.ToString(entity.ElementId));
writer.WriteAttributeString("UserId", XmlConvert.ToString(entity.UserId));
// The user name is written as is; WriteAttributeString escapes XML special characters in it.
writer.WriteAttributeString("UserName", entity.UserName);
}

public override void WriteXmiReferenceAttributes(ElementLock entity, System.Xml.XmlWriter writer, ExportContext context)
{
}

public override void WriteFileStreamReferences(ElementLock entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
{
}

public override void WriteFileStreams(ElementLock entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
{
}

public override void WriteXmiObjectElements(ElementLock entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
{
}

public override void MarkDependencies(ElementLock entity, EntityIdentifier entityIdentifier, ExportContext context)
{
}

public override void MarkChildren(ElementLock entity, EntityIdentifier entityIdentifier, ExportContext context)
{
}

#endregion

#region Helper methods

/// <summary>
/// Uuid, Ouid and Cuid are each rendered through XmlConvert rather than ToString, keeping the
/// output independent of the current culture.
/// </summary>
public override string GetUuid(ElementLock entity, ExportContext context)
{
return XmlConvert.ToString(entity.Uuid);
}

public override string GetOuid(ElementLock entity, ExportContext context)
{
return XmlConvert.ToString(entity.Ouid);
}

public override string GetCuid(ElementLock entity, ExportContext context)
{
return XmlConvert.ToString(entity.Cuid);
}

/// <summary>
/// Looks up the lock's latest revision in the context's NHibernate session; a lock with no revision
/// yields -1 instead of a revision point ID.
/// </summary>
public override long GetLastRevisionId(ElementLock entity, ExportContext context)
{
var revision = entity.GetLastRevision(context.NHibernateSession);
if (revision != null)
return revision.ElementLockRevisionPointId;
return -1;
}

#endregion

}//End of class
}
