/*
 * A parameter of an extension with a name, type, flags and a value held in one of three nullable
 * slots: ValueAsBool, ValueAsDouble and ValueAsString. The class does not tie the slot in use to
 * Type, so several slots can hold values at the same time.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ExtensionParameter
    {
        public ExtensionParameter()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual Extension Extension { get; set; }

        public virtual bool IsBuiltIn { get; set; }

        public virtual bool IsDynamic { get; set; }

        public virtual bool IsRequired { get; set; }

        public virtual string Name { get; set; } = string.Empty;

        public virtual string SemanticName { get; set; }

        public virtual ExtensionParameterType Type { get; set; }

        public virtual bool? ValueAsBool { get; set; }

        public virtual double? ValueAsDouble { get; set; }

        public virtual string ValueAsString { get; set; }
    }
}
