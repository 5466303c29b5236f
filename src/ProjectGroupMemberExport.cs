/*
 * Exports a ProjectGroupMember: a link entry in a group's ChildProjectGroupMembers that can
 * reference a member project group and a member project user. It writes three scalar attributes
 * and, when allowed, each reference as the target's XMI id. It has no nested elements or file
 * streams. In the marking pass it marks its parent group and the entities it references. It then
 * registers itself under the parent's "ChildProjectGroupMembers" relation, which is the name
 * ProjectGroupExport reads back, so the member is written nested inside its group. Its identity
 * strings come from its own Uuid, Ouid and Cuid.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
  using System;

  using System.Xml;
  using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

  /// <summary>
  /// Export handler for ProjectGroupMember entries.
  /// </summary>
  public class ProjectGroupMemberExport : EntityExportBase<ProjectGroupMember,ExportContext>
  {                
    #region Methods

    /// <summary>
    /// These three values are written every time, as culture-invariant text from XmlConvert.
    /// </summary>
    public override void WriteXmiValueAttributes( ProjectGroupMember entity, XmlWriter writer, ExportContext context )
    {

      writer.WriteAttributeString( "IsDefaultRoleMembership", XmlConvert.ToString( entity.IsDefaultRoleMembership ) );
      writer.WriteAttributeString( "RoleWeight", XmlConvert.ToString( entity.RoleWeight ) );
      writer.WriteAttributeString( "RelativeAvailability", XmlConvert.ToString( entity.RelativeAvailability ) );
    }
            
    /// <summary>
    /// A reference becomes an attribute holding the target's XMI id and is not nested as a child
    /// element. It is written only when ExportReferenceEntity allows it and the target is set.
    /// </summary>
    public override void WriteXmiReferenceAttributes( ProjectGroupMember entity, XmlWriter writer, ExportContext context )
    {
            
      if( this.ExportReferenceEntity(entity, "MemberProjectGroup", context) )
      { 
        if( null != entity.MemberProjectGroup )
        {
          // The id comes from the group exporter, so it matches the id that exporter gives the
          // referenced group's own element.
          writer.WriteAttributeString( "MemberProjectGroup", context.ProjectGroupExportInstance.GetXmiId(entity.MemberProjectGroup, context) );
        }
      }
      if( this.ExportReferenceEntity(entity, "MemberProjectUser", context) )
      { 
        if( null != entity.MemberProjectUser )
        {
          writer.WriteAttributeString( "MemberProjectUser", context.ProjectUserExportInstance.GetXmiId(entity.MemberProjectUser, context) );
        }
      }
    }

    /// <summary>
    /// Members have no file streams or child elements, so these overrides write nothing.
    /// </summary>
    public override void WriteFileStreamReferences(ProjectGroupMember entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context )
    {
    }
        
    public override void WriteFileStreams( ProjectGroupMember entity, EntityIdentifier entityIdentifier ,XmlWriter writer, ExportContext context )
    {
    }
        
    public override void WriteXmiObjectElements(ProjectGroupMember entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context )
    {
    }
        
    /// <summary>
    /// Marks the parent group and any referenced entities, and links this member to its parent for
    /// the writing pass.
    /// </summary>
    public override void MarkDependencies( ProjectGroupMember entity, EntityIdentifier entityIdentifier, ExportContext context )
    {

      var parentIdentifier = GetParentProjectGroupIdentifier(entity, context);
      // Flags this identifier as owned by a parent before it is registered under that parent.
      entityIdentifier.HasParent = true;
      // The parent is marked with MarkForExport, not the MarkForExportWithChildren call that
      // ProjectGroupExport uses for its own children.
      context.GetExporterInstance(parentIdentifier.Type).MarkForExport(parentIdentifier,context);
      // This relation name must match the one ProjectGroupExport reads in WriteXmiObjectElements,
      // or the member would never be written.
      this.AddMarkedChildEntity(parentIdentifier, "ChildProjectGroupMembers", entityIdentifier, context);
      // A null identifier means the reference is excluded or not set. In both cases nothing is
      // marked.
      var associatedMemberProjectGroupIdentifier = GetAssociatedMemberProjectGroupIdentifier(entity, context);
      if(associatedMemberProjectGroupIdentifier != null)
      {
        context.GetExporterInstance(associatedMemberProjectGroupIdentifier.Type).MarkForExport(associatedMemberProjectGroupIdentifier,context);
      }
      var associatedMemberProjectUserIdentifier = GetAssociatedMemberProjectUserIdentifier(entity, context);
      if(associatedMemberProjectUserIdentifier != null)
      {
        context.GetExporterInstance(associatedMemberProjectUserIdentifier.Type).MarkForExport(associatedMemberProjectUserIdentifier,context);
      }
    }
        
    /// <summary>
    /// A member has no children to mark.
    /// </summary>
    public override void MarkChildren( ProjectGroupMember entity, EntityIdentifier entityIdentifier, ExportContext context )
    {
                       
    }
        
    /// <summary>
    /// Unlike the group, the member's identity strings are built from its own fields through
    /// XmlConvert.
    /// </summary>
    public override string GetUuid( ProjectGroupMember entity, ExportContext context )
    {
      return XmlConvert.ToString(entity.Uuid);
    }

    public override string GetOuid(ProjectGroupMember entity, ExportContext context )
    {
      return XmlConvert.ToString(entity.Ouid);
    }
    
    public override string GetCuid(ProjectGroupMember entity, ExportContext context)
    {
      return XmlConvert.ToString(entity.Cuid);
    }

    /// <summary>
    /// Returns -1 when the member has no revision.
    /// </summary>
    public override long GetLastRevisionId( ProjectGroupMember entity, ExportContext context )
    {
      var lastRevision = entity.GetLastRevision(context.NHibernateSession);
      if (lastRevision != null)
      {
        return lastRevision.ProjectGroupMemberRevisionPointId;
      }
      return -1;
    }

    /// <summary>
    /// Returns null when the member has no ProjectGroup.
    /// </summary>
    private static EntityIdentifier GetParentProjectGroupIdentifier(ProjectGroupMember entity, ExportContext context)
    {
      var parentInstance = entity.ProjectGroup;
      return parentInstance != null 
             ? new EntityIdentifier(parentInstance.GetType(), EntityManager.GetIdentifier(parentInstance, context)) 
             : null;
    }
    /// <summary>
    /// Returns null both when the reference is excluded from export and when it is not set, so
    /// callers treat the two cases the same way.
    /// </summary>
    private EntityIdentifier GetAssociatedMemberProjectGroupIdentifier(ProjectGroupMember entity, ExportContext context)
    {
      if(!this.ExportReferenceEntity(entity, "MemberProjectGroup", context))
        return null;
      var associatedProjectGroupInstance = entity.MemberProjectGroup;
      return associatedProjectGroupInstance != null 
             ? new EntityIdentifier(associatedProjectGroupInstance.GetType(), EntityManager.GetIdentifier(associatedProjectGroupInstance, context)) 
             : null;
    }
    /// <summary>
    /// Same rule as the group lookup, applied to MemberProjectUser.
    /// </summary>
    private EntityIdentifier GetAssociatedMemberProjectUserIdentifier(ProjectGroupMember entity, ExportContext context)
    {
      if(!this.ExportReferenceEntity(entity, "MemberProjectUser", context))
        return null;
      var associatedProjectUserInstance = entity.MemberProjectUser;
      return associatedProjectUserInstance != null 
             ? new EntityIdentifier(associatedProjectUserInstance.GetType(), EntityManager.GetIdentifier(associatedProjectUserInstance, context)) 
             : null;
    }

    #endregion
  }
}
