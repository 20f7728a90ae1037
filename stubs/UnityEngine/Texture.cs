// Stand-in for Unity's textures and resources: real pixels, PNG read and written through
// BigGustave. There is no renderer.
using System;
using System.IO;
using BigGustave;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24
    }

    public abstract class Texture : Object
    {
        public abstract int width { get; }
        public abstract int height { get; }
    }

    /// <summary>Pixels are kept row by row from the top.</summary>
    public class Texture2D : Texture
    {
        private int w, h;
        private Color[] pixels;

        public Texture2D(int width, int height)
        {
            Resize(width, height);
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }

        public override int width { get { return w; } }
        public override int height { get { return h; } }

        /// <summary>Takes the PNG's size and pixels; data that is no PNG leaves the texture as it was.</summary>
        public bool LoadImage(byte[] data)
        {
            Png png;
            try
            {
                png = Png.Open(data);
            }
            catch (Exception)
            {
                return false;
            }
            Resize(png.Width, png.Height);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    Pixel p = png.GetPixel(x, y);
                    pixels[y * w + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
                }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            PngBuilder builder = PngBuilder.Create(w, h, true);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    Color c = pixels[y * w + x];
                    builder.SetPixel(new Pixel(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a), false), x, y);
                }
            return builder.Save();
        }

        static byte Byte(float value)
        {
            return (byte)Math.Round(Math.Clamp(value, 0f, 1f) * 255);
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            Array.Copy(colors, pixels, pixels.Length);
        }

        /// <summary>The pixels are blank after a resize.</summary>
        public bool Resize(int width, int height)
        {
            w = width;
            h = height;
            pixels = new Color[w * h];
            return true;
        }

        public void Apply()
        {
        }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/&lt;path&gt;.png beside the program; null when there is none.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            if (!File.Exists(file))
                return null;
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(file));
            return texture;
        }
    }
}
