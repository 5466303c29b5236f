/*
 * Imports Mail entities from XML by pairing the delegate context.IElementImportInstance with
 * handling for twelve Mail attributes: Subject, Body, To, CC, Bcc, From, MailPriority,
 * ReceiveDateTime, ThreadTopic, MessageId, Seen and MailReceiveProtocol. Most overrides pass the
 * call straight to that delegate, so references, identifiers, file streams and children come from
 * it, while this class adds the Mail attributes. GetAttributes builds a string dictionary with
 * defaults for eight of the twelve. UpdateAttributes writes it onto an entity,
 * CheckEqualityOnAttributes compares against it and TryGetValue converts one raw string to its
 * typed value. MailRevision lookups through the NHibernate session support change detection
 * against a replication point and, in Initialize, registering deleted Mail entities.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
        /// <summary>
        /// Typed importer for Mail with ImportContext; it declares no fields, so every piece of
        /// state it reads comes from the context passed to each call, chiefly
        /// IElementImportInstance, Configuration, XmlEnumConvert and NHibernateSession.
        /// </summary>
        public class MailImport : EntityImportBase<Ixtevo.Objectif.Components.EntityComponent.Entities.Mail, ImportContext>
    {
        /// <summary>
        /// Reports whether the entity's required references are resolved. This class checks none
        /// itself, so the answer is the delegate's, narrowed to two values: Open passes through and
        /// every other state the delegate returns becomes Complete.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, Object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
			// All arguments go to the delegate unchanged, including the XmlReader, so the delegate
			// reads from wherever the caller left the reader positioned.
			if ( context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Open )
			{
				return RequiredReferencesState.Open;
			}
            return RequiredReferencesState.Complete;
        }

        /// <summary>
        /// Writes imported attribute strings onto the entity. The delegate runs first, then each
        /// Mail property follows one pattern: skipped when ExecuteAttributeMerge returns false,
        /// taken from the dictionary when the key is present, otherwise reset to a fixed default. A
        /// missing key therefore clears a value rather than keeping it; for example, an entity with
        /// a non-empty Subject and a dictionary without Subject ends with Subject equal to
        /// string.Empty.
        /// </summary>
        public override void UpdateAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, Dictionary<string, string> attributes, ImportContext context)
        {
			context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

			// Fetched once and reused for every property below; whenever ExecuteAttributeMerge
			// returns false for a property, that property keeps its current value regardless of
			// what the dictionary holds.
			IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            // Subject is copied as a plain string, so an empty attribute value and a missing key
            // both leave Subject empty.
            if (ExecuteAttributeMerge(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.SubjectPropertyDescriptor.Name, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.SubjectPropertyDescriptor.Name))
                {
                    entity.Subject = attributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.SubjectPropertyDescriptor.Name];
                }
                else
                {
                    // A missing Subject becomes the empty string, not null;
                    // CheckEqualityOnAttributes expects the same default, so an entity updated
                    // here and then compared with the same dictionary and ignore list matches on
                    // this property.
                    entity.Subject = string.Empty;
                }
            }
            if (ExecuteAttributeMerge(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.BodyPropertyDescriptor.Name, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.BodyPropertyDescriptor.Name))
                {
                    entity.Body = attributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.BodyPropertyDescriptor.Name];
                }
                else
                {
                    entity.Body = string.Empty;
                }
            }
            // To, Body, From and ThreadTopic follow the same rules as Subject: verbatim copy,
            // empty string when missing.
            if (ExecuteAttributeMerge(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ToPropertyDescriptor.Name, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ToPropertyDescriptor.Name))
                {
                    entity.To = attributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ToPropertyDescriptor.Name];
                }
                else
                {
                    entity.To = string.Empty;
                }
            }
            if (ExecuteAttributeMerge(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.CCPropertyDescriptor.Name, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.CCPropertyDescriptor.Name))
                {
                    entity.CC = attributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.CCPropertyDescriptor.Name];
                }
                else
                {
                    // CC, unlike To, falls back to null. GetAttributes adds no default for CC, so
                    // when the dictionary comes from there, an absent CC attribute reaches this
                    // branch.
                    entity.CC = null;
                }
            }
            if (ExecuteAttributeMerge(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.BccPropertyDescriptor.Name, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.BccPropertyDescriptor.Name))
                {
                    entity.Bcc = attributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.BccPropertyDescriptor.Name];
                }
                else
                {
                    // Bcc shares CC's null default and likewise gets no default entry from
                    // GetAttributes.
                    entity.Bcc = null;
                }
            }
            if (ExecuteAttributeMerge(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.FromPropertyDescriptor.Name, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.FromPropertyDescriptor.Name))
                {
                    entity.From = attributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.FromPropertyDescriptor.Name];
                }
                else
                {
                    entity.From = string.Empty;
                }
            }
            if (ExecuteAttributeMerge(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailPriorityPropertyDescriptor.Name, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailPriorityPropertyDescriptor.Name))
                {
                    // The string is turned into the enum by the context's XmlEnumConvert, so the
                    // accepted spellings are the ones that converter defines; GetAttributes writes
                    // its default with the matching XmlEnumConvert.ToString.
                    entity.MailPriority = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.MailPriority>(attributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailPriorityPropertyDescriptor.Name]);
                }
                else
                {
                    // Normal is the default for a missing priority, the same member GetAttributes
                    // encodes and CheckEqualityOnAttributes expects.
                    entity.MailPriority = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.MailPriority.Normal;
                }
            }
            if (ExecuteAttributeMerge(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ReceiveDateTimePropertyDescriptor.Name, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ReceiveDateTimePropertyDescriptor.Name))
                {
                    // XmlConvert.ToDateTime with XmlDateTimeSerializationMode.Utc parses an XML
                    // Schema dateTime and converts it to UTC, so a value written with an offset is
                    // stored shifted to UTC. A malformed string throws FormatException, which ends
                    // this method with the properties above already changed.
                    entity.ReceiveDateTime = XmlConvert.ToDateTime(attributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ReceiveDateTimePropertyDescriptor.Name], XmlDateTimeSerializationMode.Utc);
                }
                else
                {
                    // Assigning null shows ReceiveDateTime is nullable; GetAttributes adds no
                    // default for it, so an absent attribute lands here.
                    entity.ReceiveDateTime = null;
                }
            }
            if (ExecuteAttributeMerge(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ThreadTopicPropertyDescriptor.Name, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ThreadTopicPropertyDescriptor.Name))
                {
                    entity.ThreadTopic = attributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ThreadTopicPropertyDescriptor.Name];
                }
                else
                {
                    entity.ThreadTopic = string.Empty;
                }
            }
            if (ExecuteAttributeMerge(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MessageIdPropertyDescriptor.Name, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MessageIdPropertyDescriptor.Name))
                {
                    entity.MessageId = attributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MessageIdPropertyDescriptor.Name];
                }
                else
                {
                    // MessageId, like CC and Bcc, defaults to null rather than an empty string.
                    entity.MessageId = null;
                }
            }
            if (ExecuteAttributeMerge(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.SeenPropertyDescriptor.Name, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.SeenPropertyDescriptor.Name))
                {
                    // XmlConvert.ToBoolean accepts the XML Schema forms true, false, 1 and 0,
                    // ignoring surrounding whitespace; any other text throws FormatException.
                    entity.Seen = XmlConvert.ToBoolean(attributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.SeenPropertyDescriptor.Name]);
                }
                else
                {
                    entity.Seen = false;
                }
            }
            if (ExecuteAttributeMerge(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailReceiveProtocolPropertyDescriptor.Name, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailReceiveProtocolPropertyDescriptor.Name))
                {
                    entity.MailReceiveProtocol = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.MailReceiveProtocolKind>(attributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailReceiveProtocolPropertyDescriptor.Name]);
                }
                else
                {
                    // Unknown is the fallback protocol, matching the default string GetAttributes
                    // inserts.
                    entity.MailReceiveProtocol = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.MailReceiveProtocolKind.Unknown;
                }
            }
        }

        /// <summary>
        /// This class handles no stream columns itself, so reading the file-stream reference is
        /// left wholly to the delegate.
        /// </summary>
        public override void ReadFileStreamReference(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, XmlReader reader, ImportContext context)
        {
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        /// <summary>
        /// Writing stream data into the named column is likewise done only by the delegate.
        /// </summary>
        public override void UpdateFileStream(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// This class maps no references of its own, so updating them, and removing them when
        /// removeReferences is set, happens only in the delegate; GetReferences and
        /// GetReferenceNames also return only the delegate's entries.
        /// </summary>
        public override void UpdateReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        /// <summary>
        /// Tries to merge a child XML element under a Mail. The delegate gets the first chance; a
        /// final Success or Failure from it ends the call, and any other state lets this method
        /// inspect the element itself.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
			ChildMergeState base_state = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            // Only Success and Failure are treated as settled; any other state from the delegate
            // means it did not take the element.
            if (base_state == ChildMergeState.Success || base_state == ChildMergeState.Failure)
            {
                return base_state;
            }

            // Elements outside the configured entities namespace are not entity children, so they
            // yield NoChildEntity without reading a type name.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.NoChildEntity;
            }

            string typeName = GetEntityTypeName(xmlReader);
			// An element in the entities namespace must carry a type name; a null from
			// GetEntityTypeName stops the import with an ImportException instead of skipping the
			// element.
			if ( typeName == null )
            {
                throw new ImportException("Child entity must provide a type name.");
            }


			// No child entity type is matched here, so every element the delegate did not settle
			// returns NoChildEntity to the caller.
			return ChildMergeState.NoChildEntity;

        }

        /// <summary>
        /// Parent linking is delegated unchanged, like the uuid, ouid and cuid accessors and the
        /// stub flag below; this class stores no identifiers itself.
        /// </summary>
        public override void SetParent(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, object parent, string parentChildPropertyName, ImportContext context)
        {
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Returns the delegate's answer unchanged.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// Sets the uuid through the delegate; GetUuid reads it back the same way.
        /// </summary>
        public override void SetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, string uuid, ImportContext context)
        {
			context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, ImportContext context)
        {
			return context.IElementImportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Sets the ouid through the delegate.
        /// </summary>
        public override void SetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, ImportContext context)
        {
			return context.IElementImportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Sets the cuid through the delegate.
        /// </summary>
        public override void SetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, ImportContext context)
        {
			return context.IElementImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Marks or unmarks the entity as a stub through the delegate.
        /// </summary>
        public override void SetIsStub(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, bool value, ImportContext context)
        {
			context.IElementImportInstance.SetIsStub(entity, value, context);
        }

		/// <summary>
		/// Comparing with true and returning true or false gives exactly the delegate's result;
		/// this class recognizes no XMI child element names of its own.
		/// </summary>
		public override bool IsXmiChildElement(string localName, ImportContext context)
        {
			if ( context.IElementImportInstance.IsXmiChildElement(localName, context) == true )
			{
				return true;
			}

            return false;
        }

        /// <summary>
        /// Detects whether the target's Mail changed after the given replication point. The
        /// revision recorded at that point is loaded through the NHibernate session and its
        /// EntityVersion compared with the entity's current Version. For example, a revision at
        /// version 3 and an entity at version 5 return true, while equal versions return false.
        /// Without a revision at that point the method also returns false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // mergeReplicationPoint is dereferenced unconditionally, so callers must pass a
            // non-null value.
            MailRevision lastRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (lastRevision != null && lastRevision.EntityVersion < entity.Version)
            {
                return true;
            }
           return false;
        }

        /// <summary>
        /// Tells whether the entity already holds the values the dictionary describes. It walks the
        /// same twelve properties as UpdateAttributes, with the same ignore list and the same
        /// defaults for missing keys, returning false at the first difference. Only when all of
        /// them match does the delegate compare its own attributes, the reverse of the order
        /// UpdateAttributes uses.
        /// </summary>
        public override bool CheckEqualityOnAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, Dictionary<string, string> attributes, ImportContext context)
        {
			IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.SubjectPropertyDescriptor.Name, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.SubjectPropertyDescriptor.Name))
                {
                    // String != is an ordinal, case-sensitive comparison, so "Re: x" and "re: x"
                    // count as different.
                    if (entity.Subject != attributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.SubjectPropertyDescriptor.Name])
                    {
                        return false;
                    }
                }
                else
                {
                    // A missing key matches only an empty Subject; a null Subject is not equal to
                    // String.Empty and so counts as a difference.
                    if (entity.Subject != String.Empty)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.BodyPropertyDescriptor.Name, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.BodyPropertyDescriptor.Name))
                {
                    if (entity.Body != attributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.BodyPropertyDescriptor.Name])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Body != String.Empty)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ToPropertyDescriptor.Name, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ToPropertyDescriptor.Name))
                {
                    if (entity.To != attributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ToPropertyDescriptor.Name])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.To != String.Empty)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.CCPropertyDescriptor.Name, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.CCPropertyDescriptor.Name))
                {
                    if (entity.CC != attributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.CCPropertyDescriptor.Name])
                    {
                        return false;
                    }
                }
                else
                {
                    // For CC the missing-key default is null, so here an empty-string CC counts as
                    // different while null matches.
                    if (entity.CC != null)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.BccPropertyDescriptor.Name, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.BccPropertyDescriptor.Name))
                {
                    if (entity.Bcc != attributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.BccPropertyDescriptor.Name])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Bcc != null)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.FromPropertyDescriptor.Name, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.FromPropertyDescriptor.Name))
                {
                    if (entity.From != attributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.FromPropertyDescriptor.Name])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.From != String.Empty)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailPriorityPropertyDescriptor.Name, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailPriorityPropertyDescriptor.Name))
                {
                    // The attribute is converted before comparing, so equality is on enum members
                    // and not on their spellings.
                    if (entity.MailPriority != context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.MailPriority>(attributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailPriorityPropertyDescriptor.Name]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.MailPriority != Ixtevo.Objectif.Components.EntityComponent.EntityEnums.MailPriority.Normal)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ReceiveDateTimePropertyDescriptor.Name, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ReceiveDateTimePropertyDescriptor.Name))
                {
                    // The lifted nullable comparison makes a null ReceiveDateTime unequal to any
                    // present attribute; DateTime equality compares ticks only, so Kind plays no
                    // part.
                    if (entity.ReceiveDateTime != XmlConvert.ToDateTime(attributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ReceiveDateTimePropertyDescriptor.Name], XmlDateTimeSerializationMode.Utc))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.ReceiveDateTime != null)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ThreadTopicPropertyDescriptor.Name, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ThreadTopicPropertyDescriptor.Name))
                {
                    if (entity.ThreadTopic != attributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ThreadTopicPropertyDescriptor.Name])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.ThreadTopic != string.Empty)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MessageIdPropertyDescriptor.Name, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MessageIdPropertyDescriptor.Name))
                {
                    if (entity.MessageId != attributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MessageIdPropertyDescriptor.Name])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.MessageId != null)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.SeenPropertyDescriptor.Name, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.SeenPropertyDescriptor.Name))
                {
                    // A present Seen attribute is parsed first, so "1" matches an entity whose
                    // Seen is true.
                    if (entity.Seen != XmlConvert.ToBoolean(attributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.SeenPropertyDescriptor.Name]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Seen != false)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailReceiveProtocolPropertyDescriptor.Name, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailReceiveProtocolPropertyDescriptor.Name))
                {
                    if (entity.MailReceiveProtocol != context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.MailReceiveProtocolKind>(attributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailReceiveProtocolPropertyDescriptor.Name]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.MailReceiveProtocol != Ixtevo.Objectif.Components.EntityComponent.EntityEnums.MailReceiveProtocolKind.Unknown)
                    {
                        return false;
                    }
                }
            }
			// The delegate's comparison runs last, after all Mail properties matched; its false is
			// passed on.
			if ( context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context) == false)
			{
				return false;
			}

			return true;
        }

        /// <summary>
        /// Yields the delegate's state whatever it is: a non-Equal state passes straight through
        /// and Equal yields Equal, since this class compares no references itself.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, Dictionary<string, string> references, ImportContext context)
        {
			ComparisionState superState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (superState != ComparisionState.Equal)
                 return superState;

            return ComparisionState.Equal;
        }

		/// <summary>
		/// Same shape as CheckEqualityOnReferences, for file streams: the result is the delegate's
		/// state.
		/// </summary>
		public override ComparisionState PerformPreliminaryFileStreamCheck(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, XmlReader reader, ImportContext context)
        {
			ComparisionState superState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (superState != ComparisionState.Equal)
                 return superState;

            return ComparisionState.Equal;
        }

		/// <summary>
		/// Equivalent to returning the delegate's answer directly.
		/// </summary>
		public override bool CheckEqualityOnFileStreams(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
			if ( context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context) == false)
			{
				return false;
			}

            return true;
        }

		/// <summary>
		/// Builds the attribute dictionary for a Mail from raw XML attributes. The delegate's
		/// entries are copied first, then each Mail attribute is added from xmlAttributes or, for
		/// eight of them, from a default string. CC, Bcc, ReceiveDateTime and MessageId are added
		/// only when present, so their absence stays visible to UpdateAttributes and
		/// CheckEqualityOnAttributes, which treat it as null. Dictionary.Add throws
		/// ArgumentException on a duplicate key, so the delegate must not return any Mail attribute
		/// name.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // A new dictionary is filled instead of adding to the delegate's result, so the Mail
            // entries never change the delegate's dictionary and the caller owns the returned
            // object.
            Dictionary<string, string> attributes = new Dictionary<string, string>();
			foreach ( KeyValuePair<string, string> pair in context.IElementImportInstance.GetAttributes(xmlAttributes, context) )
			{
				attributes.Add(pair.Key, pair.Value);
			}
            #region SubjectMergeInformation
            // A Subject present in the XML is copied as is, even when its value is empty.
            if (xmlAttributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.SubjectPropertyDescriptor.Name))
            {
                attributes.Add(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.SubjectPropertyDescriptor.Name, xmlAttributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.SubjectPropertyDescriptor.Name]);
            }
            else
            {
                // Defaults are stored as strings in the form the parsers expect, so later steps
                // handle a defaulted entry the same way as one read from XML.
                attributes.Add(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.SubjectPropertyDescriptor.Name, string.Empty);
            }
            #endregion SubjectMergeInformation
            #region BodyMergeInformation
            if (xmlAttributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.BodyPropertyDescriptor.Name))
            {
                attributes.Add(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.BodyPropertyDescriptor.Name, xmlAttributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.BodyPropertyDescriptor.Name]);
            }
            else
            {
                attributes.Add(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.BodyPropertyDescriptor.Name, string.Empty);
            }
            #endregion BodyMergeInformation
            #region ToMergeInformation
            if (xmlAttributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ToPropertyDescriptor.Name))
            {
                attributes.Add(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ToPropertyDescriptor.Name, xmlAttributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ToPropertyDescriptor.Name]);
            }
            else
            {
                attributes.Add(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ToPropertyDescriptor.Name, string.Empty);
            }
            #endregion ToMergeInformation
            #region CCMergeInformation
            if (xmlAttributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.CCPropertyDescriptor.Name))
            {
                // CC is copied only when present; there is no else branch, so no CC key is added
                // for a missing attribute.
                attributes.Add(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.CCPropertyDescriptor.Name, xmlAttributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.CCPropertyDescriptor.Name]);
            }
            #endregion CCMergeInformation
            #region BccMergeInformation
            if (xmlAttributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.BccPropertyDescriptor.Name))
            {
                attributes.Add(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.BccPropertyDescriptor.Name, xmlAttributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.BccPropertyDescriptor.Name]);
            }
            #endregion BccMergeInformation
            #region FromMergeInformation
            if (xmlAttributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.FromPropertyDescriptor.Name))
            {
                attributes.Add(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.FromPropertyDescriptor.Name, xmlAttributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.FromPropertyDescriptor.Name]);
            }
            else
            {
                attributes.Add(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.FromPropertyDescriptor.Name, string.Empty);
            }
            #endregion FromMergeInformation
            #region MailPriorityMergeInformation
            if (xmlAttributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailPriorityPropertyDescriptor.Name))
            {
                attributes.Add(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailPriorityPropertyDescriptor.Name, xmlAttributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailPriorityPropertyDescriptor.Name]);
            }
            else
            {
                // The Normal default is encoded through XmlEnumConvert.ToString, the counterpart
                // of the ToEnum call used when reading, rather than the enum's own ToString.
                attributes.Add(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailPriorityPropertyDescriptor.Name, context.XmlEnumConvert.ToString(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.MailPriority.Normal));
            }
            #endregion MailPriorityMergeInformation
            #region ReceiveDateTimeMergeInformation
            // ReceiveDateTime gets no default entry; a missing key is what UpdateAttributes and
            // CheckEqualityOnAttributes read as null.
            if (xmlAttributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ReceiveDateTimePropertyDescriptor.Name))
            {
                attributes.Add(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ReceiveDateTimePropertyDescriptor.Name, xmlAttributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ReceiveDateTimePropertyDescriptor.Name]);
            }
            #endregion ReceiveDateTimeMergeInformation
            #region ThreadTopicMergeInformation
            if (xmlAttributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ThreadTopicPropertyDescriptor.Name))
            {
                attributes.Add(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ThreadTopicPropertyDescriptor.Name, xmlAttributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ThreadTopicPropertyDescriptor.Name]);
            }
            else
            {
                attributes.Add(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ThreadTopicPropertyDescriptor.Name, string.Empty);
            }
            #endregion ThreadTopicMergeInformation
            #region MessageIdMergeInformation
            if (xmlAttributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MessageIdPropertyDescriptor.Name))
            {
                // MessageId, like CC and Bcc, is added only when present.
                attributes.Add(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MessageIdPropertyDescriptor.Name, xmlAttributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MessageIdPropertyDescriptor.Name]);
            }
            #endregion MessageIdMergeInformation
            #region SeenMergeInformation
            if (xmlAttributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.SeenPropertyDescriptor.Name))
            {
                attributes.Add(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.SeenPropertyDescriptor.Name, xmlAttributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.SeenPropertyDescriptor.Name]);
            }
            else
            {
                // XmlConvert.ToString(false) yields "false", which XmlConvert.ToBoolean reads back
                // as false.
                attributes.Add(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.SeenPropertyDescriptor.Name, XmlConvert.ToString(false));
            }
            #endregion SeenMergeInformation
            #region MailReceiveProtocolMergeInformation
            if (xmlAttributes.ContainsKey(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailReceiveProtocolPropertyDescriptor.Name))
            {
                attributes.Add(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailReceiveProtocolPropertyDescriptor.Name, xmlAttributes[Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailReceiveProtocolPropertyDescriptor.Name]);
            }
            else
            {
                // Unknown is encoded through XmlEnumConvert, the same way as the priority default.
                attributes.Add(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailReceiveProtocolPropertyDescriptor.Name, context.XmlEnumConvert.ToString(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.MailReceiveProtocolKind.Unknown));
            }
            #endregion MailReceiveProtocolMergeInformation

            return attributes;
        }

        /// <summary>
        /// References for a Mail are exactly the delegate's, copied into a new dictionary owned by
        /// the caller.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();
			foreach ( KeyValuePair<string, string> pair in context.IElementImportInstance.GetReferences(xmlReferences, context) )
			{
				references.Add(pair.Key, pair.Value);
			}
            return references;
        }

		/// <summary>
		/// Reading child entities is left to the delegate; GetSingleChildCollectionNames likewise
		/// yields only the delegate's names.
		/// </summary>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
			 context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);

        }

		/// <summary>
		/// Child removal for the given replication point is delegated unchanged.
		/// </summary>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Converts one raw attribute string into its typed value. The switch covers the twelve
        /// Mail attribute names, which requires each PropertyDescriptor.Name to be a compile-time
        /// constant, since C# case labels must be constants. Strings are returned as is, enums go
        /// through XmlEnumConvert, and ReceiveDateTime and Seen go through XmlConvert. Any other
        /// name falls to the delegate, and false is returned only when the delegate does not
        /// recognize the name either.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // C# requires the out parameter to be assigned on every path; on the fallback path the
            // delegate's own out assignment replaces this null.
            value = null;
            switch (attributeName)
            {
                #region SubjectPropertyMergeInformation
                case Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.SubjectPropertyDescriptor.Name:
                {
                    // String properties get no conversion, so an empty string stays empty rather
                    // than becoming null.
                    value = attributeValue;
                    return true;
                }
                #endregion SubjectPropertyMergeInformation
                #region BodyPropertyMergeInformation
                case Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.BodyPropertyDescriptor.Name:
                {
                    value = attributeValue;
                    return true;
                }
                #endregion BodyPropertyMergeInformation
                #region ToPropertyMergeInformation
                case Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ToPropertyDescriptor.Name:
                {
                    value = attributeValue;
                    return true;
                }
                #endregion ToPropertyMergeInformation
                #region CCPropertyMergeInformation
                case Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.CCPropertyDescriptor.Name:
                {
                    value = attributeValue;
                    return true;
                }
                #endregion CCPropertyMergeInformation
                #region BccPropertyMergeInformation
                case Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.BccPropertyDescriptor.Name:
                {
                    value = attributeValue;
                    return true;
                }
                #endregion BccPropertyMergeInformation
                #region FromPropertyMergeInformation
                case Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.FromPropertyDescriptor.Name:
                {
                    value = attributeValue;
                    return true;
                }
                #endregion FromPropertyMergeInformation
                #region MailPriorityPropertyMergeInformation
                case Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailPriorityPropertyDescriptor.Name:
                {
                    // Uses the same XmlEnumConvert conversion as UpdateAttributes, so both produce
                    // the same member for a given string.
                    value = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.MailPriority>(attributeValue);
                    return true;
                }
                #endregion MailPriorityPropertyMergeInformation
                #region ReceiveDateTimePropertyMergeInformation
                case Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ReceiveDateTimePropertyDescriptor.Name:
                {
                    // Same UTC conversion as UpdateAttributes, so both produce the same DateTime
                    // for the same string; a malformed value throws FormatException.
                    value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                    return true;
                }
                #endregion ReceiveDateTimePropertyMergeInformation
                #region ThreadTopicPropertyMergeInformation
                case Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ThreadTopicPropertyDescriptor.Name:
                {
                    value = attributeValue;
                    return true;
                }
                #endregion ThreadTopicPropertyMergeInformation
                #region MessageIdPropertyMergeInformation
                case Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MessageIdPropertyDescriptor.Name:
                {
                    value = attributeValue;
                    return true;
                }
                #endregion MessageIdPropertyMergeInformation
                #region SeenPropertyMergeInformation
                case Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.SeenPropertyDescriptor.Name:
                {
                    // Accepts true, false, 1 or 0; other text throws FormatException instead of
                    // returning false.
                    value = XmlConvert.ToBoolean(attributeValue);
                    return true;
                }
                #endregion SeenPropertyMergeInformation
                #region MailReceiveProtocolPropertyMergeInformation
                case Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailReceiveProtocolPropertyDescriptor.Name:
                {
                    value = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.MailReceiveProtocolKind>(attributeValue);
                    return true;
                }
                #endregion MailReceiveProtocolPropertyMergeInformation
            }
			// Only names not matched above reach this point, so the delegate never receives a Mail
			// attribute name.
			if ( context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value) == true)
			{
				return true;
			}
            return false;
        }

        /// <summary>
        /// Returns the revision point id of the entity's latest MailRevision, read through the
        /// NHibernate session; when the entity has no revision the base class supplies the id
        /// instead.
        /// </summary>
        public override long GetLastRevisionId(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, ImportContext context)
        {
            MailRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                // The value returned is MailRevisionPointId, the revision point the revision
                // belongs to.
                return lastRevision.MailRevisionPointId;
            }
            
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Registers Mail entities deleted in the target project. It acts only for imports other
        /// than FullImport that use AutomaticMerge conflict resolution; in every other
        /// configuration nothing is registered. Each deleted MailRevision becomes an
        /// EntityRevisionImportIdentifier and is added to the context's ImportInformation.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
			if ( context.Configuration.ImportMode != ImportMode.FullImport && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.AutomaticMerge )
			{
                // The lookup uses the NHibernate session and the context's TargetProjectUuid.
                IList<MailRevision> deletedRevisions = MailRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
				foreach ( MailRevision deletedRevision in deletedRevisions )
				{
					   // The identifier carries the Mail type, the deleted MailId and its revision
					   // point id; the three string identifiers are passed as empty strings.
					   EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail), deletedRevision.MailId, string.Empty, string.Empty, string.Empty, deletedRevision.MailRevisionPointId);
					   context.ImportInformation.AddDeletedEntity(identifier);
				}
			}
        }

        /// <summary>
        /// Iterator method: the delegate is not queried until the result is enumerated, and it is
        /// queried again on each enumeration.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (string name in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return name;
            }
        }

        /// <summary>
        /// Yields the twelve Mail attribute names in the order the other methods handle them, then
        /// the delegate's names; as an iterator it evaluates nothing until enumerated.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.SubjectPropertyDescriptor.Name;
            yield return Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.BodyPropertyDescriptor.Name;
            yield return Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ToPropertyDescriptor.Name;
            yield return Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.CCPropertyDescriptor.Name;
            yield return Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.BccPropertyDescriptor.Name;
            yield return Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.FromPropertyDescriptor.Name;
            yield return Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailPriorityPropertyDescriptor.Name;
            yield return Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ReceiveDateTimePropertyDescriptor.Name;
            yield return Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.ThreadTopicPropertyDescriptor.Name;
            yield return Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MessageIdPropertyDescriptor.Name;
            yield return Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.SeenPropertyDescriptor.Name;
            yield return Ixtevo.Objectif.Components.EntityComponent.Entities.Mail.MailReceiveProtocolPropertyDescriptor.Name;

            // The delegate's names follow; a name in both lists is yielded twice, since nothing
            // here removes duplicates.
            foreach (string name in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return name;
            }
        }

        /// <summary>
        /// Yields only the delegate's names, lazily, like GetReferenceNames.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (string name in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return name;
            }
        }

        /// <summary>
        /// Resetting required references is left to the delegate, matching
        /// UpdateRequiredReferences, which also decides only through the delegate.
        /// </summary>
        public override void ResetRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <summary>
        /// Calls only the base implementation; Mail defaults are filled in GetAttributes instead.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
