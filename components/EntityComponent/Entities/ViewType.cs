/*
 * Describes a view type of a component by name, fully qualified name, type text and view guid. It
 * holds its attributes, command types, paths, child compositions and extension links.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ViewType
    {
        public ViewType()
        {
            // All five lists start empty, so the model can be built by adding entries.
            ChildViewTypeCompositions = new List<ViewTypeComposition>();
            CommandTypes = new List<ViewCommandType>();
            ExtendedViewTypes = new List<ViewTypeExtension>();
            ViewAttributes = new List<ViewAttribute>();
            ViewTypePaths = new List<ViewTypePath>();
        }

        public virtual long Id { get; set; }

        /// <summary>
        /// Holds compositions in which this view type is the parent; each ViewTypeComposition names
        /// both a parent and a child view type.
        /// </summary>
        public virtual IList<ViewTypeComposition> ChildViewTypeCompositions { get; set; }

        public virtual IList<ViewCommandType> CommandTypes { get; set; }

        public virtual Component Component { get; set; }

        /// <summary>
        /// Each ViewTypeExtension names both an extended and an extending view type; which side
        /// this list collects is set by the mapping, not here.
        /// </summary>
        public virtual IList<ViewTypeExtension> ExtendedViewTypes { get; set; }

        public virtual string FullyQualifiedName { get; set; } = string.Empty;

        public virtual bool IsProfileRelevant { get; set; }

        public virtual string Name { get; set; } = string.Empty;

        public virtual string Type { get; set; } = string.Empty;

        public virtual IList<ViewAttribute> ViewAttributes { get; set; }

        public virtual IList<ViewTypePath> ViewTypePaths { get; set; }

        public virtual Guid ViewUuid { get; set; }
    }
}
