/*
 * Imports SoftwareProduct entities from XML into new or existing entities by layering the
 * product's own attributes and its Releases child collection on top of shared element import logic
 * reached through context.IElementImportInstance. Raw XML attributes are first normalized by
 * GetAttributes, which fills defaults for the upgrade code and the three boolean flags.
 * UpdateAttributes writes them onto the entity and CheckEqualityOnAttributes compares them, and
 * both skip any attribute named in the ignore list. TryGetValue converts a single attribute into
 * its typed value. Merge support reads the entity's revision history through
 * context.NHibernateSession, and Releases children are handled by MergeChildElement,
 * ReadChildEntities and RemoveChildren.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Typed importer for SoftwareProduct. Nearly every member calls
	/// context.IElementImportInstance, either as its whole body or before or after its own
	/// product-specific work. The class holds no fields, so all state lives in the entity, the
	/// context or the base class.
	/// </summary>
	public class SoftwareProductImport : EntityImportBase<SoftwareProduct, ImportContext>
	{
		#region Public members (particular )

		#region UpdateRequiredReferences
		/// <summary>
		/// The delegate's result is reduced to two states. UnresolvedReference passes through, and
		/// any other state the delegate returns is reported as ReferencesResolved. No
		/// product-specific required references are added here.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(SoftwareProduct entity, Object entityId, 
			String oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.UnresolvedReference)
			{
				return RequiredReferencesState.UnresolvedReference;
			}
			return RequiredReferencesState.ReferencesResolved;
		}
		#endregion
		#region UpdateAttributes

		/// <summary>
		/// The delegate updates the shared attributes first, and then each product attribute is
		/// handled in turn. When an attribute is allowed by ExecuteAttributeMerge and present, it
		/// is parsed onto the entity. When it is allowed but absent, the field is reset to a
		/// default (Guid.Empty, null or false) rather than left as it was. For example, attributes
		/// without Path set entity.Path to null even if it held a value before.
		/// </summary>
		public override void UpdateAttributes(SoftwareProduct entity, Dictionary<string, string> attributes, ImportContext context)
		{
			context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
			var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
			// An attribute named in attributesToIgnore is not touched at all, so the entity keeps
			// its current value for it.
			if (ExecuteAttributeMerge(SoftwareProduct.UpgradeCodeAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.UpgradeCodeAttributeName))
				{
					// XmlConvert.ToGuid throws FormatException on malformed text, which stops the
					// method partway. Assignments made by earlier blocks and by the delegate
					// remain on the entity.
					entity.UpgradeCode = XmlConvert.ToGuid(attributes[SoftwareProduct.UpgradeCodeAttributeName]);
				}
				else
				{
					// Guid.Empty is the same default that GetAttributes inserts when the XML lacks
					// an upgrade code, so both paths produce the same stored value.
					entity.UpgradeCode = Guid.Empty;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.PathAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.PathAttributeName))
				{
					entity.Path = attributes[SoftwareProduct.PathAttributeName];
				}
				else
				{
					entity.Path = null;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.IsRelativePathAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.IsRelativePathAttributeName))
				{
					// XmlConvert.ToBoolean accepts "true", "false", "1" and "0". Anything else,
					// including "True", throws FormatException.
					entity.IsRelativePath = XmlConvert.ToBoolean(attributes[SoftwareProduct.IsRelativePathAttributeName]);
				}
				else
				{
					entity.IsRelativePath = false;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.AllowMajorStartAtZeroAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.AllowMajorStartAtZeroAttributeName))
				{
					entity.AllowMajorStartAtZero = XmlConvert.ToBoolean(attributes[SoftwareProduct.AllowMajorStartAtZeroAttributeName]);
				}
				else
				{
					entity.AllowMajorStartAtZero = false;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.RevisionsEnabledAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.RevisionsEnabledAttributeName))
				{
					entity.RevisionsEnabled = XmlConvert.ToBoolean(attributes[SoftwareProduct.RevisionsEnabledAttributeName]);
				}
				else
				{
					entity.RevisionsEnabled = false;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.ClientAppIconAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.ClientAppIconAttributeName))
				{
					// Convert.FromBase64String decodes into a new byte array. Invalid base64
					// throws FormatException, and the same holds for every other binary attribute
					// below.
					entity.ClientAppIcon = Convert.FromBase64String(attributes[SoftwareProduct.ClientAppIconAttributeName]);
				}
				else
				{
					entity.ClientAppIcon = null;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.ServerAppIconAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.ServerAppIconAttributeName))
				{
					entity.ServerAppIcon = Convert.FromBase64String(attributes[SoftwareProduct.ServerAppIconAttributeName]);
				}
				else
				{
					entity.ServerAppIcon = null;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.ClientAppFlavourIconAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.ClientAppFlavourIconAttributeName))
				{
					entity.ClientAppFlavourIcon = Convert.FromBase64String(attributes[SoftwareProduct.ClientAppFlavourIconAttributeName]);
				}
				else
				{
					entity.ClientAppFlavourIcon = null;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.ClientAppFlavourAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.ClientAppFlavourAttributeName))
				{
					entity.ClientAppFlavour = attributes[SoftwareProduct.ClientAppFlavourAttributeName];
				}
				else
				{
					entity.ClientAppFlavour = null;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.LicenseFileAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.LicenseFileAttributeName))
				{
					entity.LicenseFile = Convert.FromBase64String(attributes[SoftwareProduct.LicenseFileAttributeName]);
				}
				else
				{
					entity.LicenseFile = null;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.LicenseFirmCodeAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.LicenseFirmCodeAttributeName))
				{
					// LicenseFirmCode is nullable, so an absent attribute stores null instead of
					// 0. XmlConvert.ToInt64 throws OverflowException for values outside the long
					// range.
					entity.LicenseFirmCode = XmlConvert.ToInt64(attributes[SoftwareProduct.LicenseFirmCodeAttributeName]);
				}
				else
				{
					entity.LicenseFirmCode = null;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.WebClientAppFlavourAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.WebClientAppFlavourAttributeName))
				{
					entity.WebClientAppFlavour = attributes[SoftwareProduct.WebClientAppFlavourAttributeName];
				}
				else
				{
					entity.WebClientAppFlavour = null;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.AndroidAppFlavourAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.AndroidAppFlavourAttributeName))
				{
					entity.AndroidAppFlavour = attributes[SoftwareProduct.AndroidAppFlavourAttributeName];
				}
				else
				{
					entity.AndroidAppFlavour = null;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.SignCertificateAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.SignCertificateAttributeName))
				{
					entity.SignCertificate = Convert.FromBase64String(attributes[SoftwareProduct.SignCertificateAttributeName]);
				}
				else
				{
					entity.SignCertificate = null;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.LicenseFileENAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.LicenseFileENAttributeName))
				{
					entity.LicenseFileEN = Convert.FromBase64String(attributes[SoftwareProduct.LicenseFileENAttributeName]);
				}
				else
				{
					entity.LicenseFileEN = null;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.WixDialogBackgroundAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.WixDialogBackgroundAttributeName))
				{
					entity.WixDialogBackground = Convert.FromBase64String(attributes[SoftwareProduct.WixDialogBackgroundAttributeName]);
				}
				else
				{
					entity.WixDialogBackground = null;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.WixTopBannerAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.WixTopBannerAttributeName))
				{
					entity.WixTopBanner = Convert.FromBase64String(attributes[SoftwareProduct.WixTopBannerAttributeName]);
				}
				else
				{
					entity.WixTopBanner = null;
				}
			}
		}
		#endregion
		#region ReadFileStreamReference
		/// <summary>
		/// The delegate handles file-stream references as a whole, and this class adds no
		/// file-stream columns of its own.
		/// </summary>
		public override void ReadFileStreamReference(SoftwareProduct entity, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		#endregion
		#region UpdateFileStream

		public override void UpdateFileStream(SoftwareProduct entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}
		#endregion
		#region UpdateReferences

		/// <summary>
		/// References are handled entirely by the delegate, which matches GetReferences adding no
		/// product-specific references.
		/// </summary>
		public override void UpdateReferences(SoftwareProduct entity, String oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}
		#endregion

		#region MergeChildElement
		/// <summary>
		/// The delegate gets the first chance at every child element. Any result other than
		/// Unhandled or SkipCurrentChildElement is returned at once. SkipCurrentChildElement does
		/// not end processing here; it falls through to the product's own checks. Of the child
		/// names, only ReleasesChildName is handled; all others report
		/// ChildElementHasNotBeenProcessed.
		/// </summary>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			var rc = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			if (rc != ChildMergeState.Unhandled && rc != ChildMergeState.SkipCurrentChildElement)
			{
				return rc;
			}
			// Child elements outside the configured entities namespace are left for other handlers
			// rather than treated as Releases.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.ChildElementHasNotBeenProcessed;
			}
			var typeName = GetEntityTypeName(xmlReader);
			if (typeName == null)
			{
				// A Releases element without a type name cannot be created or merged, so the
				// import fails at this point instead of skipping the child.
				throw new ImportException("Child entity must provide a type name.");
			}
			EntityImportIdentifier relationIdentifier = null;
			if (xmlReader.LocalName == SoftwareProduct.ReleasesChildName)
			{
				// Only Merge mode runs MergeChildCollection to obtain relationIdentifier. In every
				// other mode it stays null when passed to MergeOrCreateEntity.
				if (context.Configuration.ImportMode == ImportMode.Merge)
				{
					MergeChildCollection(xmlReader, entityIdentifier, SoftwareProduct.ReleasesChildName, typeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out relationIdentifier);
				}
				return MergeOrCreateEntity(xmlReader, typeName, entityIdentifier, SoftwareProduct.ReleasesChildName, relationIdentifier, context, parentImportMode);
			}
			return ChildMergeState.ChildElementHasNotBeenProcessed;
		}
		#endregion
		#region SetParent
		/// <summary>
		/// Sets the parent of the imported entity.
		/// </summary>
		/// <param name="entity">The imported entity.</param>
		/// <param name="parent">The parent reference.</param>
		/// <param name="parentChildPropertyName">The parent property that	refers to this entity.</param>
		/// <param name="context">The import context.</param>
		public override void SetParent(SoftwareProduct entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			// The product adds nothing to parent handling. The call passes through with the same
			// arguments.
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}
		#endregion
		#region SupportsUniqueIdentifiers
		/// <summary>
		/// Indicates if the target project supports UUIDs.
		/// </summary>
		/// <param name="context">The import context.</param>
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			// The answer comes entirely from the delegate, and this class does not change it.
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}
		#endregion
		#region SetUuid

		/// <summary>
		/// SetUuid, GetUuid, SetOuid, GetOuid, SetCuid, GetCuid and SetIsStub all pass straight to
		/// the delegate. This class keeps no identifier state of its own.
		/// </summary>
		public override void SetUuid(SoftwareProduct entity, string uuid, ImportContext context)
		{
			context.IElementImportInstance.SetUuid(entity, uuid, context);
		}
		#endregion
		#region GetUuid

		/// <summary>
		/// Whatever the delegate returns, including null, is returned unchanged.
		/// </summary>
		public override string GetUuid(SoftwareProduct entity, ImportContext context)
		{
			return context.IElementImportInstance.GetUuid(entity, context);
		}
		#endregion
		#region SetOuid

		public override void SetOuid(SoftwareProduct entity, string ouid, ImportContext context)
		{
			context.IElementImportInstance.SetOuid(entity, ouid, context);
		}
		#endregion
		#region GetOuid

		public override string GetOuid(SoftwareProduct entity, ImportContext context)
		{
			return context.IElementImportInstance.GetOuid(entity, context);
		}
		#endregion
		#region SetCuid

		public override void SetCuid(SoftwareProduct entity, string cuid, ImportContext context)
		{
			context.IElementImportInstance.SetCuid(entity, cuid, context);
		}
		#endregion
		#region GetCuid

		public override string GetCuid(SoftwareProduct entity, ImportContext context)
		{
			return context.IElementImportInstance.GetCuid(entity, context);
		}
		#endregion
		#region SetIsStub

		/// <summary>
		/// The stub flag is set only through the delegate. No product-specific fields change here.
		/// </summary>
		public override void SetIsStub(SoftwareProduct entity, bool value, ImportContext context)
		{
			context.IElementImportInstance.SetIsStub(entity, value, context);
		}
		#endregion

		#region Handle Xmi child creation
		#region IsXmiChildElement
		/// <summary>
		/// The result is true when the delegate recognizes the name or when the name equals
		/// ReleasesChildName. That name is the one child collection that MergeChildElement,
		/// ReadChildEntities and RemoveChildren handle in this class.
		/// </summary>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			if (context.IElementImportInstance.IsXmiChildElement(localName, context))
			{
				return true;
			}
			var isXmiChildElement = false;
			if (localName == SoftwareProduct.ReleasesChildName)
			{
				isXmiChildElement = true;
			}
			return isXmiChildElement;
		}
		#endregion
		#endregion

		#region Merge support

		#region CheckForModificationsOnTarget

		/// <summary>
		/// Looks up the revision recorded for the merge replication point and compares its
		/// EntityVersion with the entity's current Version. For example, revision EntityVersion 4
		/// and entity.Version 6 give true, meaning the entity changed on the target after that
		/// point. Equal versions, or no revision at all, give false.
		/// </summary>
		public override bool CheckForModificationsOnTarget(SoftwareProduct entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if (revision != null && revision.EntityVersion < entity.Version)
			{
				return true;
			}
			return false;
		}
		#endregion

		#region CheckEqualityOnAttributes

		/// <summary>
		/// Mirrors UpdateAttributes and returns false at the first product attribute that differs.
		/// An absent attribute counts as equal only if the entity already holds the default
		/// UpdateAttributes would write for it. Ignored attributes are not compared. The delegate's
		/// attributes are checked last, after all product attributes match.
		/// </summary>
		public override bool CheckEqualityOnAttributes(SoftwareProduct entity, Dictionary<string, string> attributes, ImportContext context)
		{
			var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge(SoftwareProduct.UpgradeCodeAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.UpgradeCodeAttributeName))
				{
					// The attribute text is parsed before comparing, so differently formatted
					// strings for the same Guid still compare equal.
					if (entity.UpgradeCode != XmlConvert.ToGuid(attributes[SoftwareProduct.UpgradeCodeAttributeName]))
					{
						return false;
					}
				}
				else
				if (entity.UpgradeCode != Guid.Empty)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.PathAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.PathAttributeName))
				{
					// String comparison with != is ordinal and case-sensitive, so "Bin" and "bin"
					// count as a difference.
					if (entity.Path != attributes[SoftwareProduct.PathAttributeName])
					{
						return false;
					}
				}
				else
				if (entity.Path != null)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.IsRelativePathAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.IsRelativePathAttributeName))
				{
					// Both sides are booleans here, so "1" in the attribute equals a stored true.
					if (entity.IsRelativePath != XmlConvert.ToBoolean(attributes[SoftwareProduct.IsRelativePathAttributeName]))
					{
						return false;
					}
				}
				else
				if (entity.IsRelativePath)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.AllowMajorStartAtZeroAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.AllowMajorStartAtZeroAttributeName))
				{
					if (entity.AllowMajorStartAtZero != XmlConvert.ToBoolean(attributes[SoftwareProduct.AllowMajorStartAtZeroAttributeName]))
					{
						return false;
					}
				}
				else
				if (entity.AllowMajorStartAtZero)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.RevisionsEnabledAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.RevisionsEnabledAttributeName))
				{
					if (entity.RevisionsEnabled != XmlConvert.ToBoolean(attributes[SoftwareProduct.RevisionsEnabledAttributeName]))
					{
						return false;
					}
				}
				else
				if (entity.RevisionsEnabled)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.ClientAppIconAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.ClientAppIconAttributeName))
				{
					// A null array on the entity is unequal to any present attribute, whatever it
					// decodes to. Otherwise the bytes are compared element by element, so arrays
					// with the same content compare equal even though they are different objects.
					if (entity.ClientAppIcon == null || !Enumerable.SequenceEqual<byte>(entity.ClientAppIcon, Convert.FromBase64String(attributes[SoftwareProduct.ClientAppIconAttributeName])))
					{
						return false;
					}
				}
				else
				if (entity.ClientAppIcon != null)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.ServerAppIconAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.ServerAppIconAttributeName))
				{
					if (entity.ServerAppIcon == null || !Enumerable.SequenceEqual<byte>(entity.ServerAppIcon, Convert.FromBase64String(attributes[SoftwareProduct.ServerAppIconAttributeName])))
					{
						return false;
					}
				}
				else
				if (entity.ServerAppIcon != null)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.ClientAppFlavourIconAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.ClientAppFlavourIconAttributeName))
				{
					if (entity.ClientAppFlavourIcon == null || !Enumerable.SequenceEqual<byte>(entity.ClientAppFlavourIcon, Convert.FromBase64String(attributes[SoftwareProduct.ClientAppFlavourIconAttributeName])))
					{
						return false;
					}
				}
				else
				if (entity.ClientAppFlavourIcon != null)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.ClientAppFlavourAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.ClientAppFlavourAttributeName))
				{
					if (entity.ClientAppFlavour != attributes[SoftwareProduct.ClientAppFlavourAttributeName])
					{
						return false;
					}
				}
				else
				if (entity.ClientAppFlavour != null)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.LicenseFileAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.LicenseFileAttributeName))
				{
					if (entity.LicenseFile == null || !Enumerable.SequenceEqual<byte>(entity.LicenseFile, Convert.FromBase64String(attributes[SoftwareProduct.LicenseFileAttributeName])))
					{
						return false;
					}
				}
				else
				if (entity.LicenseFile != null)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.LicenseFirmCodeAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.LicenseFirmCodeAttributeName))
				{
					// If the entity holds null and the attribute is present, the lifted != is true
					// and the method returns false.
					if (entity.LicenseFirmCode != XmlConvert.ToInt64(attributes[SoftwareProduct.LicenseFirmCodeAttributeName]))
					{
						return false;
					}
				}
				else
				if (entity.LicenseFirmCode != null)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.WebClientAppFlavourAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.WebClientAppFlavourAttributeName))
				{
					if (entity.WebClientAppFlavour != attributes[SoftwareProduct.WebClientAppFlavourAttributeName])
					{
						return false;
					}
				}
				else
				if (entity.WebClientAppFlavour != null)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.AndroidAppFlavourAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.AndroidAppFlavourAttributeName))
				{
					if (entity.AndroidAppFlavour != attributes[SoftwareProduct.AndroidAppFlavourAttributeName])
					{
						return false;
					}
				}
				else
				if (entity.AndroidAppFlavour != null)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.SignCertificateAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.SignCertificateAttributeName))
				{
					if (entity.SignCertificate == null || !Enumerable.SequenceEqual<byte>(entity.SignCertificate, Convert.FromBase64String(attributes[SoftwareProduct.SignCertificateAttributeName])))
					{
						return false;
					}
				}
				else
				if (entity.SignCertificate != null)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.LicenseFileENAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.LicenseFileENAttributeName))
				{
					if (entity.LicenseFileEN == null || !Enumerable.SequenceEqual<byte>(entity.LicenseFileEN, Convert.FromBase64String(attributes[SoftwareProduct.LicenseFileENAttributeName])))
					{
						return false;
					}
				}
				else
				if (entity.LicenseFileEN != null)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.WixDialogBackgroundAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.WixDialogBackgroundAttributeName))
				{
					if (entity.WixDialogBackground == null || !Enumerable.SequenceEqual<byte>(entity.WixDialogBackground, Convert.FromBase64String(attributes[SoftwareProduct.WixDialogBackgroundAttributeName])))
					{
						return false;
					}
				}
				else
				if (entity.WixDialogBackground != null)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge(SoftwareProduct.WixTopBannerAttributeName, attributesToIgnore))
			{
				if (attributes.ContainsKey(SoftwareProduct.WixTopBannerAttributeName))
				{
					if (entity.WixTopBanner == null || !Enumerable.SequenceEqual<byte>(entity.WixTopBanner, Convert.FromBase64String(attributes[SoftwareProduct.WixTopBannerAttributeName])))
					{
						return false;
					}
				}
				else
				if (entity.WixTopBanner != null)
				{
					return false;
				}
			}
			// The delegate runs only after every product attribute has matched. An early false
			// above means the delegate is never called.
			if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
			{
				return false;
			}



			return true;
		}
		#endregion

		#region CheckEqualityOnReferences

		/// <summary>
		/// The delegate's state is returned in every case: non-AllEqual states pass through, and
		/// AllEqual stays AllEqual. The product contributes no reference comparison of its own.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(SoftwareProduct entity, Dictionary<string, string> references, ImportContext context)
		{
			var baseReferencesState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (baseReferencesState != ComparisionState.AllEqual)
			{
				return baseReferencesState;
			}
			return ComparisionState.AllEqual;
		}

		#endregion

		#region PerformPreliminaryFileStreamCheck

		/// <summary>
		/// The same pass-through as for references. Any file-stream difference comes only from the
		/// delegate.
		/// </summary>
		public override ComparisionState PerformPreliminaryFileStreamCheck(SoftwareProduct entity, XmlReader reader, ImportContext context)
		{
			var baseFileStreamsState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (baseFileStreamsState != ComparisionState.AllEqual)
			{
				return baseFileStreamsState;
			}
			return ComparisionState.AllEqual;
		}
		#endregion

		#region CheckEqualityOnFileStreams
		/// <summary>
		/// The delegate decides equality for every file-stream column, because the product declares
		/// none of its own.
		/// </summary>
		public override bool CheckEqualityOnFileStreams(SoftwareProduct entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
			{
				return false;
			}
			return true;
		}

		#endregion

		#endregion

		#region Xml Read

		#region GetAttributes
		/// <summary>
		/// Builds a new dictionary, starting with the delegate's attributes and then adding the
		/// product's. UpgradeCode and the three boolean flags are always present, filled with
		/// defaults when missing from the XML. All other product attributes are copied only if
		/// present. For example, XML without RevisionsEnabled yields "false", while XML without
		/// Path yields no Path entry, which UpdateAttributes then turns into null.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			var attributes = new Dictionary<string, string>();
			var baseAttributes = context.IElementImportInstance.GetAttributes(xmlAttributes, context);
			foreach (var kvp in baseAttributes)
			{
				// Add throws ArgumentException if the delegate returned a key equal to a product
				// attribute name, since the product keys are added after these.
				attributes.Add(kvp.Key, kvp.Value);
			}

			if (xmlAttributes.ContainsKey(SoftwareProduct.UpgradeCodeAttributeName))
			{
				attributes.Add(SoftwareProduct.UpgradeCodeAttributeName, xmlAttributes[SoftwareProduct.UpgradeCodeAttributeName]);
			}
			else
			{
				// The default is stored as text so that XmlConvert.ToGuid can parse it again in
				// UpdateAttributes, CheckEqualityOnAttributes and TryGetValue.
				attributes.Add(SoftwareProduct.UpgradeCodeAttributeName, XmlConvert.ToString(Guid.Empty));
			}
			if (xmlAttributes.ContainsKey(SoftwareProduct.PathAttributeName))
			{
				attributes.Add(SoftwareProduct.PathAttributeName, xmlAttributes[SoftwareProduct.PathAttributeName]);
			}
			if (xmlAttributes.ContainsKey(SoftwareProduct.IsRelativePathAttributeName))
			{
				attributes.Add(SoftwareProduct.IsRelativePathAttributeName, xmlAttributes[SoftwareProduct.IsRelativePathAttributeName]);
			}
			else
			{
				// XmlConvert.ToString(false) yields "false", which XmlConvert.ToBoolean reads back
				// as false later.
				attributes.Add(SoftwareProduct.IsRelativePathAttributeName, XmlConvert.ToString(false));
			}
			if (xmlAttributes.ContainsKey(SoftwareProduct.AllowMajorStartAtZeroAttributeName))
			{
				attributes.Add(SoftwareProduct.AllowMajorStartAtZeroAttributeName, xmlAttributes[SoftwareProduct.AllowMajorStartAtZeroAttributeName]);
			}
			else
			{
				attributes.Add(SoftwareProduct.AllowMajorStartAtZeroAttributeName, XmlConvert.ToString(false));
			}
			if (xmlAttributes.ContainsKey(SoftwareProduct.RevisionsEnabledAttributeName))
			{
				attributes.Add(SoftwareProduct.RevisionsEnabledAttributeName, xmlAttributes[SoftwareProduct.RevisionsEnabledAttributeName]);
			}
			else
			{
				attributes.Add(SoftwareProduct.RevisionsEnabledAttributeName, XmlConvert.ToString(false));
			}
			if (xmlAttributes.ContainsKey(SoftwareProduct.ClientAppIconAttributeName))
			{
				attributes.Add(SoftwareProduct.ClientAppIconAttributeName, xmlAttributes[SoftwareProduct.ClientAppIconAttributeName]);
			}
			if (xmlAttributes.ContainsKey(SoftwareProduct.ServerAppIconAttributeName))
			{
				attributes.Add(SoftwareProduct.ServerAppIconAttributeName, xmlAttributes[SoftwareProduct.ServerAppIconAttributeName]);
			}
			if (xmlAttributes.ContainsKey(SoftwareProduct.ClientAppFlavourIconAttributeName))
			{
				attributes.Add(SoftwareProduct.ClientAppFlavourIconAttributeName, xmlAttributes[SoftwareProduct.ClientAppFlavourIconAttributeName]);
			}
			if (xmlAttributes.ContainsKey(SoftwareProduct.ClientAppFlavourAttributeName))
			{
				attributes.Add(SoftwareProduct.ClientAppFlavourAttributeName, xmlAttributes[SoftwareProduct.ClientAppFlavourAttributeName]);
			}
			if (xmlAttributes.ContainsKey(SoftwareProduct.LicenseFileAttributeName))
			{
				attributes.Add(SoftwareProduct.LicenseFileAttributeName, xmlAttributes[SoftwareProduct.LicenseFileAttributeName]);
			}
			if (xmlAttributes.ContainsKey(SoftwareProduct.LicenseFirmCodeAttributeName))
			{
				attributes.Add(SoftwareProduct.LicenseFirmCodeAttributeName, xmlAttributes[SoftwareProduct.LicenseFirmCodeAttributeName]);
			}
			if (xmlAttributes.ContainsKey(SoftwareProduct.WebClientAppFlavourAttributeName))
			{
				attributes.Add(SoftwareProduct.WebClientAppFlavourAttributeName, xmlAttributes[SoftwareProduct.WebClientAppFlavourAttributeName]);
			}
			if (xmlAttributes.ContainsKey(SoftwareProduct.AndroidAppFlavourAttributeName))
			{
				attributes.Add(SoftwareProduct.AndroidAppFlavourAttributeName, xmlAttributes[SoftwareProduct.AndroidAppFlavourAttributeName]);
			}
			if (xmlAttributes.ContainsKey(SoftwareProduct.SignCertificateAttributeName))
			{
				attributes.Add(SoftwareProduct.SignCertificateAttributeName, xmlAttributes[SoftwareProduct.SignCertificateAttributeName]);
			}
			if (xmlAttributes.ContainsKey(SoftwareProduct.LicenseFileENAttributeName))
			{
				attributes.Add(SoftwareProduct.LicenseFileENAttributeName, xmlAttributes[SoftwareProduct.LicenseFileENAttributeName]);
			}
			if (xmlAttributes.ContainsKey(SoftwareProduct.WixDialogBackgroundAttributeName))
			{
				attributes.Add(SoftwareProduct.WixDialogBackgroundAttributeName, xmlAttributes[SoftwareProduct.WixDialogBackgroundAttributeName]);
			}
			if (xmlAttributes.ContainsKey(SoftwareProduct.WixTopBannerAttributeName))
			{
				attributes.Add(SoftwareProduct.WixTopBannerAttributeName, xmlAttributes[SoftwareProduct.WixTopBannerAttributeName]);
			}

			return attributes;
		}
		#endregion

		#region GetReferences
		/// <summary>
		/// Copies the delegate's references into a fresh dictionary, so callers can change the
		/// result without touching the delegate's instance. No product references are added.
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			var references = new Dictionary<string, string>();
			var baseReferences = context.IElementImportInstance.GetReferences(xmlReferences, context);

			foreach (var kvp in baseReferences)
			{
				references.Add(kvp.Key, kvp.Value);
			}

			return references;
		}
		#endregion

		#endregion

		#region Tree Walker
		/// <summary>
		/// Shared children are read first, and then every Release of the product is registered
		/// through ReadReleasesChild.
		/// </summary>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
			ReadReleasesChild(entityIdentifier, context);
		}

		#endregion

		#region Remove
		/// <summary>
		/// This runs in the opposite order to ReadChildEntities: Releases are removed first, and
		/// then the delegate removes its children.
		/// </summary>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			RemoveChildrenFromCollection(SoftwareProduct.ReleasesChildName, entityIdentifier, context, replicationPoint);
			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}
		#endregion

		/// <summary>
		/// Converts one attribute's text to its typed value by name and returns it boxed: Guid,
		/// string, bool, byte[] or long. Product names are checked before the delegate. Conversion
		/// errors throw rather than returning false. For example, RevisionsEnabled with "1" gives a
		/// boxed true.
		/// </summary>
		public override bool TryGetValue(String attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			if (attributeName == SoftwareProduct.UpgradeCodeAttributeName)
			{
				value = XmlConvert.ToGuid(attributeValue);
				return true;
			}
			if (attributeName == SoftwareProduct.PathAttributeName)
			{
				value = attributeValue;
				return true;
			}
			if (attributeName == SoftwareProduct.IsRelativePathAttributeName)
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}
			if (attributeName == SoftwareProduct.AllowMajorStartAtZeroAttributeName)
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}
			if (attributeName == SoftwareProduct.RevisionsEnabledAttributeName)
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}
			if (attributeName == SoftwareProduct.ClientAppIconAttributeName)
			{
				value = Convert.FromBase64String(attributeValue);
				return true;
			}
			if (attributeName == SoftwareProduct.ServerAppIconAttributeName)
			{
				value = Convert.FromBase64String(attributeValue);
				return true;
			}
			if (attributeName == SoftwareProduct.ClientAppFlavourIconAttributeName)
			{
				value = Convert.FromBase64String(attributeValue);
				return true;
			}
			if (attributeName == SoftwareProduct.ClientAppFlavourAttributeName)
			{
				value = attributeValue;
				return true;
			}
			if (attributeName == SoftwareProduct.LicenseFileAttributeName)
			{
				value = Convert.FromBase64String(attributeValue);
				return true;
			}
			if (attributeName == SoftwareProduct.LicenseFirmCodeAttributeName)
			{
				value = XmlConvert.ToInt64(attributeValue);
				return true;
			}
			if (attributeName == SoftwareProduct.WebClientAppFlavourAttributeName)
			{
				value = attributeValue;
				return true;
			}
			if (attributeName == SoftwareProduct.AndroidAppFlavourAttributeName)
			{
				value = attributeValue;
				return true;
			}
			if (attributeName == SoftwareProduct.SignCertificateAttributeName)
			{
				value = Convert.FromBase64String(attributeValue);
				return true;
			}
			if (attributeName == SoftwareProduct.LicenseFileENAttributeName)
			{
				value = Convert.FromBase64String(attributeValue);
				return true;
			}
			if (attributeName == SoftwareProduct.WixDialogBackgroundAttributeName)
			{
				value = Convert.FromBase64String(attributeValue);
				return true;
			}
			if (attributeName == SoftwareProduct.WixTopBannerAttributeName)
			{
				value = Convert.FromBase64String(attributeValue);
				return true;
			}
			// Names the product does not know go to the delegate, and value is whatever the
			// delegate assigns to its out parameter.
			if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// The SoftwareProductRevisionPointId of the latest revision is used when one exists.
		/// Without any revision, the result comes from the base implementation.
		/// </summary>
		public override long GetLastRevisionId(SoftwareProduct entity, ImportContext context)
		{
			var revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
				return revision.SoftwareProductRevisionPointId;
			}
			return base.GetLastRevisionId(entity, context);
		}

		/// <summary>
		/// Runs only when the import mode is not Copy and conflicts are resolved by AutomaticMerge.
		/// In that case every deleted SoftwareProduct revision for the target project is registered
		/// in ImportInformation. Each one gets an identifier built from the product id and revision
		/// point id, with empty uuid, ouid and cuid strings.
		/// </summary>
		public override void Initialize(ImportContextBase context)
		{
			if (context.Configuration.ImportMode != ImportMode.Copy && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.AutomaticMerge)
			{
				var deletedEntitiesList = SoftwareProductRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
				foreach (var revision in deletedEntitiesList)
				{
					var deletedEntity = new EntityRevisionImportIdentifier(typeof(SoftwareProduct), revision.SoftwareProductId, string.Empty, string.Empty, string.Empty, revision.SoftwareProductRevisionPointId);
					context.ImportInformation.AddDeletedEntity(deletedEntity);
				}
			}
		}

		#region Enumerations
		/// <summary>
		/// Only the delegate's reference names are listed, which matches GetReferences adding none.
		/// </summary>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			foreach (var referenceName in context.IElementImportInstance.GetReferenceNames(context))
			{
				yield return referenceName;
			}
		}

		/// <summary>
		/// Yields the 17 product attribute names in the same order UpdateAttributes handles them,
		/// followed by the delegate's names. The iterator is lazy, so the delegate is queried only
		/// when enumeration reaches that point.
		/// </summary>
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			yield return SoftwareProduct.UpgradeCodeAttributeName;
			yield return SoftwareProduct.PathAttributeName;
			yield return SoftwareProduct.IsRelativePathAttributeName;
			yield return SoftwareProduct.AllowMajorStartAtZeroAttributeName;
			yield return SoftwareProduct.RevisionsEnabledAttributeName;
			yield return SoftwareProduct.ClientAppIconAttributeName;
			yield return SoftwareProduct.ServerAppIconAttributeName;
			yield return SoftwareProduct.ClientAppFlavourIconAttributeName;
			yield return SoftwareProduct.ClientAppFlavourAttributeName;
			yield return SoftwareProduct.LicenseFileAttributeName;
			yield return SoftwareProduct.LicenseFirmCodeAttributeName;
			yield return SoftwareProduct.WebClientAppFlavourAttributeName;
			yield return SoftwareProduct.AndroidAppFlavourAttributeName;
			yield return SoftwareProduct.SignCertificateAttributeName;
			yield return SoftwareProduct.LicenseFileENAttributeName;
			yield return SoftwareProduct.WixDialogBackgroundAttributeName;
			yield return SoftwareProduct.WixTopBannerAttributeName;
			foreach (var attributeName in context.IElementImportInstance.GetAttributeNames(context))
			{
				yield return attributeName;
			}
		}

		/// <summary>
		/// Only the delegate's names are listed. Releases is not added here; it is merged through
		/// MergeChildCollection instead.
		/// </summary>
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			foreach (var singleChildCollection in context.IElementImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return singleChildCollection;
			}
		}

		/// <summary>
		/// Required references are reset only through the delegate, since the product defines none
		/// of its own.
		/// </summary>
		public override void ResetRequiredReferences(SoftwareProduct entity, ImportContext context)
		{
			context.IElementImportInstance.ResetRequiredReferences(entity, context);
		}

		/// <summary>
		/// Adds nothing to the base check, so no product attribute is ensured here beyond what
		/// GetAttributes already fills in.
		/// </summary>
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}

		#endregion

		#region Read children of children


		/// <summary>
		/// Loads the product by id and registers each Release as a child under ReleasesChildName.
		/// The identifier for each is built from the Release's runtime type, its entity identifier,
		/// and the uuid, ouid, cuid and deviance identifier taken from
		/// context.ReleaseImportInstance.
		/// </summary>
		private void ReadReleasesChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			SoftwareProduct entity = EntityManager.Load<SoftwareProduct>(entityIdentifier.Id, context);
			// The filter accepts every Release, so all of them are registered. An empty Releases
			// collection registers nothing.
			Func<Release, bool> filterForCurrentChildElementType = (childEntityInstance) => true;
			var childs = entity.Releases.Where(filterForCurrentChildElementType);
			foreach (var child in childs)
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, SoftwareProduct.ReleasesChildName, new EntityImportIdentifier(child.GetType(), EntityManager.GetIdentifier(child, context), context.ReleaseImportInstance.GetUuid(child, context), context.ReleaseImportInstance.GetOuid(child, context), context.ReleaseImportInstance.GetCuid(child, context), context.ReleaseImportInstance.GetDevianceEntityIdentifier(child, context)));
			}
		}

		#endregion

		#endregion
	}
}
