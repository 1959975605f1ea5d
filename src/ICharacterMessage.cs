using System.Collections.Generic;

namespace Lorderix
{
    /// <summary>
    /// What a room character says: the voice, the text and the motions timed along the voice.
    /// </summary>
    public interface ICharacterMessage
    {
        GameKit.Asset VoiceAsset { get; }
        string Text { get; }
        Dictionary<float, string> MotionMap { get; }
        string InitialMotion { get; }
    }
}
