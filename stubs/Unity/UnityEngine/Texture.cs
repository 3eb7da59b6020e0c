// Stand-in (plain) for Unity's engine, which can't run here: textures and sprites. Images are
// decoded and encoded for real (StbImageSharp, StbImageWriteSharp); there is no renderer, so
// reading the screen gives a blank (black) image of the asked size.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }

        public virtual int height { get; protected set; }
    }

    /// <summary>
    /// Pixels in RGBA, row 0 at the bottom as in Unity.
    /// </summary>
    public sealed class Texture2D : Texture
    {
        private Color[] _pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Resize(width, height);
        }

        private void Resize(int w, int h)
        {
            width = w;
            height = h;
            _pixels = new Color[w * h];
        }

        /// <summary>
        /// Decodes PNG or JPEG bytes and takes the image's size; false for data that is not an
        /// image.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            Resize(image.Width, image.Height);
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    var i = ((height - 1 - y) * width + x) * 4;
                    _pixels[y * width + x] = new Color(image.Data[i] / 255f, image.Data[i + 1] / 255f, image.Data[i + 2] / 255f, image.Data[i + 3] / 255f);
                }
            }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            var data = new byte[width * height * 4];
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    var c = _pixels[y * width + x];
                    var i = ((height - 1 - y) * width + x) * 4;
                    data[i] = ToByte(c.r);
                    data[i + 1] = ToByte(c.g);
                    data[i + 2] = ToByte(c.b);
                    data[i + 3] = ToByte(c.a);
                }
            }
            using (var stream = new MemoryStream())
            {
                new ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        private static byte ToByte(float v) => (byte)Math.Round(Mathf.Clamp01(v) * 255);

        public Color GetPixel(int x, int y) => _pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                _pixels[y * width + x] = color;
            }
        }

        /// <summary>
        /// Bilinear sample at normalized coordinates (0..1).
        /// </summary>
        public Color GetPixelBilinear(float u, float v)
        {
            var fx = u * width - 0.5f;
            var fy = v * height - 0.5f;
            var x0 = Mathf.FloorToInt(fx);
            var y0 = Mathf.FloorToInt(fy);
            var tx = fx - x0;
            var ty = fy - y0;
            Color Mix(Color a, Color b, float t) => new Color(Mathf.LerpUnclamped(a.r, b.r, t), Mathf.LerpUnclamped(a.g, b.g, t), Mathf.LerpUnclamped(a.b, b.b, t), Mathf.LerpUnclamped(a.a, b.a, t));
            var bottom = Mix(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
            var top = Mix(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
            return Mix(bottom, top, ty);
        }

        /// <summary>
        /// Reads the screen into the texture. Nothing is rendered here, so the area read is black.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (var y = 0; y < (int)source.height; y++)
            {
                for (var x = 0; x < (int)source.width; x++)
                {
                    SetPixel(destX + x, destY + y, Color.black);
                }
            }
        }

        public void Apply()
        {
        }
    }

    /// <summary>
    /// A render target; nothing draws into it.
    /// </summary>
    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }

        public void Release()
        {
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        /// <summary>
        /// In pixels, as in Unity; Create takes it as a fraction of the rect.
        /// </summary>
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture.name };
        }
    }
}

namespace UnityEngine.U2D
{
    public sealed class SpriteAtlas : Object
    {
    }
}
