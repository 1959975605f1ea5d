/*
 * Lists the character talk-image bundles known to the asset manager and turns their names into
 * three linked dropdowns: character id, dress/pose, and expression. The chain of work is always
 * character, then dress list, then base asset and expression assets, then Refresh. Each step reads
 * the list the step before it filled: _baseCharacterIds, then _baseDressAndPoseNames, then
 * _expressionAssets. Button and dropdown handlers only change an index field and rerun the part of
 * that chain below it. Refresh then loads the base texture and the current expression sprite
 * asynchronously, and callbacks apply them to the two UI images.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameKit;
using Lorderix;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
    public class CharacterImageSampleController : AppSceneController
    {
        public static string SceneName
        {
            get
            {
                return "CharacterImageSample";
            }
        }

        protected override BgmType BGM
        {
            get
            {
                return BgmType.None;
            }
        }

        /// <summary>
        /// The character dropdown is paged, with at most this many ids per page, so the absolute id
        /// index is page * CharacterDropdownMax + dropdown value.
        /// </summary>
        const int CharacterDropdownMax = 80;

        public override void OnClickedBackButton()
        {
        }

        protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
            // Keeps bundles under the talk prefix that are not expressions, reduces each to its
            // first path segment, and sorts by length and then text. With ids "10", "9" and "2",
            // the result is "2", "9", "10" rather than the plain text order "10", "2", "9".
            _baseCharacterIds = SingletonInstance<AssetManager>.SharedInstance.AssetBundleNames
                .Where(a => a.StartsWith("image/character/talk/") && !(a.Contains("expression")))
                .Select(a => GetBaseName(a))
                .Distinct()
                .OrderBy(a => a.Length)
                .ThenBy(a => a)
                .ToList();
            // The order matters: page 0 fills the character dropdown, LoadDropdownDress fills
            // _baseDressAndPoseNames, and LoadAssetBundleDressAndPose then indexes into that list.
            ChangeDropdownCharacterPage(0);
            LoadDropdownDress(0);
            LoadAssetBundleDressAndPose(0);
            Refresh();
            completion(ControllerTransitionStatus.Completed);
        }

        public void OnClickedChangeCharacterPageRightButton()
        {
            // The page index may run past the last page here; ChangeDropdownCharacterPage wraps it
            // and resets the dropdown to its first entry before the character is reloaded.
            _characterPageIndex++;
            ChangeDropdownCharacterPage(_characterPageIndex);
            OnValueChangedDropdownCharacter();
        }

        public void OnClickedChangeCharacterPageLeftButton()
        {
            _characterPageIndex--;
            ChangeDropdownCharacterPage(_characterPageIndex);
            OnValueChangedDropdownCharacter();
        }

        public void OnClickedRightButton()
        {
            // The field is not bounded here; ChangeExpressionAsset wraps it modulo the expression
            // count, so stepping past either end cycles around.
            _expressionDropdownIndex += 1;
            ChangeExpressionAsset(_expressionDropdownIndex);
            Refresh();
        }

        public void OnClickedLeftButton()
        {
            _expressionDropdownIndex -= 1;
            ChangeExpressionAsset(_expressionDropdownIndex);
            Refresh();
        }

        public void OnValueChangedDropdownCharacter()
        {
            // Example: on page 1 with the sixth entry selected (value 5), the index is 1 * 80 + 5
            // = 85 into _baseCharacterIds.
            _characterDropdownIndex = _characterPageIndex * CharacterDropdownMax + _characterDropdown.value;
            // A new character gets a new dress list, and its first dress is loaded.
            LoadDropdownDress(0);
            LoadAssetBundleDressAndPose(0);
            Refresh();
        }

        public void OnValueChangedDropdownDress()
        {
            _dressAndPoseDropdownIndex = _dressAndPoseDropdown.value;
            LoadAssetBundleDressAndPose(_dressAndPoseDropdownIndex);
            Refresh();
        }

        public void OnValueChangedDropdownExpression()
        {
            _expressionDropdownIndex = _expressionDropdown.value;
            ChangeExpressionAsset(_expressionDropdownIndex);
            Refresh();
        }

        void LoadAssetBundleDressAndPose(int dressAndPoseId)
        {
            // dressAndPoseName has the form "dress/pose" (see GetDressAndPoseName). The cuts below
            // strip the last segment, and one more if present, so "casual/pose1" gives dressName
            // "casual".
            Debug.Log(_baseDressAndPoseNames[dressAndPoseId]);
            var dressAndPoseName = _baseDressAndPoseNames[dressAndPoseId];

            int slashIndex = dressAndPoseName.LastIndexOf('/');
            string dressName = _baseDressAndPoseNames[dressAndPoseId];
            if (slashIndex != -1)
            {
                dressName = dressName.Substring(0, slashIndex);
                slashIndex = dressName.LastIndexOf('/');
                if (slashIndex != -1)
                {
                    dressName = dressName.Substring(0, slashIndex);
                }
            }

            string imageStartString = "image/character/talk/" + _baseCharacterIds[_characterDropdownIndex] + "/";
            Debug.Log(imageStartString);

            _expressionDropdown.options.Clear();

            // First throws InvalidOperationException when no bundle matches. The base image is
            // looked up by the full dress and pose, while the expressions below are matched by
            // dress alone and are shared by every pose of that dress.
            string baseAssetbundleName = SingletonInstance<AssetManager>.SharedInstance.AssetBundleNames
                .Where(a => a.StartsWith(imageStartString + dressAndPoseName))
                .First();
            _baseAsset = SingletonInstance<AssetManager>.SharedInstance.GetAsset(baseAssetbundleName);

            _expressionAssets = SingletonInstance<AssetManager>.SharedInstance.AssetBundleNames
                .Where(a => a.StartsWith(imageStartString + dressName) && a.Contains("expression"))
                .Select(a => SingletonInstance<AssetManager>.SharedInstance.GetAsset(a))
                .ToList();

            // With no expressions, the expression dropdown stays empty and Refresh hides the
            // expression image.
            if (_expressionAssets.Count > 0)
            {
                // Expression assets and the dropdown text below both come from this dress, so a
                // dropdown position matches the asset at that index.
                ChangeExpressionAsset(0);

                // GetExpressionName keeps only the file name without the ".png.unity3d" suffix.
                List<string> expressionNames = SingletonInstance<AssetManager>.SharedInstance.AssetBundleNames
                                    .Where(a => a.StartsWith(imageStartString + dressName) && a.Contains("expression"))
                                    .Select(a => GetExpressionName(a))
                                    .ToList();
                foreach (var expressionName in expressionNames)
                {
                    var option = new Dropdown.OptionData();
                    option.text = expressionName;
                    option.image = null;
                    _expressionDropdown.options.Add(option);
                }
                _expressionDropdown.RefreshShownValue();
            }
        }

        /// <summary>
        /// Wraps any page index into 0..pageCount-1, also for negatives. Example with 3 pages: -1 %
        /// 3 = -1, +3 = 2, % 3 = 2; and 3 % 3 = 0, +3 = 3, % 3 = 0.
        /// </summary>
        void ChangeDropdownCharacterPage(int characterPageIndex)
        {
            int pageCount = PaginateUtil.GetPageCount(_baseCharacterIds.Count, CharacterDropdownMax);
            characterPageIndex %= pageCount;
            characterPageIndex += pageCount;
            characterPageIndex %= pageCount;
            _characterPageIndex = characterPageIndex;

            _characterDropdown.options.Clear();
            // PaginateUtil supplies this page's slice of the id list, so a dropdown position is
            // relative to the page.
            List<string> names = PaginateUtil.GetItems(_baseCharacterIds, characterPageIndex, CharacterDropdownMax);
            foreach (var name in names)
            {
                var option = new Dropdown.OptionData();
                option.text = name;
                option.image = null;
                _characterDropdown.options.Add(option);
            }
            // Selects the page's first id; OnValueChangedDropdownCharacter then reads this value
            // to compute the absolute index.
            _characterDropdown.value = 0;
            _characterDropdown.RefreshShownValue();
        }

        void ChangeExpressionAsset(int expressionID)
        {
            // Same wrap as the page index. Example with 4 assets: -1 gives 3, and 5 gives 1.
            expressionID %= _expressionAssets.Count;
            expressionID += _expressionAssets.Count;
            expressionID %= _expressionAssets.Count;
            _currentExpressionAsset = _expressionAssets[expressionID];
        }

        /// <summary>
        /// Rebuilds the dress/pose options for the current character. The argument is only recorded
        /// in _dressAndPoseDropdownIndex, and the dropdown's own value is left as it was.
        /// </summary>
        void LoadDropdownDress(int dressDropdownIndex)
        {
            _dressAndPoseDropdown.options.Clear();
            _baseDressAndPoseNames = SingletonInstance<AssetManager>.SharedInstance.AssetBundleNames
                .Where(a => a.StartsWith("image/character/talk/" + _baseCharacterIds[_characterDropdownIndex] + "/") && !(a.Contains("expression")))
                .Select(a => GetDressAndPoseName(a))
                .ToList();
            foreach (var name in _baseDressAndPoseNames)
            {
                var option = new Dropdown.OptionData();
                option.text = name;
                option.image = null;
                _dressAndPoseDropdown.options.Add(option);
            }
            _dressAndPoseDropdownIndex = dressDropdownIndex;

            _dressAndPoseDropdown.RefreshShownValue();
        }

        /// <summary>
        /// Both loads are asynchronous, and the images change when their callbacks run. pos is
        /// always zero, so the expression sits at the fixed offset added in SetExpression.
        /// </summary>
        void Refresh()
        {
            _baseAsset.GetMainAssetAsync<Texture2D>(texture => SetBaseImage(texture));
            if (_expressionAssets.Count > 0)
            {
                Vector2 pos = Vector2.zero;

                _currentExpressionAsset.GetMainAssetAsync<Sprite>(sprite => SetExpression(sprite, pos));
            }
            else
            {
                _expressionImage.gameObject.SetActive(false);
            }
        }

        void SetBaseImage(Texture2D texture)
        {
            _baseImage.texture = texture;
            // The cast uses Unity's object truth test, which is false for null or destroyed
            // textures. The width comes from the base asset's chromapack info type and the texture
            // width, and the height is the texture height.
            if ((bool)texture && _baseAsset != null)
            {
                var info = SingletonInstance<ChromapackDictionary>.SharedInstance.GetInfo(_baseAsset);
                if (info != null)
                {
                    var rect = _baseImage.gameObject.GetComponent<RectTransform>();
                    rect.sizeDelta = new Vector2(info.Type.GetImageWidth(texture.width), texture.height);
                }
            }
            // A null texture hides only the base image.
            _baseImage.gameObject.SetActive(texture);
        }

        void SetExpression(Sprite sprite, Vector2 pos)
        {
            _expressionImage.sprite = sprite;
            _expressionImage.gameObject.SetActive(sprite);
            // The expression is placed 200 units right and 600 units up from its parent's origin,
            // plus pos.
            _expressionImage.transform.localPosition = new Vector3(pos.x + 200.0f, pos.y + 600.0f, 0.0f);
        }

        /// <summary>
        /// Example: "image/character/talk/12/casual/pose1.png.unity3d" loses the prefix to give
        /// "12/casual/pose1.png.unity3d", and the cut at the first slash gives "12".
        /// </summary>
        string GetBaseName(string assetCode)
        {
            var result = assetCode.Replace("image/character/talk/", string.Empty);
            var slashIndex = result.IndexOf('/');
            if (slashIndex != -1)
            {
                result = result.Substring(0, slashIndex);
            }
            return result;
        }

        /// <summary>
        /// Keeps the last two path segments without the suffix. Example:
        /// "image/character/talk/12/casual/pose1.png.unity3d" becomes ".../12/casual/pose1", back
        /// is "pose1", the rest is cut to "casual", and the result is "casual/pose1". A name with
        /// no slash only loses the suffix.
        /// </summary>
        string GetDressAndPoseName(string assetCode)
        {
            var result = assetCode.Replace(".png.unity3d", string.Empty);
            var slashIndex = result.LastIndexOf('/');
            if (slashIndex != -1)
            {
                var back = result.Substring(slashIndex + 1);
                result = result.Substring(0, slashIndex);
                slashIndex = result.LastIndexOf('/') + 1;
                if (slashIndex != -1)
                {
                    result = result.Substring(slashIndex) + "/" + back;
                }
            }
            return result;
        }

        string GetExpressionName(string assetCode)
        {
            var result = assetCode.Replace(".png.unity3d", string.Empty);
            // Without a slash, -1 + 1 = 0, so the whole suffix-free name is kept.
            var slashIndex = result.LastIndexOf('/') + 1;
            if (slashIndex != -1)
            {
                result = result.Substring(slashIndex);
            }
            return result;
        }

        [SerializeField]
        Text _assetName;

        [SerializeField]
        RawImage _baseImage;

        [SerializeField]
        Image _expressionImage;

        [SerializeField]
        Dropdown _characterDropdown;

        [SerializeField]
        Dropdown _expressionDropdown;

        [SerializeField]
        Dropdown _dressAndPoseDropdown;

        /// <summary>
        /// Sorted character ids, indexed by the absolute _characterDropdownIndex.
        /// </summary>
        List<string> _baseCharacterIds;
        List<string> _baseDressAndPoseNames;
        /// <summary>
        /// Expression assets of the current dress, in the same order as the expression dropdown
        /// options.
        /// </summary>
        List<Asset> _expressionAssets;

        int _characterPageIndex;
        int _characterDropdownIndex;
        int _dressAndPoseDropdownIndex;
        /// <summary>
        /// May hold any int, because wrapping happens only where it is used.
        /// </summary>
        int _expressionDropdownIndex;

        Asset _baseAsset;
        Asset _currentExpressionAsset;
    }
}
