namespace DORVANIA
{
    /// <summary>
    /// The pictures loaded in the picture form, in display and transfer order (16 at most).
    /// </summary>
    public static class UploadImages
    {
        public static List<ImageData> imageDataList = new List<ImageData>();

        /// <summary>
        /// One picture and its panel-colour variants. orderNo equals its index in imageDataList.
        /// ColorSchemeNo: 1 BW, 2 BW dithered, 3 BWRY, 4 BWRY dithered; the mode numbers pick one of
        /// the five dithered variants (1 to 5). finalImage is what is shown and sent.
        /// </summary>
        public class ImageData
        {
            public int orderNo;
            public string fileName;
            public Bitmap originalImage;
            public Bitmap bwImage;
            public Bitmap bwryImage;
            public Bitmap bwDitheringImage;
            public Bitmap bwryDitheringImage;
            public List<Bitmap> bwDitheredImageModeList;
            public List<Bitmap> bwryDitheredImageModeList;
            public int bwModeNo;
            public int bwryModeNo;
            public int ColorSchemeNo;
            public Bitmap finalImage;
            public int originalwidth;
            public int originalheight;
            public bool solidColor;
        }
    }
}
