/*
 * Exports a SoftwareProduct entity to XMI, building on the element exporter held in
 * context.IElementExportInstance and adding the product's own attributes and its Releases
 * collection. Export runs in phases that share state through the context: MarkChildren collects
 * the releases, marks each for export through its own exporter and records it under the "Releases"
 * key, and WriteXmiObjectElements later reads those recorded identifiers back and has each
 * release's exporter write it as a nested element. Product attributes follow the element
 * exporter's attributes, with optional ones filtered by ExportProperty. Identifiers come from the
 * element exporter, while the last revision id is looked up through the NHibernate session.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using ExportContext = Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ExportContext;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    ///<summary>Used to serialize entity SoftwareProduct.</summary>
    public class SoftwareProductExport : EntityExportBase<SoftwareProduct, ExportContext>
    {
        #region Class / Member Variables
        #endregion Class / Member Variables

        #region Construction
        #endregion Construction

        #region Serialization Methods.

        public override void WriteXmiValueAttributes(SoftwareProduct entity, XmlWriter writer, ExportContext context)
        {
            // The element exporter's attributes are written first, so the product attributes below
            // follow them on the same XML element.
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
            //Not needed since it has no parent
            writer.WriteAttributeString("UpgradeCode", XmlConvert.ToString(entity.UpgradeCode));
            // Each optional attribute needs both ExportProperty to allow the named property and a
            // non-null value; a null Path is left out rather than written as an empty attribute.
            if (ExportProperty("Path", context) && entity.Path != null)
            {
                writer.WriteAttributeString("Path", entity.Path);
            }
            // UpgradeCode above and these three flags are written on every export without an
            // ExportProperty check; XmlConvert renders a boolean as "true" or "false".
            writer.WriteAttributeString("IsRelativePath", XmlConvert.ToString(entity.IsRelativePath));
            writer.WriteAttributeString("AllowMajorStartAtZero", XmlConvert.ToString(entity.AllowMajorStartAtZero));
            writer.WriteAttributeString("RevisionsEnabled", XmlConvert.ToString(entity.RevisionsEnabled));
            // Byte-array properties such as icons, license files, the certificate and installer
            // images are written as Base64 text inside the attribute, so three bytes become four
            // characters and an empty array gives an empty attribute value.
            if (ExportProperty("ClientAppIcon", context) && entity.ClientAppIcon != null)
            {
                writer.WriteAttributeString("ClientAppIcon", Convert.ToBase64String(entity.ClientAppIcon));
            }
            if (ExportProperty("ServerAppIcon", context) && entity.ServerAppIcon != null)
            {
                writer.WriteAttributeString("ServerAppIcon", Convert.ToBase64String(entity.ServerAppIcon));
            }
            if (ExportProperty("ClientAppFlavourIcon", context) && entity.ClientAppFlavourIcon != null)
            {
                writer.WriteAttributeString("ClientAppFlavourIcon", Convert.ToBase64String(entity.ClientAppFlavourIcon));
            }
            if (ExportProperty("ClientAppFlavour", context) && entity.ClientAppFlavour != null)
            {
                writer.WriteAttributeString("ClientAppFlavour", entity.ClientAppFlavour);
            }
            if (ExportProperty("LicenseFile", context) && entity.LicenseFile != null)
            {
                writer.WriteAttributeString("LicenseFile", Convert.ToBase64String(entity.LicenseFile));
            }
            // LicenseFirmCode is a nullable value, so even when the property is allowed, no
            // attribute is written unless it holds a value.
            if (ExportProperty("LicenseFirmCode", context))
            {
                if (entity.LicenseFirmCode.HasValue)
                {
                    writer.WriteAttributeString("LicenseFirmCode", XmlConvert.ToString(entity.LicenseFirmCode.Value));
                }
            }
            if (ExportProperty("WebClientAppFlavour", context) && entity.WebClientAppFlavour != null)
            {
                writer.WriteAttributeString("WebClientAppFlavour", entity.WebClientAppFlavour);
            }
            if (ExportProperty("AndroidAppFlavour", context) && entity.AndroidAppFlavour != null)
            {
                writer.WriteAttributeString("AndroidAppFlavour", entity.AndroidAppFlavour);
            }
            if (ExportProperty("SignCertificate", context) && entity.SignCertificate != null)
            {
                writer.WriteAttributeString("SignCertificate", Convert.ToBase64String(entity.SignCertificate));
            }
            if (ExportProperty("LicenseFileEN", context) && entity.LicenseFileEN != null)
            {
                writer.WriteAttributeString("LicenseFileEN", Convert.ToBase64String(entity.LicenseFileEN));
            }
            if (ExportProperty("WixDialogBackground", context) && entity.WixDialogBackground != null)
            {
                writer.WriteAttributeString("WixDialogBackground", Convert.ToBase64String(entity.WixDialogBackground));
            }
            if (ExportProperty("WixTopBanner", context) && entity.WixTopBanner != null)
            {
                writer.WriteAttributeString("WixTopBanner", Convert.ToBase64String(entity.WixTopBanner));
            }
        }

        public override void WriteXmiReferenceAttributes(SoftwareProduct entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            //Not needed since it has no parent
        }

        public override void WriteFileStreamReferences(SoftwareProduct entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
            //Not needed since it has no parent
        }

        public override void WriteFileStreams(SoftwareProduct entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
            //Not needed since it has no parent
        }

        public override void WriteXmiObjectElements(SoftwareProduct entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // Releases are written after the element exporter's nested elements, in the order
            // GetMarkedChildrenIdentifiers returns them.
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
            //Not needed since it has no parent
            foreach (EntityIdentifier childReleasesEntityIdentifier in base.GetMarkedChildrenIdentifiers(entityIdentifier, "Releases", context))
            {
                // Each release is written by the exporter chosen from its recorded type, with
                // "Releases" as the role name; this loop only sees identifiers recorded under
                // "Releases", which in this class happens in MarkChildren, so MarkChildren has to
                // run first.
                context.GetExporterInstance(childReleasesEntityIdentifier.Type).
                    Write(childReleasesEntityIdentifier, "Releases", writer, context);
            }

        }

        public override void MarkDependencies(SoftwareProduct entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Only the element exporter marks dependencies; releases enter the export through
            // MarkChildren instead.
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        public override void MarkChildren(SoftwareProduct entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
            // GetChildReleasesIdentifiers has already dropped excluded releases, so every
            // identifier reaching this loop is marked and recorded.
            foreach (EntityIdentifier childReleasesEntityIdentifier in GetChildReleasesIdentifiers(entity, context))
            {
                // Marks the release through its own exporter using the variant that takes its
                // children too, then records it with AddMarkedChildEntity so
                // WriteXmiObjectElements can find it under the same "Releases" key.
                context.GetExporterInstance(childReleasesEntityIdentifier.Type).
                    MarkForExportWithChildren(childReleasesEntityIdentifier, context);
                base.AddMarkedChildEntity(entityIdentifier, "Releases", childReleasesEntityIdentifier, context);
            }
        }

        /// <summary>
        /// Uuid, Ouid and Cuid are returned unchanged from the element exporter.
        /// </summary>
        public override string GetUuid(SoftwareProduct entity, ExportContext context)
        {
            //Return as normal property attribute
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        // child entity stuff...(begin)
        public override string GetOuid(SoftwareProduct entity, ExportContext context)
        {
            //Return as normal property attribute
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(SoftwareProduct entity, ExportContext context)
        {
            //Return as normal property attribute
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Returns the SoftwareProductRevisionPointId of the revision GetLastRevision finds in the
        /// context's NHibernate session, or -1 when that lookup returns null; a product whose last
        /// revision has point id 7 yields 7.
        /// </summary>
        public override long GetLastRevisionId(SoftwareProduct entity, ExportContext context)
        {
            EntityRevisions.SoftwareProductRevision softwareProductRevision =
            EntityRevisions.SoftwareProductRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
            return softwareProductRevision == null ? -1 : softwareProductRevision.
                SoftwareProductRevisionPointId;
        }
        /// <summary>
        /// Builds identifiers for the releases to export, or returns none at all when
        /// ExportChildEntities turns off the "Releases" collection for this product.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildReleasesIdentifiers(SoftwareProduct entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "Releases", context))
                return Enumerable.Empty<EntityIdentifier>();
            // The filter accepts every release, so selection rests on the IgnoreChildByExport
            // check below.
            Func<Release, bool> filter = childEntityInstance => true;
            Collection<EntityIdentifier> collection = new Collection<EntityIdentifier>();
            foreach (Release childEntityInstance in entity.Releases.Where(filter))
            {
                // A release is skipped when the context ignores its Id under the
                // "SoftwareProduct.Releases" key; with Id 5 ignored, releases 4, 5 and 6 yield
                // identifiers only for 4 and 6.
                if (context.IgnoreChildByExport("SoftwareProduct.Releases",childEntityInstance.Id)) continue;
                // The identifier pairs the release's runtime type with the id from EntityManager,
                // and that type is what GetExporterInstance later uses to pick the release's
                // exporter.
                EntityIdentifier entityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                collection.Add(entityIdentifier);
            }
            // A filled collection is returned rather than a lazy sequence, so the releases are
            // enumerated and the ignore checks run once, here.
            return collection;
        }
        // child entity stuff...(end)

        #endregion Serialization Methods.
    }
}
