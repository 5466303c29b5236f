#pragma warning disable15003
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using NHibernate.Linq;
using NHibernate.Criterion;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Class that imports instances of the class <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.UserAccessRights"/>.
    /// </summary>
    public class UserAccessRightsImport: Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityImportBase<Ixtevo.Objectif.Components.EntityComponent.Entities.UserAccessRights, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext>
    {
        /// <summary>
        /// This method updates RequiredReference on the given entity and returns a valid <see cref="RequiredReferencesState"/>
        /// </summary>
        /// <param name="entity">The Entity being imported.</param>
        /// <param name="entityId">The entity identifier</param>
        /// <param name="oldId">The id of the original entity being overwritten. This may be <code>null</code>.</param>
        /// <param name="parentEntity">The parent entity identifier, if any; otherwise <code>null</code>.</param>
        /// <param name="parentChildPropertyName"></param>
        /// <param name="references">The dictionary containing referenced identifiers</param>    
        /// <param name="xmlReader">The XmlReader.</param>
        /// <param name="elementImportMode">The import mode for the element.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The <see cref="RequiredReferencesState"/>.</returns>
        public override Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState UpdateRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.UserAccessRights entity, object entityId, string oldId, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ElementImportMode elementImportMode, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            // No reference of this entity is required at import time, so every instance counts as
            // resolved at once and is never held back waiting for other elements.
            return Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState.Resolved;
        }

        /// <summary>
        /// This method updates the value attributes of a <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.UserAccessRights"/>.
        /// </summary>
        /// <param name="entity">The instance to update.</param>
        /// <param name="attributes">The dictionary containing attributes.</param>
        /// <param name="context">The import context.</param>
        public override void UpdateAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.UserAccessRights entity, Dictionary<string, string> attributes, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            // The ignore list is fetched once and shared by both attributes below, so an attribute
            // on that list keeps its stored value whatever the xmi holds.
            IList<string> attributesToIgnoreUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            // An absent attribute is not left unchanged here; it resets the property to Person, so
            // an element that omits the attribute overwrites a stored non-default value.
            if (ExecuteAttributeMerge("TimeRecordingReportingAccessKind", attributesToIgnoreUpdate))
            {
                if (attributes.ContainsKey("TimeRecordingReportingAccessKind"))
                {
                    entity.TimeRecordingReportingAccessKind = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeRecordingReportingAccessKind>(attributes["TimeRecordingReportingAccessKind"]);
                }
                else
                {
                    // Person is the default for a missing attribute, and GetAttributes,
                    // CheckEqualityOnAttributes and this method must all agree on it or records
                    // would compare as different after import.
                    entity.TimeRecordingReportingAccessKind = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeRecordingReportingAccessKind.Person;
                }
            }
            // The attribute name keeps the spelling "Activitiy"; it must match the xmi attribute,
            // the enum type and the entity property exactly, so correcting it in one place alone
            // would silently drop the value.
            if (ExecuteAttributeMerge("TimeRecordingReportingActivitiyAccessKind", attributesToIgnoreUpdate))
            {
                if (attributes.ContainsKey("TimeRecordingReportingActivitiyAccessKind"))
                {
                    entity.TimeRecordingReportingActivitiyAccessKind = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeRecordingReportingActivitiyAccessKind>(attributes["TimeRecordingReportingActivitiyAccessKind"]);
                }
                else
                {
                    // Same Person default as the first attribute, and it must stay in step with
                    // the other three places that use it.
                    entity.TimeRecordingReportingActivitiyAccessKind = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeRecordingReportingActivitiyAccessKind.Person;
                }
            }
        }

        /// <summary>
        /// This method will be called when the file stream references are encountered in the xml stream and can be
        /// used to reset some entity state to prepare it for updates.
        /// </summary>
        /// <param name="entity">the entity instance</param>
        /// <param name="reader">the xml stream reader</param>
        /// <param name="context">the import context</param>
        public override void ReadFileStreamReference(Ixtevo.Objectif.Components.EntityComponent.Entities.UserAccessRights entity, System.Xml.XmlReader reader, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
        }

        /// <summary>
        /// This method will be called when file streams are encountered in the xml stream.
        /// </summary>
        /// <param name="entity">the entity instance</param>
        /// <param name="fileStreamColumnName">the entity property that is represented by the file stream</param>
        /// <param name="reader">the xml stream reader</param>
        /// <param name="context">the import context</param>
        public override void UpdateFileStream(Ixtevo.Objectif.Components.EntityComponent.Entities.UserAccessRights entity, string fileStreamColumnName, System.Xml.XmlReader reader, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
        }
        /// <summary>
        /// This method forms an instance reference and sets the corresponding property according to type of update.
        /// </summary>
        /// <param name="entity">The entity instance.</param>
        /// <param name="oldId">The id of the original entity being overwritten. This may be <code>null</code>.</param>
        /// <param name="references">The dictionary of references.</param>
        /// <param name="removeReferences">Whether to remove not specified references or not.</param>
        /// <param name="context">The import context.</param>
        public override void UpdateReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.UserAccessRights entity, string oldId, System.Collections.Generic.Dictionary<string, string> references, bool removeReferences, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
        }

        /// <summary>
        /// This method performs a merge of the given child element into the values of a <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.UserAccessRights"/> instance.
        /// </summary>
        /// <param name="xmlReader">The XmlReader.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="xmiId">The xmiId of the childelement.</param>    
        /// <param name="uuid">The UUID of the childelement instance.</param>    
        /// <param name="ouid">The OUID of the childelement instance.</param>    
        /// <param name="cuid">The CUID of the childelement instance.</param>    
        /// <param name="context">The context.</param>
        /// <param name="parentImportMode">The parent import mode.</param>
        /// <return><see cref="ChildMergeState"/></return>
        public override Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ChildMergeState MergeChildElement(System.Xml.XmlReader xmlReader, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ElementImportMode parentImportMode)
        {
            // Elements from any other namespace are skipped rather than rejected, so foreign
            // extensions inside the element do not stop the import.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ChildMergeState.SkipElement;
            }
            string entityTypeNameFromXmi = GetEntityTypeName(xmlReader);
            // A child in the entities namespace without a type name is treated as malformed input
            // and aborts the import, unlike a foreign element, which is only skipped.
            if (entityTypeNameFromXmi == null)
            {
                throw new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportException("Child entity must provide a type name.");
            }
            // This type declares no child collections, so every child in the entities namespace is
            // skipped once its type name has been checked; IsXmiChildElement returning false and
            // ReadChildEntities being empty match this.
            return Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ChildMergeState.SkipElement;
        }
        
        /// <summary>
        /// This method sets the parent reference to the child's parent.
        /// </summary>
        /// <param name="entity">The instance whose parent is set</param>
        /// <param name="parent">The parents of the instance</param>
        /// <param name="parentChildPropertyName">The names of the properties in the parents' class referring to the childs of the separate instance</param>
        /// <param name="context">The import context.</param>
        public override void SetParent(Ixtevo.Objectif.Components.EntityComponent.Entities.UserAccessRights entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // Only a User parent reached through its "UserAccessRights" property is linked; any
            // other parent or property name leaves User untouched without an error.
            if (parent is Ixtevo.Objectif.Components.EntityComponent.Entities.User && parentChildPropertyName == "UserAccessRights")
            {
                entity.User = (Ixtevo.Objectif.Components.EntityComponent.Entities.User)parent;
            }
        }

        /// <summary>
        /// Determines if  unique ids (Uid, Ouid, Cuid) should be read from the xmi
        /// and set on the imported entity. This will be <see langname="false"/>
        /// if all containing entities of the current one does not support unique id.
        /// </summary>
        /// <param name="context">The import context.</param>
        /// <returns><c>True</c> if unique ids should be set from xmi; otherwise <c>False</c></returns>        
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Uuid, Ouid and Cuid are always taken from the xmi for this type, so the three
            // setters below run on every import of it.
            return true;
        }

        /// <summary>
        /// Uid can be updated on identical UserAccessRights
        /// </summary>
        public override void SetUuid(UserAccessRights entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws a FormatException on a malformed or empty value, so a bad
            // id stops the import of this element instead of storing an empty guid.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }
        /// <summary>
        /// Gets an UUID from the entity's property Uuid.
        /// </summary>
        /// <param name="entity">The UserAccessRights entity</param>
        /// <param name="context">The context.</param>
        /// <returns>The associated UserAccessRights UUID as a string</returns>        
        public override string GetUuid(UserAccessRights entity, ImportContext context)
        {
            // XmlConvert gives the same text form that SetUuid parses, so an export followed by an
            // import returns the same guid.
            return XmlConvert.ToString(entity.Uuid);
        }
        /// <summary>
        /// Ouid can be set on identical UserAccessRights
        /// </summary>
        public override void SetOuid(UserAccessRights entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }
        /// <summary>
        /// Gets an OUID from the entity's property Ouid.
        /// </summary>
        /// <param name="entity">The UserAccessRights entity</param>
        /// <param name="context">The context.</param>
        /// <returns>The associated UserAccessRights OUID as a string</returns>        
        public override string GetOuid(UserAccessRights entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }
        /// <summary>
        /// Cuid can be set on identical UserAccessRights
        /// </summary>
        public override void SetCuid(UserAccessRights entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }
        /// <summary>
        /// Gets an Cuid from the entity's property Cuid.
        /// </summary>
        /// <param name="entity">The UserAccessRights entity</param>
        /// <param name="context">The context.</param>
        /// <returns>The associated UserAccessRights Cuid as a string</returns>        
        public override string GetCuid(UserAccessRights entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// This method sets the &quot;Is stub&quot; flag.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="value">Whether the entity is a stub or not.</param>
        /// <param name="context">The context.</param>
        public override void SetIsStub(Ixtevo.Objectif.Components.EntityComponent.Entities.UserAccessRights entity, bool value, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            entity.Stub = value;
        }
        
        /// <summary>
        /// This method checks if the element is a known child of the import entity type.
        /// </summary>
        /// <param name="localName">The name of the element.</param>
        /// <param name="context">The context.</param>
        /// <returns>Returns true is the name is registered as a known child of the import entity type. Otherwise false.</returns>
        public override bool IsXmiChildElement(string localName, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            return false;
        }

        /// <summary>
        /// This method check if the attributes of an entity and an instance equal a certain precondition.
        /// </summary>
        /// <param name="entity">The entity instance.</param>
        /// <param name="attributes">The dictinary containing attributes.</param>
        /// <param name="context">The context.</param>
        /// <returns>Returns true if the precondition holds, false othervise.</returns>
        public override bool CheckEqualityOnAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.UserAccessRights entity, Dictionary<string, string> attributes, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            // This check must mirror UpdateAttributes: an attribute that would not be merged is
            // not compared either, so an ignored attribute never counts as a difference.
            IList<string> attributesToIgnoreUpdate = GetAttributesToIgnoreByUpdate(entity, context);
                    
            if (ExecuteAttributeMerge("TimeRecordingReportingAccessKind", attributesToIgnoreUpdate))
            {
                if (attributes.ContainsKey("TimeRecordingReportingAccessKind"))
                {
                    if (entity.TimeRecordingReportingAccessKind != context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeRecordingReportingAccessKind>(attributes["TimeRecordingReportingAccessKind"]))
                    {
                        return false;
                    }
                }
                else if (entity.TimeRecordingReportingAccessKind != Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeRecordingReportingAccessKind.Person)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("TimeRecordingReportingActivitiyAccessKind", attributesToIgnoreUpdate))
            {
                if (attributes.ContainsKey("TimeRecordingReportingActivitiyAccessKind"))
                {
                    if (entity.TimeRecordingReportingActivitiyAccessKind != context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeRecordingReportingActivitiyAccessKind>(attributes["TimeRecordingReportingActivitiyAccessKind"]))
                    {
                        return false;
                    }
                }
                else if (entity.TimeRecordingReportingActivitiyAccessKind != Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeRecordingReportingActivitiyAccessKind.Person)
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// This method checks whether an instance equal a certain precondition or submits a conflict if applicable.
        /// </summary>
        /// <param name="entity">The entity instance to checked.</param>
        /// <param name="references">The dictionary containing references identifiers of associated entities.</param>
        /// <param name="context">The context.</param>
        /// <returns><see cref="ComparisionState"/> indicating a conflict or equality between entity and instance</returns>
        public override Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState CheckEqualityOnReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.UserAccessRights entity, Dictionary<string, string> references, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            // With no references there is nothing to compare, so the result is always equal after
            // normalization and no reference conflict is ever raised.
            return Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState.EqualAfterNormalization;
        }

        /// <summary>
        /// This method is called when file streams are encountered in the xml stream.
        /// The method is used to check whether the entity has and what type of conflict
        /// prior actually reading the file stream. This ensures that a conflicting file stream instance will be ignored before
        /// spooling the download from the server.
        /// </summary>
        /// <param name="entity">the entity instance</param>
        /// <param name="reader">the xml stream reader</param>
        /// <param name="context">the import context</param>
        /// <returns>a valid state indicating a conflict or equality between entity and instance</returns>
        public override Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState PerformPreliminaryFileStreamCheck(Ixtevo.Objectif.Components.EntityComponent.Entities.UserAccessRights entity, System.Xml.XmlReader reader, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            // The entity has no file streams, so the preliminary check always reports equality and
            // nothing is ever skipped for a stream conflict.
            return Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState.EqualAfterNormalization;
        }

        /// <summary>
        /// This method is called when file streams are encountered in the xml stream.
        /// </summary>
        /// <param name="entity">the entity instance</param>
        /// <param name="fileStreamColumnName">the entity property that is represented by the file stream</param>
        /// <param name="reader">the xml stream reader</param>
        /// <param name="context">the import context</param>
        /// <returns>a boolean indicating a difference or not</returns>
        public override bool CheckEqualityOnFileStreams(Ixtevo.Objectif.Components.EntityComponent.Entities.UserAccessRights entity, string fileStreamColumnName, System.Xml.XmlReader reader, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            // Returning true means "no difference" here, since this type has no file stream
            // columns to compare.
            return true;
        }

        /// <summary>
        /// This method builds a dictionary of attributes from the xmi stream. Notice that the dictionary
        /// contains all attribute values irrespective of import update mode and whether the attribute
        /// will be updated in the import entity instance.
        /// </summary>
        /// <param name="xmlAttributes">attribute dictionary.</param>
        /// <param name="context">the import context</param>
        /// <returns>the dictionary of attributes.</returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        { 
            // Both attributes are always present in the result: missing ones are filled with the
            // text form of Person, so callers can index the dictionary without a ContainsKey
            // check.
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            
            if (xmlAttributes.ContainsKey("TimeRecordingReportingAccessKind"))
            {
                attributes.Add("TimeRecordingReportingAccessKind", xmlAttributes["TimeRecordingReportingAccessKind"]);
            }
            else
            {
                // The default goes through XmlEnumConvert.ToString so it parses back through
                // ToEnum the same way an exported value would.
                attributes.Add("TimeRecordingReportingAccessKind", context.XmlEnumConvert.ToString(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeRecordingReportingAccessKind.Person));
            }
            if (xmlAttributes.ContainsKey("TimeRecordingReportingActivitiyAccessKind"))
            {
                attributes.Add("TimeRecordingReportingActivitiyAccessKind", xmlAttributes["TimeRecordingReportingActivitiyAccessKind"]);
            }
            else
            {
                attributes.Add("TimeRecordingReportingActivitiyAccessKind", context.XmlEnumConvert.ToString(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeRecordingReportingActivitiyAccessKind.Person));
            }

            return attributes;
        }

        /// <summary>
        /// This method builds a dictionary of references from the xmi stream. Notice that the dictionary
        /// contains all reference values irrespective of import update mode and whether the reference
        /// will be updated in the import entity instance.
        /// </summary>
        /// <param name="xmlReferences">references dictionary.</param>
        /// <param name="context">the import context</param>
        /// <returns>the dictionary of references.</returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            // This entity exports no references, so any reference in the xmi is dropped and the
            // result is always empty.
            Dictionary<string, string> references = new Dictionary<string,string>();
            
            return references;
        }

        #region Composite Entity methods

        /// <summary>
        /// This method is called when the entity might have children that need to be read.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The import context.</param>        
        public override void ReadChildEntities(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
        }

        /// <summary>
        /// This method is called to remove any existing child of the import instance associated with the specified
        /// entity identifier.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The import context.</param>
        /// <param name="replicationPoint">Whether revisions should be created or not</param>
        public override void RemoveChildren(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ReplicationPointInformation replicationPoint)
        {
        }
        #endregion

        /// <summary>
        /// This method will be called when an attribute are used as a keyed predicate in a conflict.
        /// </summary>
        /// <param name="attributeName">the name of the attribute</param>
        /// <param name="attributeValue">the value of the attribute</param>
        /// <param name="context">the import context</param>
        /// <param name="value">the value of the attribute to be used for comparision</param>
        /// <returns>true if the attribute is supported for equality comparision</returns>
        public override bool TryGetValue(string attributeName, string attributeValue, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context, out object value)
        {
            // value is null whenever false is returned, as an out parameter must be assigned on
            // every path.
            value = null;
            if (attributeName == "TimeRecordingReportingAccessKind")
            {
                // ToEnum is given the raw attribute text; no Person default is applied here, so a
                // missing or empty value goes to the converter as it stands.
                value = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeRecordingReportingAccessKind>(attributeValue);
                return true;
            }
            if (attributeName == "TimeRecordingReportingActivitiyAccessKind")
            {
                value = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeRecordingReportingActivitiyAccessKind>(attributeValue);
                return true;
            }
            // Only the two enum attributes can act as keyed predicates in a conflict; any other
            // name is reported as unsupported.
            return false;
         }

        /// <summary>
        /// This method returns the names of the references that are valid for the UserAccessRights.
        /// </summary>
        /// <param name="context">The import context.</param>
        /// <returns>an enumeration of the supported references</returns>        
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            List<string> referenceNames = new List<string>();
            return referenceNames;
        }
        /// <summary>
        /// This method returns the names of supported attributes for the UserAccessRights.
        /// </summary>
        /// <param name="context">The import context.</param>
        /// <returns>an enumeration of supported attributes</returns>        
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // These names must match the keys used in GetAttributes, UpdateAttributes and
            // TryGetValue, including the "Activitiy" spelling.
            yield return "TimeRecordingReportingAccessKind";
            yield return "TimeRecordingReportingActivitiyAccessKind";
        }
        /// <summary>
        /// This method returns the names of all mandatory child element collections of the UserAccessRights
        /// for which there can be only one element in the collection.
        /// The names must correspond to the respective property names 
        /// in the Entity class.
        /// </summary>
        /// <param name="context">The import context.</param>
        /// <returns>an enumeration of all the single child collection names</returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            List<string> mandatoryChildCollectionNames = new List<string>();
            return mandatoryChildCollectionNames;
        }


        /// <summary>
        /// Create a stub for the update state
        /// </summary>
        /// <param name="entity">The entity instance.</param>
        /// <param name="context">The context.</param>
        public override void ResetRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.UserAccessRights entity, ImportContext context)
        {
        }

        /// <summary>
        /// Ensure all non-required attributes that this importer expects exist.
        /// </summary>
        /// <param name="attributes">Parsed attributes</param>
        /// <param name="context">The context</param>
        public override void EnsureAttributeExists(System.Collections.Generic.Dictionary<string, string> attributes, ImportContext context)
        {
            // No attribute beyond those of the base class is added here, because GetAttributes
            // already fills in defaults for both of this type's attributes.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
#pragma warning restore15003
