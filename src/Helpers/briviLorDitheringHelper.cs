using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace DORVANIA.Helpers
{
    /// <summary>
    /// Maps pictures to the panel's colours: plain nearest colour or one of five error-diffusion
    /// modes, for any palette. Also holds the pixel reading and writing the image code shares.
    /// </summary>
    internal class briviLorDitheringHelper
    {
        /// <summary>
        /// Panel palettes. The BWRY order is the 2-bit code of ConvertBmpToBin (black 0, white 1,
        /// yellow 2, red 3); the BWR order is black 0, white 1, red 2.
        /// </summary>
        internal static readonly Color[] BW = { Color.FromArgb(0, 0, 0), Color.FromArgb(255, 255, 255) };
        internal static readonly Color[] BWRY = { Color.FromArgb(0, 0, 0), Color.FromArgb(255, 255, 255), Color.FromArgb(255, 255, 0), Color.FromArgb(255, 0, 0) };
        internal static readonly Color[] BWR = { Color.FromArgb(0, 0, 0), Color.FromArgb(255, 255, 255), Color.FromArgb(255, 0, 0) };

        /// <summary>
        /// Diffusion kernels by mode number: triples (dx, dy, weight), then the divisor.
        /// Mode 0 diffuses nothing (plain nearest colour).
        /// </summary>
        private static readonly int[][] Kernels =
        {
            new int[0],
            // 1 Floyd-Steinberg, /16
            new[] { 1, 0, 7, -1, 1, 3, 0, 1, 5, 1, 1, 1 },
            // 2 Jarvis-Judice-Ninke, /48
            new[] { 1, 0, 7, 2, 0, 5, -2, 1, 3, -1, 1, 5, 0, 1, 7, 1, 1, 5, 2, 1, 3, -2, 2, 1, -1, 2, 3, 0, 2, 5, 1, 2, 3, 2, 2, 1 },
            // 3 Stucki, /42
            new[] { 1, 0, 8, 2, 0, 4, -2, 1, 2, -1, 1, 4, 0, 1, 8, 1, 1, 4, 2, 1, 2, -2, 2, 1, -1, 2, 2, 0, 2, 4, 1, 2, 2, 2, 2, 1 },
            // 4 Atkinson, /8 (passes on only 6/8 of the error)
            new[] { 1, 0, 1, 2, 0, 1, -1, 1, 1, 0, 1, 1, 1, 1, 1, 0, 2, 1 },
            // 5 Sierra (three rows), /32
            new[] { 1, 0, 5, 2, 0, 3, -2, 1, 2, -1, 1, 4, 0, 1, 5, 1, 1, 4, 2, 1, 2, -1, 2, 2, 0, 2, 3, 1, 2, 2 },
        };
        private static readonly int[] Divisors = { 1, 16, 48, 42, 8, 32 };

        /// <summary>Number of error-diffusion modes (1 to ModeCount).</summary>
        internal const int ModeCount = 5;

        public briviLorDitheringHelper() { }

        /// <summary>
        /// The five dithered variants (modes 1 to 5) of a picture given as ReadRgb pixels.
        /// </summary>
        internal List<Bitmap> DitherModes(byte[] rgb, int width, int height, Color[] palette)
        {
            List<Bitmap> list = new List<Bitmap>();
            for (int mode = 1; mode <= ModeCount; mode++)
                list.Add(Dither(rgb, width, height, palette, mode));
            return list;
        }

        /// <summary>
        /// Maps every pixel (ReadRgb layout) to the nearest palette colour, row by row from the
        /// top-left, spreading the error by the mode's kernel (mode 0: no spreading).
        /// </summary>
        internal Bitmap Dither(byte[] rgb, int width, int height, Color[] palette, int mode)
        {
            int[] pal = Flatten(palette);
            int[] kernel = Kernels[mode];
            float divisor = Divisors[mode];
            float[] work = new float[rgb.Length];
            for (int i = 0; i < rgb.Length; i++)
                work[i] = rgb[i];
            byte[] result = new byte[rgb.Length];

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int i = (y * width + x) * 3;
                    // Clamped so that piled-up error cannot run away.
                    float r = Clamp(work[i]), g = Clamp(work[i + 1]), b = Clamp(work[i + 2]);
                    int p = Nearest((int)(r + 0.5f), (int)(g + 0.5f), (int)(b + 0.5f), pal) * 3;
                    result[i] = (byte)pal[p];
                    result[i + 1] = (byte)pal[p + 1];
                    result[i + 2] = (byte)pal[p + 2];
                    if (kernel.Length == 0)
                        continue;

                    float er = (r - pal[p]) / divisor, eg = (g - pal[p + 1]) / divisor, eb = (b - pal[p + 2]) / divisor;
                    for (int k = 0; k < kernel.Length; k += 3)
                    {
                        int nx = x + kernel[k], ny = y + kernel[k + 1];
                        if (nx < 0 || nx >= width || ny >= height)
                            continue;
                        int j = (ny * width + nx) * 3;
                        work[j] += er * kernel[k + 2];
                        work[j + 1] += eg * kernel[k + 2];
                        work[j + 2] += eb * kernel[k + 2];
                    }
                }
            }
            return WriteRgb(result, width, height);
        }

        /// <summary>
        /// Index of the palette colour (Flatten layout) nearest to r, g, b by squared RGB
        /// distance; a tie goes to the earlier colour.
        /// </summary>
        internal static int Nearest(int r, int g, int b, int[] pal)
        {
            int best = 0, bestDistance = int.MaxValue;
            for (int p = 0; p < pal.Length; p += 3)
            {
                int dr = r - pal[p], dg = g - pal[p + 1], db = b - pal[p + 2];
                int distance = dr * dr + dg * dg + db * db;
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = p / 3;
                }
            }
            return best;
        }

        /// <summary>A palette as r, g, b triples.</summary>
        internal static int[] Flatten(Color[] palette)
        {
            int[] pal = new int[palette.Length * 3];
            for (int i = 0; i < palette.Length; i++)
            {
                pal[i * 3] = palette[i].R;
                pal[i * 3 + 1] = palette[i].G;
                pal[i * 3 + 2] = palette[i].B;
            }
            return pal;
        }

        /// <summary>
        /// The pixels as r, g, b bytes, row by row from the top-left. Transparency is laid over
        /// white (the paper colour), so a fully transparent pixel reads as white.
        /// </summary>
        internal static byte[] ReadRgb(Bitmap bitmap)
        {
            int width = bitmap.Width, height = bitmap.Height;
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            byte[] row = new byte[width * 4];
            byte[] rgb = new byte[width * height * 3];
            try
            {
                for (int y = 0; y < height; y++)
                {
                    Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
                    for (int x = 0; x < width; x++)
                    {
                        int a = row[x * 4 + 3], i = (y * width + x) * 3;
                        // BGRA in memory.
                        rgb[i] = (byte)((row[x * 4 + 2] * a + 255 * (255 - a) + 127) / 255);
                        rgb[i + 1] = (byte)((row[x * 4 + 1] * a + 255 * (255 - a) + 127) / 255);
                        rgb[i + 2] = (byte)((row[x * 4] * a + 255 * (255 - a) + 127) / 255);
                    }
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
            return rgb;
        }

        /// <summary>An opaque 32bpp ARGB bitmap from r, g, b bytes (ReadRgb layout).</summary>
        internal static Bitmap WriteRgb(byte[] rgb, int width, int height)
        {
            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            byte[] row = new byte[width * 4];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int i = (y * width + x) * 3;
                    row[x * 4] = rgb[i + 2];
                    row[x * 4 + 1] = rgb[i + 1];
                    row[x * 4 + 2] = rgb[i];
                    row[x * 4 + 3] = 255;
                }
                Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
            }
            bitmap.UnlockBits(data);
            return bitmap;
        }

        private static float Clamp(float value)
        {
            return value < 0 ? 0 : value > 255 ? 255 : value;
        }
    }
}
