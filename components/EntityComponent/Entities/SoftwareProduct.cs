/*
 * Software product element that owns a list of releases plus the settings and binary assets for
 * packaging it. These include app flavours for client, web client and Android, icons, license
 * files, a signing certificate, installer images, an upgrade code and a license firm code. The
 * AttributeName and ChildName constants give a string name for every property.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class SoftwareProduct : IElement
    {
        /// <summary>
        /// Releases starts empty; every byte-array asset stays null until assigned.
        /// </summary>
        public SoftwareProduct()
        {
            Releases = new List<Release>();
        }

        public virtual bool AllowMajorStartAtZero { get; set; }

        public virtual string AndroidAppFlavour { get; set; }

        public virtual string ClientAppFlavour { get; set; }

        /// <summary>
        /// Binary assets are held whole in memory as byte arrays, and no format is checked here.
        /// </summary>
        public virtual byte[] ClientAppFlavourIcon { get; set; }

        public virtual byte[] ClientAppIcon { get; set; }

        public virtual bool IsRelativePath { get; set; }

        public virtual byte[] LicenseFile { get; set; }

        public virtual byte[] LicenseFileEN { get; set; }

        public virtual long? LicenseFirmCode { get; set; }

        public virtual string Path { get; set; }

        public virtual IList<Release> Releases { get; set; }

        public virtual bool RevisionsEnabled { get; set; }

        public virtual byte[] ServerAppIcon { get; set; }

        public virtual byte[] SignCertificate { get; set; }

        /// <summary>
        /// Non-nullable, unlike the nullable LicenseFirmCode, so it always holds some Guid value.
        /// </summary>
        public virtual Guid UpgradeCode { get; set; }

        public virtual string WebClientAppFlavour { get; set; }

        public virtual byte[] WixDialogBackground { get; set; }

        public virtual byte[] WixTopBanner { get; set; }

        /// <summary>
        /// Each constant equals its property name, with the AttributeName suffix for scalar and
        /// binary properties and ChildName for the Releases collection; renaming a property
        /// requires updating its constant.
        /// </summary>
        public const string AllowMajorStartAtZeroAttributeName = "AllowMajorStartAtZero";
        public const string AndroidAppFlavourAttributeName = "AndroidAppFlavour";
        public const string ClientAppFlavourAttributeName = "ClientAppFlavour";
        public const string ClientAppFlavourIconAttributeName = "ClientAppFlavourIcon";
        public const string ClientAppIconAttributeName = "ClientAppIcon";
        public const string IsRelativePathAttributeName = "IsRelativePath";
        public const string LicenseFileAttributeName = "LicenseFile";
        public const string LicenseFileENAttributeName = "LicenseFileEN";
        public const string LicenseFirmCodeAttributeName = "LicenseFirmCode";
        public const string PathAttributeName = "Path";
        public const string ReleasesChildName = "Releases";
        public const string RevisionsEnabledAttributeName = "RevisionsEnabled";
        public const string ServerAppIconAttributeName = "ServerAppIcon";
        public const string SignCertificateAttributeName = "SignCertificate";
        public const string UpgradeCodeAttributeName = "UpgradeCode";
        public const string WebClientAppFlavourAttributeName = "WebClientAppFlavour";
        public const string WixDialogBackgroundAttributeName = "WixDialogBackground";
        public const string WixTopBannerAttributeName = "WixTopBanner";
    }
}
