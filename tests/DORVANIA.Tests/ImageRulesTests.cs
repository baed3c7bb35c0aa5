/*
 * Pins the image and interval rules of ImageHelper and FormHelper. It checks the two byte
 * encodings of one small four-colour bitmap and which saved files CheckFileImage accepts. It also
 * checks converting an interval between seconds and hh:mm:ss text, including carrying, the one-day
 * cap and zero-filling a partly typed box.
 */
using System.Drawing.Imaging;
using DORVANIA.FormControls;
using DORVANIA.Helpers;

namespace DORVANIA.Tests
{
    public class ImageRulesTests
    {
        /// <summary>
        /// Pure black, white, red and yellow, built from exact ARGB values so each pixel matches
        /// exactly.
        /// </summary>
        private static readonly Color K = Color.FromArgb(0, 0, 0), W = Color.FromArgb(255, 255, 255),
            R = Color.FromArgb(255, 0, 0), Y = Color.FromArgb(255, 255, 0);

        [Fact]
        public void PanelBytesFollowTheDocumentedBitOrder()
        {
            // Pixel i goes to x = i % 8, y = i / 8, so the first eight colours fill row 0 and the
            // last eight fill row 1; the expected bytes depend on this order.
            Color[] pixels = { K, W, Y, R, K, W, Y, R, W, W, R, R, K, K, Y, Y };
            using Bitmap bitmap = new Bitmap(8, 2);
            for (int i = 0; i < pixels.Length; i++)
                bitmap.SetPixel(i % 8, i / 8, pixels[i]);

            ImageHelper helper = new ImageHelper();
            // Both methods turn the same 16 pixels into four bytes, but the expected bytes differ,
            // so the two encodings must not be swapped.
            Assert.Equal(new byte[] { 0x1B, 0x1B, 0x5F, 0x0A }, helper.ConvertBmpToBin(bitmap));
            Assert.Equal(new byte[] { 0x77, 0xF3, 0x11, 0x30 }, helper.ProcessImage(bitmap));
        }

        [Theory]
        [InlineData(255, 255, 255, 0, true)]
        [InlineData(255, 128, 128, 128, false)]
        [InlineData(0, 12, 34, 56, true)]
        public void CheckFileImageAcceptsOnlyPanelColoursOverWhite(int a, int r, int g, int b, bool expected)
        {
            // A GUID in the name keeps each case from reading another case's or an earlier run's
            // file; the finally block deletes it.
            string path = Path.Combine(Path.GetTempPath(), "tpic-" + Guid.NewGuid().ToString("N") + ".png");
            using (Bitmap bitmap = new Bitmap(8, 4))
            {
                for (int x = 0; x < 8; x++)
                    for (int y = 0; y < 4; y++)
                        bitmap.SetPixel(x, y, new[] { K, W, R, Y }[x / 2]);
                // Only pixel (3, 2) varies. Opaque yellow (255,255,255,0) passes, opaque grey 128
                // fails, and a fully transparent pixel passes whatever its RGB.
                bitmap.SetPixel(3, 2, Color.FromArgb(a, r, g, b));
                bitmap.Save(path, ImageFormat.Png);
            }
            try
            {
                Assert.Equal(expected, new ImageHelper().CheckFileImage(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void IntervalTimeConvertsBothWaysNormalisesAndCapsAtOneDay()
        {
            // FormattedTimeToSeconds rewrites the form's maskedTextBox, so a real picture form is
            // built and pumped until its picture box reports FocusSize 2.
            Ui.Start();
            FormHelper helper = new FormHelper();
            using MainForm main = new MainForm();
            using briviLorForm form = new briviLorForm(main);
            Ui.Pump(() => form.BWRYDPictureBox?.FocusSize == 2);

            // 3725 s is 1 h 2 min 5 s; a full day prints as 24:00:00 rather than wrapping to 00.
            Assert.Equal("01:02:05", helper.SecondsToFormattedTime(3725));
            Assert.Equal("24:00:00", helper.SecondsToFormattedTime(86400));
            Assert.Equal(3725, helper.FormattedTimeToSeconds("01:02:05", form));
            // Minutes over 59 carry: 0 h 90 min gives 5400 s, and the box is rewritten as
            // 01:30:00.
            Assert.Equal((5400, "01:30:00"), (helper.FormattedTimeToSeconds("00:90:00", form), form.maskedTextBox.Text));
            // 30 hours exceeds a day, so the result is capped at 86400 and the box shows 24:00:00.
            Assert.Equal((86400, "24:00:00"), (helper.FormattedTimeToSeconds("30:00:00", form), form.maskedTextBox.Text));
            // Only three colon-separated fields are accepted; two or four throw ArgumentException.
            Assert.Throws<ArgumentException>(() => helper.FormattedTimeToSeconds("01:30", form));
            Assert.Throws<ArgumentException>(() => helper.FormattedTimeToSeconds("01:30:00:00", form));
            // Cleared before disposal, as every test that builds a picture form does.
            form.mainFormClose = false;
        }

        [Theory]
        [InlineData("123", "12:30:00")]
        [InlineData("12: 4:56", "12:04:56")]
        [InlineData("12:34:56", "12:34:56")]
        public void IncompleteIntervalGetsZerosInItsEmptyDigitSlots(string typed, string expected)
        {
            using FormMaskedTextBox box = new FormMaskedTextBox { Text = typed };

            // '123' fills hh and the first minute digit, so the empty slots become zeros:
            // 12:30:00. A blank inside '12: 4' becomes 0 too.
            new FormHelper().FillMaskedTextBoxWithZerosIfIncomplete(box);

            Assert.Equal(expected, box.Text);
        }
    }
}
