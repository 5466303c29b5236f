/*
 * Imports LoginAttempt entities, the leaf children of a LoginAttemptHistory, each with five scalar
 * attributes. GetAttributes filters the raw XML attributes and fills in defaults. UpdateAttributes
 * writes them onto the entity, and CheckEqualityOnAttributes compares them using the same
 * missing-key rules, so the three must change together. TryGetValue converts a single value with
 * the same conversions. The type has no child elements, references or file streams, and it takes a
 * LoginAttemptHistory as parent under "LoginAttempts".
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	#region

	using System.Collections.Generic;
	using System.Xml;

	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

	#endregion

	public class LoginAttemptImport : EntityImportBase<LoginAttempt, ImportContext>
	{
		public override RequiredReferencesState UpdateRequiredReferences(LoginAttempt entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			return RequiredReferencesState.NothingToUpdate;
		}

		public override void UpdateAttributes(LoginAttempt entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// The ignore list is fetched once. Each attribute below is written only when
			// ExecuteAttributeMerge allows that name against it.
			IList<string> ignoreAttributes = this.GetAttributesToIgnoreByUpdate(entity, context);

			if (this.ExecuteAttributeMerge("LoginAttemptDateTime", ignoreAttributes))
			{
				// Unlike the other four attributes there is no else branch here, so a missing
				// LoginAttemptDateTime keeps the entity's current value instead of being reset.
				if (attributes.ContainsKey("LoginAttemptDateTime"))
				{
					// With XmlDateTimeSerializationMode.Utc the result is a UTC DateTime; a value
					// carrying an offset is shifted to UTC.
					entity.LoginAttemptDateTime = XmlConvert.ToDateTime(attributes["LoginAttemptDateTime"], XmlDateTimeSerializationMode.Utc);
				}
			}

			if (this.ExecuteAttributeMerge("WasLoginAttemptSuccessful", ignoreAttributes))
			{
				if (attributes.ContainsKey("WasLoginAttemptSuccessful"))
				{
					// XmlConvert.ToBoolean accepts "true", "false", "1" and "0" and throws a
					// FormatException for anything else.
					entity.WasLoginAttemptSuccessful = XmlConvert.ToBoolean(attributes["WasLoginAttemptSuccessful"]);
				}
				else
				{
					// A missing flag resets to false, the same default GetAttributes inserts.
					entity.WasLoginAttemptSuccessful = false;
				}
			}

			if (this.ExecuteAttributeMerge("ClientIpAddress", ignoreAttributes))
			{
				if (attributes.ContainsKey("ClientIpAddress"))
				{
					entity.ClientIpAddress = attributes["ClientIpAddress"];
				}
				else
				{
					// Missing text attributes are cleared to null rather than left as they were.
					entity.ClientIpAddress = null;
				}
			}

			if (this.ExecuteAttributeMerge("ClientMachineName", ignoreAttributes))
			{
				if (attributes.ContainsKey("ClientMachineName"))
				{
					entity.ClientMachineName = attributes["ClientMachineName"];
				}
				else
				{
					entity.ClientMachineName = null;
				}
			}

			if (this.ExecuteAttributeMerge("ClientKind", ignoreAttributes))
			{
				if (attributes.ContainsKey("ClientKind"))
				{
					// The enum is parsed through the context's XmlEnumConvert, and a missing value
					// falls back to SmartClient, matching GetAttributes.
					entity.ClientKind = context.XmlEnumConvert.ToEnum<LoginClientKind>(attributes["ClientKind"]);
				}
				else
				{
					entity.ClientKind = LoginClientKind.SmartClient;
				}
			}
		}

		public override void ReadFileStreamReference(LoginAttempt entity, XmlReader reader, ImportContext context)
		{
		}

		public override void UpdateFileStream(LoginAttempt entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
		}

		public override void UpdateReferences(LoginAttempt entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
		}

		/// <summary>
		/// No child element names are handled, so the result is always NotMerged. A child in the
		/// entities namespace without a type name still throws before that.
		/// </summary>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.NotMerged;
			}

			string entityTypeName = this.GetEntityTypeName(xmlReader);
			if (entityTypeName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}

			switch (xmlReader.LocalName)
			{
				default:
					return ChildMergeState.NotMerged;
			}
		}

		public override void SetParent(LoginAttempt entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			// The parent is linked only when it is a LoginAttemptHistory under "LoginAttempts";
			// otherwise nothing changes.
			if (parent is LoginAttemptHistory && parentChildPropertyName == "LoginAttempts")
			{
				entity.LoginAttemptHistory = (LoginAttemptHistory)parent;
				return;
			}
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}

		public override void SetUuid(LoginAttempt entity, string uuid, ImportContext context)
		{
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		public override string GetUuid(LoginAttempt entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override void SetOuid(LoginAttempt entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		public override string GetOuid(LoginAttempt entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override void SetCuid(LoginAttempt entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		public override string GetCuid(LoginAttempt entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override void SetIsStub(LoginAttempt entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}

		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			// A login attempt has no child elements of any name.
			return false;
		}

		/// <summary>
		/// Returns false at the first differing attribute. A missing key is compared against the
		/// default UpdateAttributes would write, so a stored false, null or SmartClient equals an
		/// absent attribute. A missing LoginAttemptDateTime is never a difference.
		/// </summary>
		public override bool CheckEqualityOnAttributes(LoginAttempt entity, Dictionary<string, string> attributes, ImportContext context)
		{
			IList<string> ignoreAttributes = this.GetAttributesToIgnoreByUpdate(entity, context);

			if (this.ExecuteAttributeMerge("LoginAttemptDateTime", ignoreAttributes))
			{
				if (attributes.ContainsKey("LoginAttemptDateTime"))
				{
					if (entity.LoginAttemptDateTime != XmlConvert.ToDateTime(attributes["LoginAttemptDateTime"], XmlDateTimeSerializationMode.Utc))
					{
						return false;
					}
				}
			}

			if (this.ExecuteAttributeMerge("WasLoginAttemptSuccessful", ignoreAttributes))
			{
				if (attributes.ContainsKey("WasLoginAttemptSuccessful"))
				{
					if (entity.WasLoginAttemptSuccessful != XmlConvert.ToBoolean(attributes["WasLoginAttemptSuccessful"]))
					{
						return false;
					}
				}
				else if (entity.WasLoginAttemptSuccessful)
				{
					return false;
				}
			}

			if (this.ExecuteAttributeMerge("ClientIpAddress", ignoreAttributes))
			{
				if (attributes.ContainsKey("ClientIpAddress"))
				{
					// String comparison is ordinal and case-sensitive, and a null stored value
					// differs from any supplied string, even an empty one.
					if (entity.ClientIpAddress != attributes["ClientIpAddress"])
					{
						return false;
					}
				}
				else if (entity.ClientIpAddress != null)
				{
					return false;
				}
			}

			if (this.ExecuteAttributeMerge("ClientMachineName", ignoreAttributes))
			{
				if (attributes.ContainsKey("ClientMachineName"))
				{
					if (entity.ClientMachineName != attributes["ClientMachineName"])
					{
						return false;
					}
				}
				else if (entity.ClientMachineName != null)
				{
					return false;
				}
			}

			if (this.ExecuteAttributeMerge("ClientKind", ignoreAttributes))
			{
				if (attributes.ContainsKey("ClientKind"))
				{
					// An unparsable ClientKind makes the conversion fail rather than report
					// inequality.
					if (entity.ClientKind != context.XmlEnumConvert.ToEnum<LoginClientKind>(attributes["ClientKind"]))
					{
						return false;
					}
				}
				else if (entity.ClientKind != LoginClientKind.SmartClient)
				{
					return false;
				}
			}

			return true;
		}

		public override ComparisionState CheckEqualityOnReferences(LoginAttempt entity, Dictionary<string, string> references, ImportContext context)
		{
			return ComparisionState.Unknown;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(LoginAttempt entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.Unknown;
		}

		public override bool CheckEqualityOnFileStreams(LoginAttempt entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}

		/// <summary>
		/// Copies only the five known names, so unknown keys are dropped. WasLoginAttemptSuccessful
		/// and ClientKind are always present afterwards. Example: {ClientIpAddress: "x", Foo: "y"}
		/// becomes {WasLoginAttemptSuccessful: "false", ClientIpAddress: "x", ClientKind:
		/// SmartClient's string form}.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>();

			if (xmlAttributes.ContainsKey("LoginAttemptDateTime"))
			{
				attributes.Add("LoginAttemptDateTime", xmlAttributes["LoginAttemptDateTime"]);
			}

			if (xmlAttributes.ContainsKey("WasLoginAttemptSuccessful"))
			{
				attributes.Add("WasLoginAttemptSuccessful", xmlAttributes["WasLoginAttemptSuccessful"]);
			}
			else
			{
				// XmlConvert.ToString(false) gives "false", which UpdateAttributes parses back to
				// false.
				attributes.Add("WasLoginAttemptSuccessful", XmlConvert.ToString(false));
			}

			if (xmlAttributes.ContainsKey("ClientIpAddress"))
			{
				attributes.Add("ClientIpAddress", xmlAttributes["ClientIpAddress"]);
			}

			if (xmlAttributes.ContainsKey("ClientMachineName"))
			{
				attributes.Add("ClientMachineName", xmlAttributes["ClientMachineName"]);
			}

			if (xmlAttributes.ContainsKey("ClientKind"))
			{
				attributes.Add("ClientKind", xmlAttributes["ClientKind"]);
			}
			else
			{
				attributes.Add("ClientKind", context.XmlEnumConvert.ToString(LoginClientKind.SmartClient));
			}

			return attributes;
		}

		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> references = new Dictionary<string, string>();

			return references;
		}

		/// <summary>
		/// There are no child collections to read.
		/// </summary>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
		}

		/// <summary>
		/// There are no child collections to remove.
		/// </summary>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
		}

		/// <summary>
		/// Uses the same conversions as UpdateAttributes. An unknown name returns false with value
		/// null, but a malformed value for a known name throws rather than returning false.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			switch (attributeName)
			{
				case "LoginAttemptDateTime":
					value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
					return true;
				case "WasLoginAttemptSuccessful":
					value = XmlConvert.ToBoolean(attributeValue);
					return true;
				case "ClientIpAddress":
					value = attributeValue;
					return true;
				case "ClientMachineName":
					value = attributeValue;
					return true;
				case "ClientKind":
					value = context.XmlEnumConvert.ToEnum<LoginClientKind>(attributeValue);
					return true;
			}

			return false;
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			return new List<string> {
			};
		}

		/// <summary>
		/// A lazy iterator yielding the five names in a fixed order; each enumeration restarts it.
		/// </summary>
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			yield return "LoginAttemptDateTime";
			yield return "WasLoginAttemptSuccessful";
			yield return "ClientIpAddress";
			yield return "ClientMachineName";
			yield return "ClientKind";
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			return new List<string> {
			};
		}

		public override void ResetRequiredReferences(LoginAttempt entity, ImportContext context)
		{
		}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}
	}
}
