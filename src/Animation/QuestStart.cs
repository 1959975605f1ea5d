/*
 * Writes the given title and subtitle into two Text components found under obj at fixed hierarchy
 * paths, setting each one's text property through ManipulateUtil.ReplaceProperty.
 */
namespace Lorderix.Animation
{
    public static class QuestStart
    {
        public static void Manipulate(UnityEngine.GameObject obj, string title, string subtitle)
        {
            // Replace title.
            ManipulateUtil.ReplaceProperty(obj.transform, "queststart/main/wind_questtitle/wind_questtitle_main/wind_questtitle_main1/text_title", typeof(UnityEngine.UI.Text), "text", title);

            // Replace subtitle.
            ManipulateUtil.ReplaceProperty(obj.transform, "queststart/main/wind_questtitle/wind_questtitle_main/wind_questtitle_main1/text_subtitle", typeof(UnityEngine.UI.Text), "text", subtitle);
        }
    }
}
