/*
 * Exercises the picture form: dropping files on the upload panel and the alerts that follow,
 * thumbnails, colour scheme and dither choice, adding, sorting and deleting pictures, the interval
 * box and the extend menu. Each test gets its own temp folder and a COM3 device set to 800x480
 * BWRY. Open can convert pictures into UploadImages.imageDataList before the form is built. Alerts
 * are found on the form's mask panel with Ui.WaitAlert and answered through their first FillButton
 * or LineButton. Dispose waits for the mask to hide, disposes both forms, empties the list and
 * restores the DeviceInfo values captured at construction.
 */
using System.Drawing.Imaging;
using System.Reflection;
using DORVANIA.Controls;
using DORVANIA.FormControls;
using DORVANIA.Forms.Alert;
using DORVANIA.Helpers;

namespace DORVANIA.Tests
{
    public class PictureFormTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets a folder of its own.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "tpic-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initialisers run before the constructor body, so this captures DeviceInfo before
        /// the constructor overwrites it.
        /// </summary>
        private readonly (string, string, string, int, int) device = (DeviceInfo.ComPort, DeviceInfo.ProductId, DeviceInfo.ColorType, DeviceInfo.Width, DeviceInfo.Height);
        private MainForm main;
        private briviLorForm form;

        public PictureFormTests()
        {
            Ui.Start();
            Directory.CreateDirectory(dir);
            (DeviceInfo.ComPort, DeviceInfo.ProductId, DeviceInfo.ColorType, DeviceInfo.Width, DeviceInfo.Height) = ("COM3", "Peach-E73", "BWRY", 800, 480);
        }

        public void Dispose()
        {
            try
            {
                // Lets pending work finish and hide the mask before disposal; if this times out,
                // the finally block still cleans up.
                if (form != null)
                    Ui.Pump(() => !form.maskPanel.Visible);
            }
            finally
            {
                if (form != null)
                {
                    form.mainFormClose = false;
                    form.Dispose();
                    main.Dispose();
                }
                // imageDataList is static, so it is reset to keep pictures from one test out of
                // the next.
                UploadImages.imageDataList = new List<UploadImages.ImageData>();
                (DeviceInfo.ComPort, DeviceInfo.ProductId, DeviceInfo.ColorType, DeviceInfo.Width, DeviceInfo.Height) = device;
                // The recursive delete also removes every picture written by Gradient and
                // PanelColours.
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void DroppingMoreThan16PicturesInAllShowsTheCountAlertAndLoadsNothing()
        {
            // One picture is already loaded, so dropping 16 more makes 17, which brings up the
            // count alert.
            Open(Gradient("loaded.png"));
            string gradient = Gradient("new.png");

            Drop(Enumerable.Repeat(gradient, 16).ToArray());
            // After the alert is answered, the list still holds only the first picture and no
            // second thumbnail exists.
            Ui.WaitAlert<ImagesCountAlert>(form).Controls.OfType<FillButton>().First().PerformClick();

            Ui.Pump(() => !form.maskPanel.Visible);
            Assert.Equal(new[] { "loaded.png" }, UploadImages.imageDataList.Select(d => d.fileName));
            Assert.Null(form.BottomPanel.Controls.Find("pictureBoxImageData1", true).FirstOrDefault());
        }

        [Fact]
        public void DroppingAFileThatIsNotAPictureAsksBmpCheck()
        {
            Open();
            string text = Path.Combine(dir, "notes.png");
            // The .png name has text content, so the extension alone does not make the file a
            // picture.
            File.WriteAllText(text, "not a picture");

            Drop(text);
            // Once the alert is dismissed, nothing is loaded, the upload panel is still shown and
            // no wait form is left on the mask.
            Ui.WaitAlert<BmpCheckAlert>(form).Controls.OfType<LineButton>().First().PerformClick();

            Ui.Pump(() => !form.maskPanel.Visible);
            Assert.Empty(UploadImages.imageDataList);
            Assert.Contains(form.updateImagePanel, form.briviLorPanel.Controls.Cast<Control>());
            Assert.Empty(form.maskPanel.Controls.OfType<CustomWaitForm>());
        }

        [Fact]
        public void DroppingAPhotoAsksBWRYAndLoadsItPanelSized()
        {
            Open();

            // The gradient holds colours outside the panel set, so the BWRY alert asks before the
            // picture is converted.
            Drop(Gradient("photo.png"));
            Ui.WaitAlert<BWRYAlert>(form).Controls.OfType<FillButton>().First().PerformClick();

            Ui.Pump(() => Thumbnail(0) != null && !form.maskPanel.Visible);
            UploadImages.ImageData picture = Assert.Single(UploadImages.imageDataList);
            Assert.False(picture.solidColor);
            // The 160x96 source is scaled to the panel's 800x480, exactly five times in each
            // direction.
            Assert.Equal(new Size(800, 480), picture.finalImage.Size);
            Assert.Same(picture.finalImage, form.PreviewPictureBox.Image);
            Assert.Equal("photo.png", form.ImageNameLabel.Text);
            Assert.True(form.TransferButton.Enabled);
        }

        [Fact]
        public void DroppingAPanelColourPictureLoadsItAsSolidColourWithoutBWRYAlert()
        {
            Open();
            bool asked = false;
            // Records whether a BWRYAlert was ever added to the mask during the drop; |= keeps a
            // true once it has been seen.
            form.maskPanel.ControlAdded += (s, e) => asked |= e.Control is BWRYAlert;

            // Only pure panel colours, so no alert is expected and the picture is flagged
            // solidColor.
            Drop(PanelColours("panel.png"));

            Ui.Pump(() => Thumbnail(0) != null && !form.maskPanel.Visible);
            Assert.False(asked);
            Assert.True(Assert.Single(UploadImages.imageDataList).solidColor);
            // For a solid-colour picture, the BWRY picker is not placed in RightBottomPanel.
            Assert.DoesNotContain(form.BWRYPictureBox, form.RightBottomPanel.Controls.Cast<Control>());
        }

        [Fact]
        public void ClickingAThumbnailShowsItsNameSizeAndPicture()
        {
            // The space in 'second pic.png' shows as an underscore in the name label, and
            // OriginalSize reports the 80*48 source rather than the panel size.
            Open(Gradient("first.png"), PanelColours("second pic.png"));

            Thumbnail(1).PerformClick();

            Assert.Equal("second_pic.png", form.ImageNameLabel.Text);
            Assert.Equal("Original Size: 80*48", form.OriginalSizeLabel.Text);
            Assert.Same(UploadImages.imageDataList[1].finalImage, form.PreviewPictureBox.Image);
        }

        [Fact]
        public void ColourSchemeAndDitherModeChooseThePictureSent()
        {
            Open(Gradient("photo.png"));
            UploadImages.ImageData picture = UploadImages.imageDataList[0];

            // BWD sets scheme 2 and brings up the dither mode panel.
            form.BWDPictureBox.PerformClick();
            Assert.Equal(2, picture.ColorSchemeNo);
            Assert.NotNull(ModePanel());

            ((CustomPictureBox)form.Controls.Find("ModePictureBox3_0", true).Single()).PerformClick();
            // ModePictureBox3_0 selects mode 3, whose image sits at index 2 of
            // bwDitheredImageModeList, so mode numbers count from 1.
            Assert.Equal(3, picture.bwModeNo);
            Assert.Same(picture.bwDitheredImageModeList[2], picture.finalImage);
            Assert.Same(picture.finalImage, form.PreviewPictureBox.Image);

            // Switching to BWRY sets scheme 3, uses bwryImage as finalImage and removes the mode
            // panel.
            form.BWRYPictureBox.PerformClick();
            Assert.Equal(3, picture.ColorSchemeNo);
            Assert.Same(picture.bwryImage, picture.finalImage);
            Assert.Null(ModePanel());
        }

        [Fact]
        public void AddAppendsThePicturesPickedInTheUploadAlert()
        {
            Open(Gradient("first.png"));

            form.plusButton.PerformClick();
            UploadImagesAlert alert = Ui.WaitAlert<UploadImagesAlert>(form);
            // The alert's files are assigned directly before it is confirmed.
            alert.files = new[] { PanelColours("added.png") };
            alert.Controls.OfType<FillButton>().First().PerformClick();

            Ui.Pump(() => Thumbnail(1) != null && !form.maskPanel.Visible);
            Assert.Equal(new[] { "first.png", "added.png" }, UploadImages.imageDataList.Select(d => d.fileName));
            // orderNo equals the list position, starting at 0.
            Assert.Equal(new[] { 0, 1 }, UploadImages.imageDataList.Select(d => d.orderNo));

            // A later confirmed alert does not bring back the closed loading form.
            form.sortButton.PerformClick();
            Ui.WaitAlert<OrderImagesAlert>(form).Controls.OfType<FillButton>().First().PerformClick();
            Ui.Pump(() => !form.maskPanel.Visible);
            Assert.False(form.customWaitForm.Visible);
        }

        [Fact]
        public void SortMovesAPictureDownAndRenumbers()
        {
            Open(Gradient("a.png"), PanelColours("b.png"));

            form.sortButton.PerformClick();
            OrderImagesAlert alert = Ui.WaitAlert<OrderImagesAlert>(form);
            ((Button)alert.Controls.Find("DownButton", true).First(b => b.Enabled)).PerformClick();
            // The Down click above moved a.png below b.png; confirming applies the new order, and
            // the form then shows b.png first.
            alert.Controls.OfType<FillButton>().First().PerformClick();

            Ui.Pump(() => form.ImageNameLabel.Text == "b.png");
            Assert.Equal(new[] { "b.png", "a.png" }, UploadImages.imageDataList.Select(d => d.fileName));
            // After the move, orderNo is renumbered to match the positions again.
            Assert.Equal(new[] { 0, 1 }, UploadImages.imageDataList.Select(d => d.orderNo));
        }

        [Fact]
        public void DeleteRemovesTheCheckedPictureThenDeleteAllEmptiesTheList()
        {
            Open(Gradient("a.png"), PanelColours("b.png"));

            form.trashButton.PerformClick();
            DeleteImagesAlert pick = Ui.WaitAlert<DeleteImagesAlert>(form);
            // The check box named "0" belongs to the first picture. It is checked, then the pick
            // and the follow-up DeleteAlert are confirmed.
            pick.Controls.Find("0", true).OfType<CustomCheckBox>().Single().Checked = true;
            pick.Controls.OfType<FillButton>().First().PerformClick();
            Ui.WaitAlert<DeleteAlert>(form).Controls.OfType<FillButton>().First().PerformClick();

            // Thumbnail 1 disappears and b.png moves to slot 0 with orderNo 0.
            Ui.Pump(() => Thumbnail(1) == null && Thumbnail(0) != null && !form.maskPanel.Visible);
            UploadImages.ImageData left = Assert.Single(UploadImages.imageDataList);
            Assert.Equal(("b.png", 0), (left.fileName, left.orderNo));

            form.trashButton.PerformClick();
            // The LineButton in the pick alert leads to DeleteAllAlert, and confirming it empties
            // the list and brings back the upload panel.
            Ui.WaitAlert<DeleteImagesAlert>(form).Controls.OfType<LineButton>().First().PerformClick();
            Ui.WaitAlert<DeleteAllAlert>(form).Controls.OfType<FillButton>().First().PerformClick();

            Ui.Pump(() => form.briviLorPanel.Controls.Contains(form.updateImagePanel));
            Assert.Empty(UploadImages.imageDataList);
        }

        [Fact]
        public void IntervalBoxFillsZerosAndCapsAt24Hours()
        {
            Open(Gradient("photo.png"));
            CustomMaskedTextBox box = form.maskedTextBox;

            // '0130' fills hh=01 and mm=30. Losing focus zero-fills the seconds, giving 01:30:00,
            // so form.intervals is 5400.
            box.Text = "0130";
            Call(box, "Box_LostFocus", box, EventArgs.Empty);
            Assert.Equal(("01:30:00", 5400), (box.Text, form.intervals));

            // '25' zero-fills to 25:00:00, which is over a day, so Enter caps it at 24:00:00, or
            // 86400.
            box.Text = "25";
            Call(box, "Box_OnKeyPress", box, new KeyPressEventArgs('\r'));
            Assert.Equal(("24:00:00", 86400), (box.Text, form.intervals));

            // Emptied, the box lays its hint panel over itself again.
            box.Text = "";
            Assert.Single(box.Controls.OfType<CustomMaskedTextBoxControl>().Single().Controls.OfType<Panel>());
        }

        [Fact]
        public void ExtendMenuClosesOnAClickElsewhereOnly()
        {
            Open();

            // Opens the menu, which is found as setPanel.
            form.ExtendButton.PerformClick();
            Assert.NotNull(SetPanel());

            // A click on the button itself keeps the menu open, while a click on briviLorPanel
            // closes it.
            Call(form.ExtendButton, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Assert.NotNull(SetPanel());

            Call(form.briviLorPanel, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Assert.Null(SetPanel());
        }

        private void Open(params string[] pictures)
        {
            // Conversion fills imageDataList before the form exists, so the form starts with these
            // pictures loaded.
            if (pictures.Length > 0)
                new ImageHelper().ConvertImageList(pictures);
            main = new MainForm();
            form = new briviLorForm(main);
            // FocusSize 2 is checked right after construction, before Show.
            Assert.Equal(2, form.BWRYDPictureBox?.FocusSize);
            form.Show();
            Ui.Pump(() => form.Visible);
        }

        private void Drop(params string[] files)
        {
            // Wraps the paths in the FileDrop format that a file drag carries.
            DataObject data = new DataObject(DataFormats.FileDrop, files);
            // Calls the upload panel's protected OnDragDrop with key state 0, point (0, 0) and the
            // Copy effect.
            Call(form.updateImagePanel, "OnDragDrop", new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
        }

        /// <summary>
        /// Raises an event the way the control itself does, through its protected or private raiser.
        /// </summary>
        private static void Call(Control control, string method, params object[] args)
        {
            // DeclaredOnly finds only methods declared on the exact type, so the loop walks up
            // base types until one declares the method.
            Type type = control.GetType();
            MethodInfo info;
            while ((info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) == null)
                type = type.BaseType;
            info.Invoke(control, args);
        }

        /// <summary>
        /// Returns null while thumbnail n does not exist yet, which the Pump conditions rely on.
        /// </summary>
        private CustomPictureBox Thumbnail(int n) =>
            form.BottomPanel.Controls.Find("pictureBoxImageData" + n, true).FirstOrDefault() as CustomPictureBox;

        private Panel ModePanel() => new FormHelper().FindPanelByName(form.briviLorPanel, "ModePanel");

        /// <summary>
        /// setPanel is searched from the whole form, while ModePanel is searched only within
        /// briviLorPanel.
        /// </summary>
        private Panel SetPanel() => new FormHelper().FindPanelByName(form, "setPanel");

        private string Gradient(string name)
        {
            using Bitmap bitmap = new Bitmap(160, 96);
            // Red runs from 0 to 255 across x and green from 0 to 255 down y, with blue fixed at
            // 128 (for example x=80 gives red 128), so most pixels fall outside the panel colours.
            for (int y = 0; y < bitmap.Height; y++)
                for (int x = 0; x < bitmap.Width; x++)
                    bitmap.SetPixel(x, y, Color.FromArgb(x * 255 / 159, y * 255 / 95, 128));
            return Save(bitmap, name);
        }

        private string PanelColours(string name)
        {
            // x / 20 gives four 20-pixel columns of black, white, red and yellow across the
            // 80-pixel width.
            Color[] colours = { Color.Black, Color.White, Color.FromArgb(255, 0, 0), Color.FromArgb(255, 255, 0) };
            using Bitmap bitmap = new Bitmap(80, 48);
            for (int y = 0; y < bitmap.Height; y++)
                for (int x = 0; x < bitmap.Width; x++)
                    bitmap.SetPixel(x, y, colours[x / 20]);
            return Save(bitmap, name);
        }

        private string Save(Bitmap bitmap, string name)
        {
            string path = Path.Combine(dir, name);
            // Always saved as PNG, whatever extension the name carries.
            bitmap.Save(path, ImageFormat.Png);
            return path;
        }
    }
}
