/*
 * A package element carrying path, language, namespace and project flags, a list of features and
 * upload size settings.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IPackage : IElement
    {
        public IPackage()
        {
            // Features starts as an empty list.
            Features = new List<DevelopmentTemplate>();
        }

        public virtual string AssignedLanguage { get; set; }

        public virtual long Color { get; set; }

        public virtual IList<DevelopmentTemplate> Features { get; set; }

        public virtual bool IsRelativePath { get; set; }

        /// <summary>
        /// Nullable, so null means no size is stored; nothing here relates it to
        /// UploadFileSizeLimit.
        /// </summary>
        public virtual double? MaxFileSize { get; set; }

        public virtual bool NameSpace { get; set; }

        public virtual string Note { get; set; }

        public virtual PackageSortKind PackageSortKind { get; set; }

        public virtual string ParserConfiguration { get; set; }

        /// <summary>
        /// Stored as plain text; IsRelativePath is only a flag beside it, and nothing here resolves
        /// the path.
        /// </summary>
        public virtual string Path { get; set; }

        public virtual bool Project { get; set; }

        public virtual bool Public { get; set; }

        public virtual DirectoryProduct SolutionDirectory { get; set; }

        public virtual string TechnicalName { get; set; } = string.Empty;

        public virtual UploadFileSizeLimit UploadFileSizeLimit { get; set; }
    }
}
