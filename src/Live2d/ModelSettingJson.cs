using System.Collections.Generic;
using System.Linq;

namespace Lorderix.Live2d
{
    /// <summary>
    /// The settings of a Live2D model (model.json): the moc file, the textures, physics, pose and hit areas.
    /// Paths are relative to the model's folder.
    /// </summary>
    public class ModelSettingJson
    {
        private readonly Dictionary<string, object> _json;

        public ModelSettingJson(string json)
        {
            _json = MiniJSON.Json.Deserialize(json) as Dictionary<string, object> ?? new Dictionary<string, object>();
        }

        /// <summary>
        /// Hit areas ("name" and "id" each) that replace those of the file; null keeps the file's.
        /// </summary>
        public List<Dictionary<string, string>> OverrideHitAreas { get; set; }

        public List<Dictionary<string, string>> HitAreas
        {
            get
            {
                if (OverrideHitAreas != null)
                {
                    return OverrideHitAreas;
                }
                var list = _json.GetValue("hit_areas") as List<object>;
                if (list == null)
                {
                    return new List<Dictionary<string, string>>();
                }
                return list.OfType<Dictionary<string, object>>()
                    .Select(a => new Dictionary<string, string> { { "name", a.GetValue<string>("name") }, { "id", a.GetValue<string>("id") } })
                    .ToList();
            }
        }

        public string GetModelFile()
        {
            return _json.GetValue("model") as string;
        }

        public int GetTextureNum()
        {
            var textures = _json.GetValue("textures") as List<object>;
            return textures == null ? 0 : textures.Count;
        }

        public string GetTextureFile(int index)
        {
            return ((List<object>)_json.GetValue("textures"))[index] as string;
        }

        public string GetPhysicsFile()
        {
            return _json.GetValue("physics") as string;
        }

        public string GetPoseFile()
        {
            return _json.GetValue("pose") as string;
        }
    }
}
