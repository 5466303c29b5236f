/*
 * Element describing an extension: its main script file, request and response schemas, parameters,
 * stereotype links, context filter, required access kind and optional timeouts. The constructor
 * sets ExtensionParameters and StereoTypeExtensionRships to empty lists, so both can be added to
 * on a new instance.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class Extension : IElement
    {
        public Extension()
        {
            ExtensionParameters = new List<ExtensionParameter>();
            StereoTypeExtensionRships = new List<StereotypeExtensionRship>();
        }

        public virtual string ContextFilter { get; set; }

        public virtual IStereoType ContextStereoType { get; set; }

        public virtual string Description { get; set; }

        public virtual string EntityOrWrapperType { get; set; } = string.Empty;

        /// <summary>
        /// Nullable, like both file product timeouts, so null means no timeout value is stored;
        /// this class does not fix the unit.
        /// </summary>
        public virtual long? ExecutionTimeout { get; set; }

        public virtual IList<ExtensionParameter> ExtensionParameters { get; set; }

        public virtual long? FileProductDownloadTimeout { get; set; }

        public virtual long? FileProductUploadTimeout { get; set; }

        public virtual FileProduct MainScript { get; set; }

        public virtual ExtensionSchema RequestSchema { get; set; }

        public virtual AccessKind RequiredAccessRights { get; set; }

        public virtual ExtensionSchema ResponseSchema { get; set; }

        public virtual IList<StereotypeExtensionRship> StereoTypeExtensionRships { get; set; }
    }
}
