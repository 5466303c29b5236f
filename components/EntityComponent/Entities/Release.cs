/*
 * Release entity of a SoftwareProduct. It holds version numbers, product codes, license product
 * codes, a path, and lists of component references, dev template references, patches, production
 * snapshots and updates. It can refer to other releases through ExtendedRelease and
 * ExtendingRelease, and to an Update through ExtendedUpdate.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class Release
    {
        /// <summary>
        /// All five lists are created empty here; single references such as SoftwareProduct and
        /// ExtendedRelease stay null.
        /// </summary>
        public Release()
        {
            ComponentReferences = new List<ComponentReference>();
            DevTemplateReferences = new List<DevTemplateReference>();
            Patches = new List<Patch>();
            ProductionSnapshots = new List<ProductionSnapshot>();
            Updates = new List<Update>();
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual string BatchFilePath { get; set; }

        /// <summary>
        /// Client and server codes are non-nullable Guids while WebClientProductCode is nullable,
        /// so only the web-client code can be absent; the license product codes are separate
        /// nullable longs.
        /// </summary>
        public virtual Guid ClientProductCode { get; set; }

        public virtual IList<ComponentReference> ComponentReferences { get; set; }

        public virtual IList<DevTemplateReference> DevTemplateReferences { get; set; }

        /// <summary>
        /// ExtendedRelease and ExtendingRelease are independent references; setting one on a
        /// release sets nothing on the other release.
        /// </summary>
        public virtual Release ExtendedRelease { get; set; }

        public virtual Update ExtendedUpdate { get; set; }

        public virtual Release ExtendingRelease { get; set; }

        public virtual bool IsMajorRelease { get; set; }

        public virtual bool IsRelativePath { get; set; }

        public virtual long? LicenseClientProductCode { get; set; }

        public virtual long? LicenseServerProductCode { get; set; }

        public virtual long? LicenseWebClientProductCode { get; set; }

        /// <summary>
        /// Major and minor numbers are both nullable, so a release may carry neither.
        /// </summary>
        public virtual long? MajorVersion { get; set; }

        public virtual long? MinorVersion { get; set; }

        public virtual string Name { get; set; } = string.Empty;

        public virtual IList<Patch> Patches { get; set; }

        public virtual string Path { get; set; }

        public virtual IList<ProductionSnapshot> ProductionSnapshots { get; set; }

        public virtual Guid ServerProductCode { get; set; }

        public virtual SoftwareProduct SoftwareProduct { get; set; }

        public virtual long? TempDefaultBuildTime { get; set; }

        public virtual IList<Update> Updates { get; set; }

        public virtual Guid? WebClientProductCode { get; set; }
    }
}
