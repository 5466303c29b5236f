/*
 * Holds one mail's addresses, subject, body, priority, receive protocol and read flag as settable
 * properties. Most properties are paired with a nested static class whose Name constant is that
 * property's name. Each Name constant comes from nameof, so it is a compile-time string that
 * follows a rename of the property. Code that refers to a property by string can use these
 * constants instead of literals. Every property is virtual, so a subclass can override any of
 * them.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class Mail : IElement
    {
        public Mail()
        {
        }

        /// <summary>
        /// Bcc, CC and MessageId have no initializer and start as null. Body, From, Subject,
        /// ThreadTopic and To start as empty strings, so code reading a new instance must allow for
        /// both.
        /// </summary>
        public virtual string Bcc { get; set; }

        public virtual string Body { get; set; } = string.Empty;

        public virtual string CC { get; set; }

        public virtual string From { get; set; } = string.Empty;

        /// <summary>
        /// Enum-typed properties start at the enum's zero value until they are set.
        /// </summary>
        public virtual MailPriority MailPriority { get; set; }

        public virtual MailReceiveProtocolKind MailReceiveProtocol { get; set; }

        public virtual string MessageId { get; set; }

        /// <summary>
        /// A new instance starts with a null receive time, and Seen starts as false.
        /// </summary>
        public virtual DateTime? ReceiveDateTime { get; set; }

        public virtual bool Seen { get; set; }

        public virtual string Subject { get; set; } = string.Empty;

        public virtual string ThreadTopic { get; set; } = string.Empty;

        public virtual string To { get; set; } = string.Empty;

        /// <summary>Describes the Subject property.</summary>
        public static class SubjectPropertyDescriptor
        {
            /// <summary>
            /// Being a const, this value is copied into calling assemblies when they compile, so a
            /// rename here takes effect there only after they are rebuilt.
            /// </summary>
            public const string Name = nameof(Mail.Subject);
        }

        /// <summary>Describes the Body property.</summary>
        public static class BodyPropertyDescriptor
        {
            public const string Name = nameof(Mail.Body);
        }

        /// <summary>Describes the To property.</summary>
        public static class ToPropertyDescriptor
        {
            public const string Name = nameof(Mail.To);
        }

        /// <summary>Describes the CC property.</summary>
        public static class CCPropertyDescriptor
        {
            public const string Name = nameof(Mail.CC);
        }

        /// <summary>Describes the Bcc property.</summary>
        public static class BccPropertyDescriptor
        {
            public const string Name = nameof(Mail.Bcc);
        }

        /// <summary>Describes the From property.</summary>
        public static class FromPropertyDescriptor
        {
            public const string Name = nameof(Mail.From);
        }

        /// <summary>Describes the MailPriority property.</summary>
        public static class MailPriorityPropertyDescriptor
        {
            public const string Name = nameof(Mail.MailPriority);
        }

        /// <summary>Describes the ReceiveDateTime property.</summary>
        public static class ReceiveDateTimePropertyDescriptor
        {
            public const string Name = nameof(Mail.ReceiveDateTime);
        }

        /// <summary>Describes the ThreadTopic property.</summary>
        public static class ThreadTopicPropertyDescriptor
        {
            public const string Name = nameof(Mail.ThreadTopic);
        }

        /// <summary>Describes the MessageId property.</summary>
        public static class MessageIdPropertyDescriptor
        {
            public const string Name = nameof(Mail.MessageId);
        }

        /// <summary>Describes the Seen property.</summary>
        public static class SeenPropertyDescriptor
        {
            public const string Name = nameof(Mail.Seen);
        }

        /// <summary>Describes the MailReceiveProtocol property.</summary>
        public static class MailReceiveProtocolPropertyDescriptor
        {
            public const string Name = nameof(Mail.MailReceiveProtocol);
        }
    }
}
