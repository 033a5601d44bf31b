// Stand-in for the engine's textures and sprites (no engine is served here). Nothing is drawn:
// a loaded image keeps only its size, a render texture stays clear, a sprite keeps nothing of its
// texture, and EncodeToPNG writes a real PNG of the pixels a texture holds. The BigGustave package
// reads and writes the PNG files.
using BigGustave;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public int anisoLevel = 1;
        public float mipMapBias;
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int antiAliasing = 1;
        public bool useMipMap;
        internal readonly Color[] pixels;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
    }

    public class Texture2D : Texture
    {
        private readonly Color[] pixels;

        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = true)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>
        /// Keeps only the size of the PNG: the image is placeholder art and never drawn.
        /// </summary>
        internal static Texture2D FromPng(byte[] png)
        {
            Png image = Png.Open(png);
            return new Texture2D(image.Width, image.Height);
        }

        public void Apply(bool updateMipmaps = true)
        {
        }

        /// <summary>
        /// Copies from RenderTexture.active into this texture at (destX, destY).
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (from != null && sx < from.width && sy < from.height && dx < width && dy < height)
                    {
                        pixels[dy * width + dx] = from.pixels[sy * from.width + sx];
                    }
                }
            }
        }

        /// <summary>
        /// 8 bits a channel with alpha; the texture's first row is its bottom one, the PNG's its top one.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            PngBuilder png = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    png.SetPixel(new Pixel(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a), false), x, height - 1 - y);
                }
            }
            return png.Save();
        }

        private static byte ToByte(float channel) => (byte)Mathf.RoundToInt(Mathf.Clamp01(channel) * 255f);
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) => new Sprite();
    }
}
