/*
 * Exports a profile view attribute nested under its owning profile component. The attribute's UUID
 * is the only value attribute written. While dependencies are being marked, the entity sets
 * HasParent, has the parent's exporter mark that parent for export, and registers itself in the
 * parent's "ProfileViewAttributes" child collection. The other members provide identifiers and the
 * last revision point ID for the export framework.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
/// <summary>
/// Provides export functionality for ProfileViewAttribute entities.
/// </summary>
public class ProfileViewAttributeExport : EntityExportBase<ProfileViewAttribute, ExportContext>
{
#region Implementation of abstract methods

public override void WriteXmiValueAttributes(ProfileViewAttribute entity, System.Xml.XmlWriter writer, ExportContext context)
{
// XmlConvert keeps the UUID's text form culture-invariant.
writer.WriteAttributeString("AttributeUuid", XmlConvert.ToString(entity.AttributeUuid));
}

public override void WriteXmiReferenceAttributes(ProfileViewAttribute entity, System.Xml.XmlWriter writer, ExportContext context)
{
}

public override void WriteFileStreamReferences(ProfileViewAttribute entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
{
}

public override void WriteFileStreams(ProfileViewAttribute entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
{
}

public override void WriteXmiObjectElements(ProfileViewAttribute entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
{
}

/// <summary>
/// The parent identifier comes from the private helper below, which returns null when the view
/// attribute has no profile component.
/// </summary>
public override void MarkDependencies(ProfileViewAttribute entity, EntityIdentifier entityIdentifier, ExportContext context)
{
EntityIdentifier parentEntityIdentifier = GetParentProfileComponentIdentifier(entity, context);
entityIdentifier.HasParent = true;
// The exporter instance is resolved from the parent's runtime type, not from ProfileComponent
// itself.
context.GetExporterInstance(parentEntityIdentifier.Type).MarkForExport(parentEntityIdentifier, context);
// The name "ProfileViewAttributes" selects the parent child collection this entity is recorded
// under.
AddMarkedChildEntity(parentEntityIdentifier, "ProfileViewAttributes", entityIdentifier, context);
}

public override void MarkChildren(ProfileViewAttribute entity, EntityIdentifier entityIdentifier, ExportContext context)
{
}

#endregion

#region Helper methods

public override string GetUuid(ProfileViewAttribute entity, ExportContext context)
{
return XmlConvert.ToString(entity.Uuid);
}

public override string GetOuid(ProfileViewAttribute entity, ExportContext context)
{
return XmlConvert.ToString(entity.Ouid);
}
/// <summary>
/// Combines the runtime type of the ProfileComponent with the identifier EntityManager gives it in
/// this export context.
/// </summary>
private static EntityIdentifier GetParentProfileComponentIdentifier(ProfileViewAttribute entity, ExportContext context)
{
ProfileComponent parentEntity = entity.ProfileComponent;
if (parentEntity != null)
return new EntityIdentifier(parentEntity.GetType(), EntityManager.GetIdentifier(parentEntity, context));
return null;
}

public override string GetCuid(ProfileViewAttribute entity, ExportContext context)
{
return XmlConvert.ToString(entity.Cuid);
}

/// <summary>
/// Returns the latest revision's point ID from the context's NHibernate session, or -1 when the
/// attribute has no revision.
/// </summary>
public override long GetLastRevisionId(ProfileViewAttribute entity, ExportContext context)
{
var revision = entity.GetLastRevision(context.NHibernateSession);
if (revision != null)
return revision.ProfileViewAttributeRevisionPointId;
return -1;
}

#endregion

}//End of class
}
