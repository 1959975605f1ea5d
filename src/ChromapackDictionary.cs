/*
 * Loads the chromapack.json bundle, a map from asset code to texture type and original pixel size,
 * plus two UI materials, and answers lookups by asset code. SetUp's completion runs once the JSON
 * is parsed, or with an empty map when the text asset is null. The material loads run
 * independently and completion does not wait for them. GetInfo relies on that map, so it needs
 * SetUp's callback to have run first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Lorderix
{
    public sealed class ChromapackDictionary : GameKit.SingletonInstance<ChromapackDictionary>
    {
        public class ChromapackInfo
        {
            /// <summary>
            /// Each entry must be an object with integer textureType, width and height; textureType
            /// is cast directly to TextureType.
            /// </summary>
            public ChromapackInfo(Dictionary<string, object> json)
            {
                Type = (TextureType)json.GetValue<int>("textureType");
                OriginalSize = new Point2(json.GetValue<int>("width"), json.GetValue<int>("height"));
            }

            public TextureType Type { get; private set; }

            public Point2 OriginalSize { get; private set; }
        }

        public const string OriginalFileName = "chromapack.json";
        Dictionary<string, ChromapackInfo> _assetBundleInfos;

        public ChromapackDictionary()
        {
        }

        public GameKit.AsyncTask SetUp(System.Action completion)
        {
            GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.GetAsset("Material/UIChromaPack").GetMainAssetAsync<Material>((Material a) =>
            {
                UIChromaPackMaterial = a;
            });

            GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.GetAsset("Material/UIChromaPackTransparent").GetMainAssetAsync<Material>((Material a) =>
            {
                UIChromaPackTransparentMaterial = a;
            });

            GameKit.Asset asset = GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.GetAsset(OriginalFileName + ".unity3d");
            return asset.GetMainAssetAsync<TextAsset>((TextAsset textAsset) =>
            {
                if (textAsset == null)
                {
                    // A null text asset still completes setup, so every GetInfo call then returns
                    // null.
                    _assetBundleInfos = new Dictionary<string, ChromapackDictionary.ChromapackInfo>();

                    if (completion != null)
                    {
                        completion();
                    }
                }
                else
                {
                    GameKit.GKJsonSerializer serializer = new GameKit.GKJsonSerializer();
                    serializer.Deserialize(textAsset.text, (object jsonObject) =>
                        {
                            Dictionary<string, object> json = (Dictionary<string, object>)jsonObject;
                            // Each top-level key is an asset code, and its value is cast to a
                            // dictionary for ChromapackInfo.
                            _assetBundleInfos = json.ToDictionary(a => a.Key, a => new ChromapackDictionary.ChromapackInfo((Dictionary<string, object>)a.Value));
                            if (completion != null)
                            {
                                completion();
                            }
                        });
                }
            });
        }

        /// <summary>
        /// Returns null for an asset whose code has no entry in the parsed JSON.
        /// </summary>
        public ChromapackDictionary.ChromapackInfo GetInfo(GameKit.Asset asset)
        {
            ChromapackDictionary.ChromapackInfo info;
            if(_assetBundleInfos.TryGetValue(asset.AssetCode, out info))
            {
                return info;
            }
            return null;
        }

        public Material UIChromaPackMaterial { get; private set; }

        public Material UIChromaPackTransparentMaterial { get; private set; }
    }
}
