/*
 * Holds a card ability's id, name and timestamps, copied from a string-keyed dictionary in
 * Initialize. Initialize then hands the same dictionary to the AfterInitialize hook for
 * subclass-specific fields.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
    public class CardAbilityBase : Entity
    {
        public CardAbilityBase()
        {
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
        public DateTime CreatedAt { get; private set; }
        public DateTime UpdatedAt { get; private set; }

        public override void Initialize(Dictionary<string, object> dictionary)
        {
            Id = dictionary.GetValue<int>(ValueKey.Id);
            Name = dictionary.GetValue<string>(ValueKey.Name);
            CreatedAt = dictionary.GetValue<DateTime>(ValueKey.CreatedAt);
            UpdatedAt = dictionary.GetValue<DateTime>(ValueKey.UpdatedAt);
            // Last step, so a subclass override can use Id and Name already set.
            AfterInitialize(dictionary);
        }

        protected virtual void AfterInitialize(Dictionary<string, object> dictionary)
        {
        }

        /// <summary>
        /// Protected so subclasses read extra entries with the same naming scheme.
        /// </summary>
        protected static class ValueKey
        {
            public const string Id = "id";
            public const string Name = "name";
            public const string CreatedAt = "created_at";
            public const string UpdatedAt = "updated_at";
        }
    }
}
