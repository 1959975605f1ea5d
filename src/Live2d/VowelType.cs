namespace Lorderix.Live2d
{
    /// <summary>
    /// Mouth shape for lip sync; N is the closed mouth.
    /// </summary>
    public enum VowelType
    {
        A,
        I,
        U,
        E,
        O,
        N,
    }
}
