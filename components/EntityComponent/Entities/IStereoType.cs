/*
 * A stereotype that types elements and relationships: it owns property types, static events,
 * static properties and text snippets, can inherit from a super stereotype, and for relationships
 * names source and target stereotypes and role names. It belongs to an organization or a project
 * and is not an IElement, so it has its own identity fields.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IStereoType
    {
        public IStereoType()
        {
            // All seven lists start empty, so a new stereotype can be filled without null checks.
            ParentElementStereoTypeAggregations = new List<StereoTypeAggregation>();
            PropertyTypes = new List<IPropertyType>();
            RshipSourceStereoTypes = new List<IStereoType>();
            RshipTargetStereoTypes = new List<IStereoType>();
            StaticEvents = new List<IEventType>();
            StaticProperties = new List<StaticProperty>();
            TextSnippets = new List<TextSnippet>();
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual bool Abstract { get; set; }

        /// <summary>
        /// BuildIn is a long, while Abstract, Ordered, Selectable and Visible are bools.
        /// </summary>
        public virtual long BuildIn { get; set; }

        public virtual bool CalculatedPropertiesForAllInstancesActivated { get; set; }

        public virtual StereoTypeContextKind ContextKind { get; set; }

        public virtual DescriptionTemplate DescriptionTemplate { get; set; }

        public virtual byte[] Icon { get; set; }

        public virtual string InStepType { get; set; } = string.Empty;

        public virtual string Name { get; set; } = string.Empty;

        public virtual string ObjectiFType { get; set; } = string.Empty;

        public virtual bool Ordered { get; set; }

        /// <summary>
        /// Two separate parent references; nothing here requires exactly one of them.
        /// </summary>
        public virtual Organization ParentAsOrganization { get; set; }

        public virtual Project ParentAsProject { get; set; }

        public virtual IList<StereoTypeAggregation> ParentElementStereoTypeAggregations { get; set; }

        public virtual IList<IPropertyType> PropertyTypes { get; set; }

        public virtual string Rationale { get; set; }

        public virtual string RshipSourceRoleName { get; set; }

        /// <summary>
        /// A single source stereotype sits beside the RshipSourceStereoTypes list, and likewise
        /// RshipTargetStereotype beside RshipTargetStereoTypes; the class keeps no link between
        /// each single value and its list.
        /// </summary>
        public virtual IStereoType RshipSourceStereoType { get; set; }

        public virtual IList<IStereoType> RshipSourceStereoTypes { get; set; }

        public virtual string RshipTargetRoleName { get; set; }

        public virtual IList<IStereoType> RshipTargetStereoTypes { get; set; }

        public virtual IStereoType RshipTargetStereotype { get; set; }

        public virtual bool Selectable { get; set; }

        public virtual IList<IEventType> StaticEvents { get; set; }

        public virtual IList<StaticProperty> StaticProperties { get; set; }

        /// <summary>
        /// Self-reference for inheritance; the class does not check for cycles.
        /// </summary>
        public virtual IStereoType SuperStereotype { get; set; }

        public virtual IList<TextSnippet> TextSnippets { get; set; }

        public virtual bool Visible { get; set; }
    }
}
