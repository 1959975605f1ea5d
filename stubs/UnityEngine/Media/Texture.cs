// Stand-in of UnityEngine.Texture, Texture2D, Sprite and Material (engine stand-in): they hold values, nothing is drawn.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        protected Texture()
        {
        }

        public int width { get; internal set; } = 1;
        public int height { get; internal set; } = 1;
    }

    public class Texture2D : Texture
    {
        // A blank 1x1 placeholder.
        private Texture2D()
        {
        }

        // Takes the picture size from a PNG or JPEG header; other data gives the blank 1x1 texture.
        internal static Texture2D FromBytes(byte[] data)
        {
            var texture = new Texture2D();
            int w, h;
            if (data != null && TryReadSize(data, out w, out h))
            {
                texture.width = w;
                texture.height = h;
            }
            return texture;
        }

        private static bool TryReadSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            // PNG: signature, then the IHDR chunk with big-endian width and height at 16 and 20.
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return w > 0 && h > 0;
            }
            // JPEG: walk the segments up to a start-of-frame marker (C0..CF except C4, C8, CC).
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length && d[i] == 0xFF)
                {
                    int marker = d[i + 1];
                    int length = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return w > 0 && h > 0;
                    }
                    i += 2 + length;
                }
            }
            return false;
        }
    }

    public class Sprite : Object
    {
        private Sprite()
        {
        }

        public Rect rect { get; private set; } = new Rect(0f, 0f, 1f, 1f);
    }

    public class Material : Object
    {
        private Material()
        {
        }
    }
}
