namespace Lorderix.CharacterRooms
{
    /// <summary>
    /// Whether a character's voice can be played, cast from the ints of the voice status maps.
    /// </summary>
    public enum PlayableVoiceStatus
    {
        Locked = 0,
    }
}
