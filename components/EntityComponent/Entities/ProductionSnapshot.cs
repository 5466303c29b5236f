/*
 * Holds what a production snapshot produced: text for the component and template images, a system
 * export, and six Wix installer and patch values for client, server and web client. It links to a
 * patch, a release and an update. The byte arrays live in a separate ProductionSnapshotBinary that
 * refers back to this object. IsFullExport is nullable, so null stays distinct from both true and
 * false.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ProductionSnapshot
    {
        public ProductionSnapshot()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual string ComponentImage { get; set; }

        public virtual bool? IsFullExport { get; set; }

        public virtual Patch Patch { get; set; }

        public virtual ProductionSnapshotBinary ProductionSnapshotBinary { get; set; }

        public virtual Release Release { get; set; }

        public virtual string SystemExport { get; set; }

        public virtual string TemplateImage { get; set; }

        public virtual Update Update { get; set; }

        public virtual string WixClientInstallerFile { get; set; }

        public virtual string WixClientPatchFile { get; set; }

        public virtual string WixServerInstallerFile { get; set; }

        public virtual string WixServerPatchFile { get; set; }

        public virtual string WixWebClientInstallerFile { get; set; }

        public virtual string WixWebClientPatchFile { get; set; }
    }
}
