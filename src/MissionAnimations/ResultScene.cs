namespace Lorderix.MissionAnimations
{
    /// <summary>
    /// Base of the mission result scenes (Success, Failed and their loops), played on one of the mission animation layers.
    /// </summary>
    public abstract class ResultScene : SpriteStudio.Scene
    {
        protected int LayerIndex { get; set; }

        protected QuestMissionType _missionType;

        /// <summary>
        /// The result motion of a mission type, e.g. ("scene5-result_", "_failed", Hard) gives "scene5-result_hard_failed".
        /// </summary>
        public static string CreateResultMotionName(string prefix, string suffix, QuestMissionType type)
        {
            return prefix + type.ToString().ToLowerInvariant() + suffix;
        }
    }
}
