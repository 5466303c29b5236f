/*
 * Exports a profile command type as a child of its owning profile component. Only the command's
 * UUID is written as a value attribute. During dependency marking the entity flags itself as
 * having a parent, asks the parent's own exporter to mark the parent for export, and records
 * itself under the parent's "ProfileCommandTypes" child collection. The remaining members supply
 * identifiers and the last revision point ID to the export framework.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
/// <summary>
/// Provides export functionality for ProfileCommandType entities.
/// </summary>
public class ProfileCommandTypeExport : EntityExportBase<ProfileCommandType, ExportContext>
{
#region Implementation of abstract methods

public override void WriteXmiValueAttributes(ProfileCommandType entity, System.Xml.XmlWriter writer, ExportContext context)
{
// The command UUID is converted with XmlConvert so its text form does not depend on culture.
writer.WriteAttributeString("CommandUuid", XmlConvert.ToString(entity.CommandUuid));
}

public override void WriteXmiReferenceAttributes(ProfileCommandType entity, System.Xml.XmlWriter writer, ExportContext context)
{
}

public override void WriteFileStreamReferences(ProfileCommandType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
{
}

public override void WriteFileStreams(ProfileCommandType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
{
}

public override void WriteXmiObjectElements(ProfileCommandType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
{
}

/// <summary>
/// The parent identifier comes from the private helper below, which yields null when the command
/// type has no profile component.
/// </summary>
public override void MarkDependencies(ProfileCommandType entity, EntityIdentifier entityIdentifier, ExportContext context)
{
EntityIdentifier parentEntityIdentifier = GetParentProfileComponentIdentifier(entity, context);
entityIdentifier.HasParent = true;
// The exporter is chosen by the parent's runtime type, so each concrete ProfileComponent subtype
// is marked by its own exporter.
context.GetExporterInstance(parentEntityIdentifier.Type).MarkForExport(parentEntityIdentifier, context);
// The collection name "ProfileCommandTypes" ties this entity to that specific child collection of
// the parent.
AddMarkedChildEntity(parentEntityIdentifier, "ProfileCommandTypes", entityIdentifier, context);
}

public override void MarkChildren(ProfileCommandType entity, EntityIdentifier entityIdentifier, ExportContext context)
{
}

#endregion

#region Helper methods

public override string GetUuid(ProfileCommandType entity, ExportContext context)
{
return XmlConvert.ToString(entity.Uuid);
}

public override string GetOuid(ProfileCommandType entity, ExportContext context)
{
return XmlConvert.ToString(entity.Ouid);
}
/// <summary>
/// Builds the parent identifier from the ProfileComponent's runtime type and the identifier
/// EntityManager assigns to it in this export context.
/// </summary>
private static EntityIdentifier GetParentProfileComponentIdentifier(ProfileCommandType entity, ExportContext context)
{
ProfileComponent parentEntity = entity.ProfileComponent;
if (parentEntity != null)
return new EntityIdentifier(parentEntity.GetType(), EntityManager.GetIdentifier(parentEntity, context));
return null;
}

public override string GetCuid(ProfileCommandType entity, ExportContext context)
{
return XmlConvert.ToString(entity.Cuid);
}

/// <summary>
/// Reads the newest revision through the context's NHibernate session and returns its revision
/// point ID, or -1 when none exists.
/// </summary>
public override long GetLastRevisionId(ProfileCommandType entity, ExportContext context)
{
var revision = entity.GetLastRevision(context.NHibernateSession);
if (revision != null)
return revision.ProfileCommandTypeRevisionPointId;
return -1;
}

#endregion

}//End of class
}
