// Stand-in for the SpriteStudio player's root component (Script_SpriteStudio_Root): play state and a frame counter; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// No animation data exists here: each animation has FrameCountDefault frames played at
/// FramePerSecond. Animation and part names are learned as they are asked for (the prefab's
/// lists are not here), so a name gets the next free index; an empty name is not found (-1).
/// </summary>
public class Script_SpriteStudio_Root : MonoBehaviour
{
    public enum PlayStyle
    {
        NO_CHANGE = -1,
    }

    public const int FrameCountDefault = 30;
    public const float FramePerSecond = 30f;

    public List<string> NameAnimations = new List<string>();
    public List<string> NameParts = new List<string>();
    public GameObject InstanceGameObjectControl;
    public Script_SpriteStudio_ManagerDraw InstanceManagerDraw;
    public Script_SpriteStudio_DataAnimation DataAnimation { get; } = new Script_SpriteStudio_DataAnimation();

    readonly Dictionary<int, Library_SpriteStudio.Control.Parts> _parts = new Dictionary<int, Library_SpriteStudio.Control.Parts>();
    readonly Dictionary<int, Texture2D> _textures = new Dictionary<int, Texture2D>();

    int _loops;
    int _loopsDone;
    int _frameStart;
    int _frameEnd;
    float _rate = 1f;
    float _frames;
    bool _playing;

    public int IndexAnimation { get; private set; } = -1;
    public int FrameNoNow { get; private set; }

    public int IndexGetAnimation(string name)
    {
        return IndexOf(NameAnimations, name);
    }

    public int IDGetParts(string name)
    {
        return IndexOf(NameParts, name);
    }

    static int IndexOf(List<string> names, string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return -1;
        }
        if (!names.Contains(name))
        {
            names.Add(name);
        }
        return names.IndexOf(name);
    }

    /// <summary>The part's own child object (made on first use).</summary>
    public Library_SpriteStudio.Control.Parts ControlGetParts(int index)
    {
        if (index < 0 || index >= NameParts.Count)
        {
            return null;
        }
        Library_SpriteStudio.Control.Parts parts;
        if (!_parts.TryGetValue(index, out parts))
        {
            var obj = new GameObject(NameParts[index]);
            obj.transform.SetParent(transform, false);
            parts = new Library_SpriteStudio.Control.Parts { InstanceTransform = obj.transform };
            _parts[index] = parts;
        }
        return parts;
    }

    public void TextureChangeTableMaterial(int index, Texture2D texture)
    {
        _textures[index] = texture;
    }

    /// <summary>
    /// loops: 0 plays forever, n plays n times, -1 keeps the last count. frameOffsetStart and
    /// frameOffsetEnd move the first and last frame (from frame 0 and from the last frame).
    /// </summary>
    public bool AnimationPlay(int index = -1, int loops = -1, int frameInitial = -1, float rateTime = 0f,
        PlayStyle style = PlayStyle.NO_CHANGE, string labelStart = "", int frameOffsetStart = int.MinValue,
        string labelEnd = "", int frameOffsetEnd = int.MaxValue)
    {
        if (index < 0)
        {
            index = IndexAnimation < 0 ? 0 : IndexAnimation;
        }
        int count = DataAnimation.DataGetAnimation(index).CountFrame;
        IndexAnimation = index;
        if (loops >= 0)
        {
            _loops = loops;
        }
        if (rateTime != 0f)
        {
            _rate = rateTime;
        }
        _frameStart = Mathf.Clamp(frameOffsetStart, 0, count - 1);
        long end = (long)(count - 1) + frameOffsetEnd;
        _frameEnd = (int)System.Math.Max(_frameStart, System.Math.Min(count - 1, end));
        _frames = frameInitial > 0 ? Mathf.Min(frameInitial, _frameEnd - _frameStart) : 0f;
        FrameNoNow = _frameStart + (int)_frames;
        _loopsDone = 0;
        _playing = true;
        return true;
    }

    public bool AnimationCheckPlay()
    {
        return _playing;
    }

    public void AnimationStop()
    {
        _playing = false;
    }

    void Update()
    {
        if (!_playing)
        {
            return;
        }
        int length = _frameEnd - _frameStart + 1;
        _frames += Time.deltaTime * FramePerSecond * _rate;
        while (_playing && _frames >= length)
        {
            _loopsDone++;
            if (_loops > 0 && _loopsDone >= _loops)
            {
                _playing = false;
                _frames = length - 1;
            }
            else
            {
                _frames -= length;
            }
        }
        FrameNoNow = _frameStart + (int)_frames;
    }
}

/// <summary>Stand-in for the animation data: every animation has the default frame count.</summary>
public class Script_SpriteStudio_DataAnimation
{
    public Library_SpriteStudio.Data.Animation DataGetAnimation(int index)
    {
        return new Library_SpriteStudio.Data.Animation { CountFrame = Script_SpriteStudio_Root.FrameCountDefault };
    }
}
