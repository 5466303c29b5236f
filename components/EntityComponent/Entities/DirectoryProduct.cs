/*
 * Element describing a directory with a creation date, a description and an upload size limit;
 * MaxFileSize is nullable, so null means no size is given.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class DirectoryProduct : IElement
    {
        public DirectoryProduct()
        {
        }

        public virtual DateTime CreationDate { get; set; }

        public virtual string DirectoryDescription { get; set; }

        public virtual double? MaxFileSize { get; set; }

        public virtual UploadFileSizeLimit UploadFileSizeLimit { get; set; }
    }
}
