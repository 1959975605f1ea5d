namespace Lorderix
{
    /// <summary>
    /// How a texture is packed, read from the chroma pack json's "textureType".
    /// </summary>
    public enum TextureType
    {
        Default = 0,
        ChromaPack = 1,
        TransparentChromaPack = 2,
    }
}
