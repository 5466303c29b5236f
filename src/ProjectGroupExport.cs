/*
 * Exports a ProjectGroup entity as XMI through an XmlWriter, in a marking pass and a writing pass.
 * MarkChildren collects the group's members, hourly rates and functional scope assignments and
 * records each one under a relation name. WriteXmiObjectElements reads those records back under
 * the same names and hands each child to the exporter for its type. For this reason the marking
 * pass has to run before the writing pass, and the relation strings have to match in both. Most
 * overrides first call context.IElementExportInstance for the shared element data and then add
 * what belongs only to the group.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;

  using System.Xml;
  using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
  using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

  /// <summary>
  /// Export handler for ProjectGroup. The generic base receives these overrides and calls them for
  /// the group entity with an ExportContext.
  /// </summary>
  public class ProjectGroupExport : EntityExportBase<ProjectGroup,ExportContext>
  {
    #region Methods

    /// <summary>
    /// Writes the group's own scalar fields as XML attributes on the element that is already open.
    /// </summary>
    public override void WriteXmiValueAttributes( ProjectGroup entity, XmlWriter writer, ExportContext context )
    {
      // The shared element attributes are written first, so they come before the group-specific
      // ones on the same element.
      context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

      // These five attributes are written every time. XmlConvert gives culture-invariant text, so
      // a true IsDisabled becomes "true".
      writer.WriteAttributeString( "IsDisabled", XmlConvert.ToString( entity.IsDisabled ) );
      writer.WriteAttributeString( "IsProjectAdministrator", XmlConvert.ToString( entity.IsProjectAdministrator ) );
      writer.WriteAttributeString( "Rights", XmlConvert.ToString( entity.Rights ) );
      writer.WriteAttributeString( "GroupId", XmlConvert.ToString( entity.GroupId ) );
      writer.WriteAttributeString( "NotifyOnIncomingMails", XmlConvert.ToString( entity.NotifyOnIncomingMails ) );
      // EMail and LDAPPath need the context to allow the property and also a non-null value. If
      // the value is null, no attribute is written at all, not an empty one.
      if( this.ExportProperty( "EMail", context ) )
      {
        if( null != entity.EMail )
        {
          writer.WriteAttributeString( "EMail", entity.EMail );
        }
      }
      if( this.ExportProperty( "LDAPPath", context ) )
      {
        if( null != entity.LDAPPath )
        {
          writer.WriteAttributeString( "LDAPPath", entity.LDAPPath );
        }
      }
    }
            
    /// <summary>
    /// ProjectGroup has no references or file streams of its own, so these overrides only pass the
    /// call to the element exporter.
    /// </summary>
    public override void WriteXmiReferenceAttributes( ProjectGroup entity, XmlWriter writer, ExportContext context )
    {
      context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

    }

    public override void WriteFileStreamReferences(ProjectGroup entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context )
    {
      context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);

    }
        
    public override void WriteFileStreams( ProjectGroup entity, EntityIdentifier entityIdentifier ,XmlWriter writer, ExportContext context )
    {
      context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);

    }
        
    /// <summary>
    /// Nested child elements come after the element exporter's output and are grouped by relation
    /// in a fixed order: members, hourly rates, then functional scope assignments.
    /// </summary>
    public override void WriteXmiObjectElements(ProjectGroup entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context )
    {
      context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

      
      // Only children recorded by MarkChildren under this exact name are written. A child that was
      // never marked produces no element.
      foreach (EntityIdentifier childIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "ChildProjectGroupMembers", context))
      {
        context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "ChildProjectGroupMembers", writer, context);
      }

      foreach (EntityIdentifier childIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "HourlyRates", context))
      {
        context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "HourlyRates", writer, context);
      }

      foreach (EntityIdentifier childIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "FunctionalScopeAssignments", context))
      {
        context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "FunctionalScopeAssignments", writer, context);
      }
    }
        
    /// <summary>
    /// The group adds no dependencies beyond those the element exporter marks.
    /// </summary>
    public override void MarkDependencies( ProjectGroup entity, EntityIdentifier entityIdentifier, ExportContext context )
    {
      context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

    }
        
    /// <summary>
    /// Each child is marked together with its own children and then recorded under the relation
    /// name. Later, WriteXmiObjectElements can write it nested inside this group.
    /// </summary>
    public override void MarkChildren( ProjectGroup entity, EntityIdentifier entityIdentifier, ExportContext context )
    {
      context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
      
      foreach (EntityIdentifier childIdentifier in this.GetChildChildProjectGroupMembersIdentifiers(entity, context))
      {
        // The exporter is looked up from the child's runtime type, so each child is marked by the
        // handler for its own class.
        context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
        this.AddMarkedChildEntity(entityIdentifier, "ChildProjectGroupMembers", childIdentifier, context);
      }

      foreach (EntityIdentifier childIdentifier in this.GetChildHourlyRatesIdentifiers(entity, context))
      {
        context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
        this.AddMarkedChildEntity(entityIdentifier, "HourlyRates", childIdentifier, context);
      }

      foreach (EntityIdentifier childIdentifier in this.GetChildFunctionalScopeAssignmentsIdentifiers(entity, context))
      {
        context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
        this.AddMarkedChildEntity(entityIdentifier, "FunctionalScopeAssignments", childIdentifier, context);
      }
    }
        
    /// <summary>
    /// All three identity strings come from the element exporter and not from fields on
    /// ProjectGroup.
    /// </summary>
    public override string GetUuid( ProjectGroup entity, ExportContext context )
    {
      return context.IElementExportInstance.GetUuid(entity, context);
    }

    public override string GetOuid(ProjectGroup entity, ExportContext context )
    {
      return context.IElementExportInstance.GetOuid(entity, context);
    }
    
    public override string GetCuid(ProjectGroup entity, ExportContext context)
    {
      return context.IElementExportInstance.GetCuid(entity, context);
    }

    /// <summary>
    /// Returns -1 when the group has no revision.
    /// </summary>
    public override long GetLastRevisionId( ProjectGroup entity, ExportContext context )
    {
      var lastRevision = entity.GetLastRevision(context.NHibernateSession);
      if (lastRevision != null)
      {
        return lastRevision.ProjectGroupRevisionPointId;
      }
      return -1;
    }

    /// <summary>
    /// Returns an empty sequence when ExportChildEntities rejects the relation. Otherwise it
    /// returns an identifier for each member that IgnoreChildByExport does not exclude. For
    /// example, three members with one ignored by Id give two identifiers.
    /// </summary>
    private IEnumerable<EntityIdentifier> GetChildChildProjectGroupMembersIdentifiers(ProjectGroup entity, ExportContext context)
    {

      if(!this.ExportChildEntities(entity, "ChildProjectGroupMembers", context))
        return Enumerable.Empty<EntityIdentifier>();
      // This predicate accepts every child. The only filtering comes from IgnoreChildByExport
      // below.
      Func< ProjectGroupMember, bool > predicate = (childEntityInstance => true);
      var result = new Collection<EntityIdentifier>();
      foreach (ProjectGroupMember childInstance in entity.ChildProjectGroupMembers.Where(predicate))
      {
        // Ignore rules are keyed by "ProjectGroup.<relation>" together with the child's Id.
        if ( ! context.IgnoreChildByExport("ProjectGroup.ChildProjectGroupMembers", childInstance.Id))
        {
          // The identifier records the runtime type and the identifier that EntityManager gives
          // for the child.
          var identifier = new EntityIdentifier(childInstance.GetType(), EntityManager.GetIdentifier(childInstance, context));
          result.Add(identifier);
        }
      }
      return result;
    }

    /// <summary>
    /// Returns the identifier of the owning Project, or null when Project is not set.
    /// </summary>
    private static EntityIdentifier GetParentProjectIdentifier(ProjectGroup entity, ExportContext context)
    {
      var parentInstance = entity.Project;
      return parentInstance != null 
             ? new EntityIdentifier(parentInstance.GetType(), EntityManager.GetIdentifier(parentInstance, context)) 
             : null;
    }
    /// <summary>
    /// Same pattern as the member lookup, applied to HourlyRates with its own ignore key.
    /// </summary>
    private IEnumerable<EntityIdentifier> GetChildHourlyRatesIdentifiers(ProjectGroup entity, ExportContext context)
    {

      if(!this.ExportChildEntities(entity, "HourlyRates", context))
        return Enumerable.Empty<EntityIdentifier>();
      Func< HourlyRate, bool > predicate = (childEntityInstance => true);
      var result = new Collection<EntityIdentifier>();
      foreach (HourlyRate childInstance in entity.HourlyRates.Where(predicate))
      {
        if ( ! context.IgnoreChildByExport("ProjectGroup.HourlyRates", childInstance.Id))
        {
          var identifier = new EntityIdentifier(childInstance.GetType(), EntityManager.GetIdentifier(childInstance, context));
          result.Add(identifier);
        }
      }
      return result;
    }

    /// <summary>
    /// Same pattern again, applied to FunctionalScopeAssignments.
    /// </summary>
    private IEnumerable<EntityIdentifier> GetChildFunctionalScopeAssignmentsIdentifiers(ProjectGroup entity, ExportContext context)
    {

      if(!this.ExportChildEntities(entity, "FunctionalScopeAssignments", context))
        return Enumerable.Empty<EntityIdentifier>();
      Func< ProjectGroupFunctionalScopeAssignment, bool > predicate = (childEntityInstance => true);
      var result = new Collection<EntityIdentifier>();
      foreach (ProjectGroupFunctionalScopeAssignment childInstance in entity.FunctionalScopeAssignments.Where(predicate))
      {
        if ( ! context.IgnoreChildByExport("ProjectGroup.FunctionalScopeAssignments", childInstance.Id))
        {
          var identifier = new EntityIdentifier(childInstance.GetType(), EntityManager.GetIdentifier(childInstance, context));
          result.Add(identifier);
        }
      }
      return result;
    }

    #endregion
  }
}
