// Stand-in for UnityEngine.Texture2D (Unity engine), with TextureFormat: a pixel buffer kept in memory, blank by default.
namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGBAHalf = 17, RGBAFloat = 20 }

    public class Texture2D : Texture
    {
        Color[] _pixels;
        public TextureFormat format { get; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            base.width = width; base.height = height; format = textureFormat;
            _pixels = new Color[width * height];
        }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain) { }

        static Texture2D Filled(string name, Color c)
        {
            var t = new Texture2D(4, 4) { name = name };
            for (int i = 0; i < t._pixels.Length; i++) t._pixels[i] = c;
            return t;
        }
        static Texture2D s_White, s_Black, s_Red, s_Gray;
        public static Texture2D whiteTexture => s_White ??= Filled("White", Color.white);
        public static Texture2D blackTexture => s_Black ??= Filled("Black", Color.black);
        public static Texture2D redTexture => s_Red ??= Filled("Red", Color.red);
        public static Texture2D grayTexture => s_Gray ??= Filled("Gray", Color.gray);

        public Color GetPixel(int x, int y) => _pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        /// <summary>
        /// Returns the single nearest pixel, clamped at the edges, whereas Unity blends four
        /// neighbouring pixels and applies the texture's wrap mode.
        /// </summary>
        public Color GetPixelBilinear(float u, float v) => GetPixel((int)(u * width), (int)(v * height));
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) _pixels[y * width + x] = color; }
        public Color[] GetPixels() => (Color[])_pixels.Clone();
        public void SetPixels(Color[] colors) => System.Array.Copy(colors, _pixels, System.Math.Min(colors.Length, _pixels.Length));
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
        public bool Reinitialize(int width, int height) { base.width = width; base.height = height; _pixels = new Color[width * height]; return true; }
        /// <summary>
        /// Does nothing here, whereas Unity copies pixels from the active render target into the
        /// texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
    }
}
