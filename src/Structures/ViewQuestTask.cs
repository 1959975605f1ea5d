/*
 * Holds one quest task for display: the task record, its description and content description
 * texts, an image, and whether it has been cleared. The image is obtained by converting the nested
 * value to a UnityAsset and taking its Asset.
 */
using System.Collections.Generic;
using GameKit;

namespace Lorderix.Structures
{
    public class ViewQuestTask : Entity
    {
        private static class ValueKey
        {
            public const string Task = "task";
            public const string Description = "description";
            public const string ContentDescription = "content_description";
            public const string ImageAsset = "image_asset";
            public const string Cleared = "cleared";
        }

        public QuestTask QuestTask { get; private set; }
        public string Description { get; private set; }
        public string ContentDescription { get; private set; }
        public Asset ImageAsset { get; private set; }
        public bool Cleared { get; private set; }

        public override void Initialize(Dictionary<string, object> dictionary)
        {
            QuestTask = ConvertTo<QuestTask>(dictionary.GetValue(ValueKey.Task));
            Description = dictionary.GetValue<string>(ValueKey.Description);
            ContentDescription = dictionary.GetValue<string>(ValueKey.ContentDescription);
            // Unlike ViewContent, there is no fallback here, so the image value must convert to a
            // UnityAsset.
            ImageAsset = ConvertTo<UnityAsset>(dictionary.GetValue(ValueKey.ImageAsset)).Asset;
            // A missing cleared flag is read as false, so the task shows as not cleared.
            Cleared = dictionary.GetValue<bool>(ValueKey.Cleared, false);
        }
    }
}
