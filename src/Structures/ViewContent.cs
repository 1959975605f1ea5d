/*
 * Describes one reward or item content for display: its image, display name, amount, amount text
 * with suffix, and description. ViewPresent, ViewQuestTensionReward and ViewRaidMission hold these
 * as nested values. The image is resolved through UnityAsset, and AssetManager supplies a
 * fallback.
 */
using System.Collections.Generic;
using GameKit;

namespace Lorderix.Structures
{
    public class ViewContent : Entity
    {
        private static class ValueKey
        {
            public const string ImageAsset = "image_asset";
            public const string DisplayName = "display_name";
            public const string Amount = "amount";
            public const string AmountWithSuffix = "amount_with_suffix";
            public const string Description = "description";
        }

        public Asset ImageAsset { get; private set; }
        public string DisplayName { get; private set; }
        public int Amount { get; private set; }
        public string AmountWithSuffix { get; private set; }
        public string Description { get; private set; }

        public override void Initialize(Dictionary<string, object> dictionary)
        {
            var unityAsset = ConvertTo<UnityAsset>(dictionary.GetValue(ValueKey.ImageAsset));
            // When no image asset can be converted, the image is fetched from the shared
            // AssetManager with an empty asset code. This keeps ImageAsset from being left unset
            // by a null UnityAsset.
            ImageAsset = unityAsset != null ? unityAsset.Asset : AssetManager.SharedInstance.GetAsset(string.Empty);
            DisplayName = dictionary.GetValue<string>(ValueKey.DisplayName);
            Amount = dictionary.GetValue<int>(ValueKey.Amount);
            AmountWithSuffix = dictionary.GetValue<string>(ValueKey.AmountWithSuffix);
            Description = dictionary.GetValue<string>(ValueKey.Description);
        }
    }
}
