/*
 * Turns a mission's result dictionary into typed fields: hp before and after, the battle cards
 * with their ability ids and powers, skill texts and flags, dress and advantage data, and
 * animation key frames. Initialize reads every field in one pass. Nested objects go through
 * ConvertToList or KeyFrame.Create, and maps with string keys are rebuilt with integer keys.
 * Succeeded is computed from AfterHp alone, so it means something only after Initialize has run.
 */
using System.Linq;

namespace Lorderix
{
    public class MissionResult : Entity
    {
        private static class ValueKey
        {
            public const string BeforeHp = "before_hp";
            public const string AfterHp = "after_hp";
            public const string Cards = "cards";
            public const string CardIdAbilityIdsMap = "card_id_ability_ids_map";
            public const string CardPowers = "card_powers";
            public const string SkillDescriptions = "skill_descriptions";
            public const string SkillsExecuted = "skills_executed";
            public const string CharacterDressMap = "character_dress_map";
            public const string AdvantageYearId = "advantage_year_id";
            public const string AdvantageYear = "advantage_year";
            public const string AdvantageAbilityIds = "advantage_ability_ids";
            public const string AdvantageAbilities = "advantage_abilities";
            public const string KeyFrames = "key_frames";
        }
        
        /// <summary>
        /// One animation key frame; it is built only through Create, since its setters are private.
        /// </summary>
        public class KeyFrame
        {
            public string Live2d { get; private set; }
            public string Scene { get; private set; }
            public string MotionName { get; private set; }
            public int Frame { get; private set; }

            /// <summary>
            /// Reads the four fields from one key-frame dictionary. The keys are literal strings
            /// here rather than ValueKey constants, and the "motion" key fills MotionName.
            /// </summary>
            public static KeyFrame Create(System.Collections.Generic.Dictionary<string, object> dictionary)
            {
                var keyFrame = new KeyFrame
                {
                    Live2d = dictionary.GetValue<string>("live2d"),
                    Scene = dictionary.GetValue<string>("scene"),
                    MotionName = dictionary.GetValue<string>("motion"),
                    Frame = dictionary.GetValue<int>("frame")
                };

                return keyFrame;
            }
        }

        public int BeforeHp { get; private set; }
        public int AfterHp { get; private set; }
        public System.Collections.Generic.List<Lorderix.Structures.ViewCardBattle> ViewCards { get; private set; }
        public System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> CardIdAbilityIdsMap { get; private set; }
        public System.Collections.Generic.List<int> CardPowers { get; private set; }
        public System.Collections.Generic.List<string> SkillDescriptions { get; private set; }
        public System.Collections.Generic.List<bool> SkillsExecuted { get; private set; }
        public System.Collections.Generic.Dictionary<int, string> CharacterDressMap { get; private set; }
        public int AdvantageYearId { get; private set; }
        public string AdvantageYear { get; private set; }
        public System.Collections.Generic.List<int> AdvantageAbilityIds { get; private set; }
        public System.Collections.Generic.List<string> AdvantageAbilities { get; private set; }
        public System.Collections.Generic.List<KeyFrame> KeyFrames { get; private set; }

        public override void Initialize(System.Collections.Generic.Dictionary<string, object> dictionary)
        {
            BeforeHp = dictionary.GetValue<int>(ValueKey.BeforeHp);
            AfterHp = dictionary.GetValue<int>(ValueKey.AfterHp);
            ViewCards = ConvertToList<Lorderix.Structures.ViewCardBattle>(dictionary.GetValue(ValueKey.Cards));
            var cardIdAbilityIdsMap = dictionary.GetValue<System.Collections.Generic.Dictionary<string, object>>(ValueKey.CardIdAbilityIdsMap);
            // Each key goes through int.Parse, which throws FormatException on a non-numeric key.
            // Each list element must be a boxed int, since Cast<int> unboxes without converting
            // and throws on any other type. Example: {"12": [3, 5]} becomes key 12 mapped to the
            // list 3, 5.
            CardIdAbilityIdsMap = cardIdAbilityIdsMap.ToDictionary(x => int.Parse(x.Key), x => ((System.Collections.Generic.List<object>) x.Value).Cast<int>().ToList());
            CardPowers = dictionary.GetList<int>(ValueKey.CardPowers);
            SkillDescriptions = dictionary.GetList<string>(ValueKey.SkillDescriptions);
            SkillsExecuted = dictionary.GetList<bool>(ValueKey.SkillsExecuted);
            // ConvertToDictionary turns the character dress map into integer keys with string
            // values.
            CharacterDressMap = dictionary.GetValue<System.Collections.Generic.Dictionary<string, object>>(ValueKey.CharacterDressMap).ConvertToDictionary<int, string>();
            AdvantageYearId = dictionary.GetValue<int>(ValueKey.AdvantageYearId);
            AdvantageYear = dictionary.GetValue<string>(ValueKey.AdvantageYear);
            AdvantageAbilityIds = dictionary.GetList<int>(ValueKey.AdvantageAbilityIds);
            AdvantageAbilities = dictionary.GetList<string>(ValueKey.AdvantageAbilities);
            
            // Each key-frame dictionary in the list becomes a KeyFrame through Create, and list
            // order is kept.
            KeyFrames = dictionary.GetList<System.Collections.Generic.Dictionary<string, object>>(ValueKey.KeyFrames)
                .Select(a => KeyFrame.Create(a))
                .ToList();
        }

        /// <summary>
        /// The mission counts as succeeded when the hp after the battle is zero or below. For
        /// example, BeforeHp 120 with AfterHp 0 gives true, and AfterHp 15 gives false.
        /// </summary>
        public bool Succeeded => AfterHp <= 0;
    }
}
