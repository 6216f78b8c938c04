using System;
using System.Collections.ObjectModel;

namespace IxtaTix.ObjectModel.Framework
{
    /// <summary>
    /// The messages gathered by validation, upgrade, import and export: each one a text, the area
    /// it came from, its level and the entity it is about. Sections validate in parallel into one
    /// collection, so adding is thread-safe.
    /// </summary>
    public class ValidationItemCollection : Collection<ValidationError>
    {
        private readonly object syncRoot = new object();

        protected override void InsertItem(int index, ValidationError item)
        {
            lock (this.syncRoot)
            {
                base.InsertItem(Math.Min(index, this.Count), item);
            }
        }
    }

    public class ValidationError
    {
        public ValidationError(string message, string source, ErrorLevel errorLevel)
            : this(message, source, errorLevel, null)
        {
        }

        /// <summary>
        /// item is what the message is about: usually an entity, sometimes another object.
        /// </summary>
        public ValidationError(string message, string source, ErrorLevel errorLevel, object item)
        {
            this.Message = message;
            this.Source = source;
            this.ErrorLevel = errorLevel;
            this.Item = item;
        }

        public string Message { get; set; }

        /// <summary>
        /// The message text, under the name some callers use.
        /// </summary>
        public string Description
        {
            get { return this.Message; }
            set { this.Message = value; }
        }

        public string Source { get; set; }

        public ErrorLevel ErrorLevel { get; set; }

        /// <summary>
        /// What the message is about; null when it concerns nothing in particular.
        /// </summary>
        public object Item { get; set; }

        /// <summary>
        /// The entity the message is about; null when it concerns no single entity.
        /// </summary>
        public EntityBase Entity
        {
            get { return this.Item as EntityBase; }
            set { this.Item = value; }
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(this.Source) ? this.Message : this.Source + ": " + this.Message;
        }
    }

    public class ValidationErrorEventArgs : EventArgs
    {
        public ValidationErrorEventArgs(ValidationError item)
        {
            this.Item = item;
        }

        public ValidationError Item { get; private set; }
    }

    /// <summary>
    /// One back-reference: the entity and property whose value names another entity. Reference
    /// lists are walked as validation items, so it is one.
    /// </summary>
    public class ReferencedItem : ValidationError
    {
        public ReferencedItem(string description, EntityBase entity, EntityProperty property)
            : base(description, property?.PropertyName, ErrorLevel.Informational, entity)
        {
            this.Property = property;
        }

        public EntityProperty Property { get; private set; }
    }

    /// <summary>
    /// Marks an entity class whose instances are kept in the entity cache, so references to them
    /// by GUID resolve.
    /// </summary>
    public interface ICacheable
    {
    }

    /// <summary>
    /// Marks an entity class whose instances (and subtrees) stay out of the entity cache and hold
    /// no back-references.
    /// </summary>
    public interface INotCacheable
    {
    }
}
