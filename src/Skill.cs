/*
 * Holds one skill definition read from a dictionary: its id, description, type, happen rates, and
 * effect rate with its description. Initialize fills each property with a single GetValue call.
 */
namespace Lorderix
{
    public class Skill : Entity
    {
        private static class ValueKey
        {
            public const string Id = "id";
            public const string Description = "description";
            public const string SkillTypeId = "skill_type_id";
            public const string HappenRate = "happen_rate";
            public const string HappenRateMax = "happen_rate_max";
            public const string HappenRateStepByLevel = "happen_rate_step_by_level";
            public const string EffectRate = "effect_rate";
            public const string EffectRateDescription = "effect_rate_description";
        }

        public int Id { get; private set; }
        public string Description { get; private set; }
        public int SkillTypeId { get; private set; }
        /// <summary>
        /// HappenRate, HappenRateMax and the step value are plain ints. Nothing here combines them
        /// or caps HappenRate at HappenRateMax.
        /// </summary>
        public int HappenRate { get; private set; }
        public int HappenRateMax { get; private set; }
        /// <summary>
        /// This property is filled from the happen_rate_step_by_level key, so the property name and
        /// the key differ. Keep that in mind when renaming either one.
        /// </summary>
        public int HappenRateMaxStepByLevel { get; private set; }
        public int EffectRate { get; private set; }
        public string EffectRateDescription { get; private set; }

        public override void Initialize(System.Collections.Generic.Dictionary<string, object> dictionary)
        {
            Id = dictionary.GetValue<int>(ValueKey.Id);
            Description = dictionary.GetValue<string>(ValueKey.Description);
            SkillTypeId = dictionary.GetValue<int>(ValueKey.SkillTypeId);
            HappenRate = dictionary.GetValue<int>(ValueKey.HappenRate);
            HappenRateMax = dictionary.GetValue<int>(ValueKey.HappenRateMax);
            HappenRateMaxStepByLevel = dictionary.GetValue<int>(ValueKey.HappenRateStepByLevel);
            EffectRate = dictionary.GetValue<int>(ValueKey.EffectRate);
            EffectRateDescription = dictionary.GetValue<string>(ValueKey.EffectRateDescription);
        }
    }
}
