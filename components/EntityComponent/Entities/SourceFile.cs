/*
 * Element that carries a code page value and a list of file items; the constructor starts the list
 * empty rather than null.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class SourceFile : IElement
    {
        public SourceFile()
        {
            SourceFileItems = new List<FileItem>();
        }

        public virtual long CodePage { get; set; }

        public virtual IList<FileItem> SourceFileItems { get; set; }
    }
}
