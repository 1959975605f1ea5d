/*
 * Gives the visible width of a texture by its packing type and sizes a RawImage to it.
 */
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
    public static class TextureTypeExtension
    {
        public static int GetImageWidth(this TextureType type, int textureWidth)
        {
            switch (type)
            {
                case TextureType.Default:
                    return textureWidth;
                case TextureType.ChromaPack:
                    // Integer math, multiply first: a 1024-wide ChromaPack texture gives 682, a
                    // TransparentChromaPack one 409.
                    return textureWidth * 2 / 3;
                case TextureType.TransparentChromaPack:
                    return textureWidth * 2 / 5;
                default:
                    return textureWidth;
            }
        }

        public static void SetNativeSize(this RawImage image, TextureType textureType)
        {
            var width = textureType.GetImageWidth(image.texture.width);
            // Height stays the full texture height; only the width is narrowed.
            image.rectTransform.sizeDelta = new Vector2(width, image.texture.height);
        }
    }
}
