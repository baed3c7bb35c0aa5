using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace DORVANIA.Helpers
{
    /// <summary>
    /// Loads pictures, makes their panel-colour variants, thumbnails, and the bytes sent to the
    /// panel.
    /// </summary>
    internal class ImageHelper
    {
        private briviLorDitheringHelper _ditheringHelper = new briviLorDitheringHelper();

        /// <summary>The picture types of the Browse filter.</summary>
        private static readonly ImageFormat[] PictureFormats = { ImageFormat.Jpeg, ImageFormat.Bmp, ImageFormat.Png, ImageFormat.Gif, ImageFormat.Tiff };

        public ImageHelper() { }

        /// <summary>
        /// True when the file decodes as one of the Browse filter's picture types (by content,
        /// not by name).
        /// </summary>
        public bool IsImageFile(string path)
        {
            try
            {
                using (FileStream stream = File.OpenRead(path))
                using (Image image = Image.FromStream(stream))
                {
                    return PictureFormats.Any(format => format.Guid == image.RawFormat.Guid);
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True when every pixel is already a panel colour: black, white, red (255,0,0) or yellow
        /// (255,255,0). Transparency is laid over white first, as the conversion does, so a
        /// fully transparent pixel counts as white and a half-transparent one as a blend. A file
        /// that does not open gives false.
        /// </summary>
        public bool CheckFileImage(string path)
        {
            byte[] rgb;
            try
            {
                using (FileStream stream = File.OpenRead(path))
                using (Bitmap bitmap = new Bitmap(stream))
                {
                    rgb = briviLorDitheringHelper.ReadRgb(bitmap);
                }
            }
            catch
            {
                return false;
            }

            int[] pal = briviLorDitheringHelper.Flatten(briviLorDitheringHelper.BWRY);
            for (int i = 0; i < rgb.Length; i += 3)
            {
                int p = briviLorDitheringHelper.Nearest(rgb[i], rgb[i + 1], rgb[i + 2], pal) * 3;
                if (rgb[i] != pal[p] || rgb[i + 1] != pal[p + 1] || rgb[i + 2] != pal[p + 2])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Appends one ImageData per file to imageDataList: the picture stretched to the panel
        /// size and all its colour variants. Runs on a worker thread: touches no control. A file
        /// that does not open (kept after the BmpCheckAlert) is skipped.
        /// </summary>
        public void ConvertImageList(string[] files)
        {
            int width = DeviceInfo.Width, height = DeviceInfo.Height;
            // A BWR panel has no yellow: its "BWRY" variants use black, white and red only.
            Color[] colorPalette = DeviceInfo.ColorType == "BWR" ? briviLorDitheringHelper.BWR : briviLorDitheringHelper.BWRY;

            foreach (string file in files)
            {
                Bitmap original;
                try
                {
                    using (FileStream stream = File.OpenRead(file))
                    using (Image image = Image.FromStream(stream))
                    {
                        original = new Bitmap(image);
                    }
                }
                catch
                {
                    continue;
                }

                byte[] rgb;
                using (Bitmap scaled = Resize(original, width, height))
                {
                    rgb = briviLorDitheringHelper.ReadRgb(scaled);
                }
                UploadImages.ImageData imageData = new UploadImages.ImageData
                {
                    orderNo = UploadImages.imageDataList.Count,
                    fileName = Path.GetFileName(file),
                    originalImage = original,
                    originalwidth = original.Width,
                    originalheight = original.Height,
                    // Nearest of black and white: a threshold at 127.5 on the mean of R, G, B.
                    bwImage = _ditheringHelper.Dither(rgb, width, height, briviLorDitheringHelper.BW, 0),
                    bwryImage = _ditheringHelper.Dither(rgb, width, height, colorPalette, 0),
                    bwDitheredImageModeList = _ditheringHelper.DitherModes(rgb, width, height, briviLorDitheringHelper.BW),
                    bwryDitheredImageModeList = _ditheringHelper.DitherModes(rgb, width, height, colorPalette),
                    bwModeNo = 1,
                    bwryModeNo = 1,
                    solidColor = CheckFileImage(file),
                };
                // The mode 1 pictures are the first entries of the mode lists (same objects).
                imageData.bwDitheringImage = imageData.bwDitheredImageModeList[0];
                imageData.bwryDitheringImage = imageData.bwryDitheredImageModeList[0];
                // Default scheme: 3 (BWRY, plain) for a solid-colour picture, whose pixels are
                // already panel colours; 4 (BWRY dithered, mode 1) for any other picture.
                if (imageData.solidColor)
                {
                    imageData.ColorSchemeNo = 3;
                    imageData.finalImage = imageData.bwryImage;
                }
                else
                {
                    imageData.ColorSchemeNo = 4;
                    imageData.finalImage = imageData.bwryDitheredImageModeList[imageData.bwryModeNo - 1];
                }
                UploadImages.imageDataList.Add(imageData);
            }
        }

        /// <summary>
        /// A width x height thumbnail of the whole picture (stretched); null gives null.
        /// </summary>
        public Bitmap CropImage(Bitmap bitmap, int width, int height)
        {
            if (bitmap == null)
                return null;
            return Resize(bitmap, width, height);
        }

        /// <summary>
        /// BWRY panel bytes, 2 bits a pixel, length width*height/4. Pixels row by row from the
        /// top-left, 4 pixels a byte: the first pixel in bits 7-6, then 5-4, 3-2, 1-0. Codes:
        /// black 00, white 01, yellow 10, red 11; each pixel becomes the nearest of the four.
        /// </summary>
        public byte[] ConvertBmpToBin(Bitmap bitmap)
        {
            byte[] rgb = briviLorDitheringHelper.ReadRgb(bitmap);
            int[] pal = briviLorDitheringHelper.Flatten(briviLorDitheringHelper.BWRY);
            int count = bitmap.Width * bitmap.Height;
            byte[] bytes = new byte[(count + 3) / 4];
            for (int i = 0; i < count; i++)
            {
                int code = briviLorDitheringHelper.Nearest(rgb[i * 3], rgb[i * 3 + 1], rgb[i * 3 + 2], pal);
                bytes[i >> 2] |= (byte)(code << (6 - 2 * (i & 3)));
            }
            return bytes;
        }

        /// <summary>
        /// BWR panel bytes: two planes of width*height/8 bytes, the black/white plane first, then
        /// the red plane. Each plane row by row from the top-left, 8 pixels a byte, the first
        /// pixel in the most significant bit. Each pixel becomes the nearest of black, white,
        /// red. Black/white plane: 1 white, 0 black (a red pixel writes 1). Red plane: 1 red,
        /// else 0.
        /// </summary>
        public byte[] ProcessImage(Bitmap bitmap)
        {
            byte[] rgb = briviLorDitheringHelper.ReadRgb(bitmap);
            int[] pal = briviLorDitheringHelper.Flatten(briviLorDitheringHelper.BWR);
            int count = bitmap.Width * bitmap.Height;
            int planeSize = (count + 7) / 8;
            byte[] bytes = new byte[planeSize * 2];
            for (int i = 0; i < count; i++)
            {
                // 0 black, 1 white, 2 red (BWR palette order).
                int index = briviLorDitheringHelper.Nearest(rgb[i * 3], rgb[i * 3 + 1], rgb[i * 3 + 2], pal);
                byte bit = (byte)(0x80 >> (i & 7));
                if (index != 0)
                    bytes[i >> 3] |= bit;
                if (index == 2)
                    bytes[planeSize + (i >> 3)] |= bit;
            }
            return bytes;
        }

        /// <summary>
        /// The whole picture stretched to width x height (32bpp ARGB), smoothly, without
        /// blending transparent border pixels into the edges.
        /// </summary>
        private static Bitmap Resize(Image image, int width, int height)
        {
            Bitmap result = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            using (Graphics graphics = Graphics.FromImage(result))
            using (ImageAttributes attributes = new ImageAttributes())
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                attributes.SetWrapMode(WrapMode.TileFlipXY);
                graphics.DrawImage(image, new Rectangle(0, 0, width, height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
            return result;
        }
    }
}
