/*
 * Keeps one Character per string id, each made from the prefab under this transform.
 * UpdateCharacter creates, tints, positions and textures a character, or removes it when given a
 * null body asset; the other methods look characters up by id to get screen positions and to
 * forward emotion effects.
 */
using GameKit;
using System.Collections.Generic;
using UnityEngine;

namespace Lorderix.Stories
{
    public class CharacterView : MonoBehaviour
    {
        [SerializeField]
        private Transform _leftPivot;

        [SerializeField]
        private Transform _rightPivot;

        [SerializeField]
        private GameObject _characterPrefab;

        [SerializeField]
        private Camera _camera;

        private Dictionary<string, Character> _characters = new Dictionary<string, Character>();

        public void UpdateCharacter(string id, Asset textureAsset, Asset expressionTextureAsset, float? position, bool active, Vector2 expressionPosition)
        {
            // A null body asset means remove; for an unknown id this is a no-op.
            if (textureAsset == null)
            {
                if (_characters.ContainsKey(id))
                {
                    Destroy(_characters[id].gameObject);
                    _characters.Remove(id);
                }
                
                return;
            }

            if (!_characters.ContainsKey(id))
            {
                // New characters start inactive; Character.SetImage activates them once a texture
                // is present.
                var obj = Instantiate(_characterPrefab);
                obj.transform.SetParent(transform, false);
                var character = obj.GetComponent<Character>();
                
                //画面に出た際にキャラの位置が揃った状態からアニメーションさせる
                obj.SetActive(false);

                _characters[id] = character;
            }

            var chara = _characters[id];
            // Speaking characters stay white; others are multiplied by gray 102/255 (about 0.4) on
            // both body and expression.
            chara.SetColor(active ? Color.white : new Color(102f / 255f, 102f / 255f, 102f / 255f));

            if (position.HasValue)
            {
                // position 0 puts the character at the left pivot, 1 at the right pivot and 0.5
                // midway; Vector3.Lerp clamps to that range. A null position keeps the current
                // placement.
                chara.transform.position = Vector3.Lerp(_leftPivot.position, _rightPivot.position, position.Value);
            }
            chara.SetTexture(textureAsset, expressionTextureAsset, expressionPosition);
        }

        public Vector3 GetCharacterScreenPosition(string id, Vector3 offset)
        {
            Character character;
            if (_characters.TryGetValue(id, out character))
            {
                return _camera.WorldToScreenPoint(character.transform.position + offset);
            }
            else
            {
                // For an unknown id the offset is treated as a world position on its own.
                return _camera.WorldToScreenPoint(offset);
            }
        }

        public void SetCurrentEmotion(string id, StoryEmotionAnimations.Handler handler)
        {
            Character character;
            if (_characters.TryGetValue(id, out character))
            {
                // Unity's null check also catches an entry whose Character has been destroyed.
                if (character)
                {
                    character.SetCurrentEmotion(handler);
                }
            }
        }
    }    
}
