/*
 * Describes one configured task: its name, type name, start time, end time, last execution,
 * interval, disabled flag and error log, plus an extended configuration kept as text in
 * ExtendedTaskConfigurationAsXml. It also references a context element, organization, project,
 * extension and document template. Start is a plain DateTime, while End and LastExecution are
 * nullable, so only those two can be left unset. Every string property starts empty. Organization
 * and Project each keep a list of these configurations.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ObjectifTaskConfiguration
    {
        public ObjectifTaskConfiguration()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual IElement ContextElement { get; set; }

        public virtual bool Disabled { get; set; }

        public virtual DateTime? End { get; set; }

        public virtual string ErrorLog { get; set; } = string.Empty;

        public virtual Extension ExecutedExtension { get; set; }

        public virtual string ExtendedTaskConfigurationAsXml { get; set; } = string.Empty;

        public virtual AvailableDocumentTemplateForStereotype GeneratedDocumentTemplate { get; set; }

        public virtual TaskInterval Interval { get; set; }

        public virtual DateTime? LastExecution { get; set; }

        public virtual string Name { get; set; } = string.Empty;

        public virtual Organization Organization { get; set; }

        public virtual Project Project { get; set; }

        public virtual DateTime Start { get; set; }

        public virtual string TaskTypeFullName { get; set; } = string.Empty;
    }
}
