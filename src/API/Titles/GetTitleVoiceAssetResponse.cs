/*
 * Carries the title voice asset, converted from the "title_voice_asset" value.
 */
using System.Collections.Generic;

namespace Lorderix.API.Titles
{
    public sealed class GetTitleVoiceAssetResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string TitleVoiceAsset = "title_voice_asset";
        }

        public GetTitleVoiceAssetResponse() : base() { }

        /// <summary>
        /// The type is fully qualified because the namespace Lorderix.API.UnityAsset would
        /// otherwise be found first and make the bare name fail as a type.
        /// </summary>
        public Lorderix.UnityAsset TitleVoiceAsset { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            TitleVoiceAsset = Entity.ConvertTo<Lorderix.UnityAsset>(dictionary.GetValue(ValueKey.TitleVoiceAsset));
        }
    }
}
