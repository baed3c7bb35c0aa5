/*
 * Drives the picture window through the same clicks a user makes, then checks the device side by
 * reading the files the device writes per port (preview.bin, picture_<n>.bin, firmware.bin). Those
 * files are compared with bytes that ImageHelper computes from the same pictures. Every test
 * begins with LogIn, which creates MainForm once, selects a port, types a password, presses
 * Connect and captures the picture window that opens. Dialogs are answered by Answer<T>: the
 * FillButton confirms and the LineButton refuses. Dispose undoes the shared static and device
 * state a test may leave behind, so each test starts from a known state.
 */
using System.Reflection;
using DORVANIA.Controls;
using DORVANIA.Enum;
using DORVANIA.FormControls;
using DORVANIA.Forms.Alert;
using DORVANIA.Helpers;
using DORVANIA.Services;
using static DORVANIA.Helpers.EPDCommunicatorHelper;

namespace DORVANIA.Tests
{
    /// <summary>
    /// The picture window's jobs that talk to the device, each after a login the way the program
    /// does it, against the stand-in devices on COM3 (Peach-E73, BWRY) and COM4 (Pitaya-E42, BWR).
    /// </summary>
    public class DeviceJobTests : IDisposable
    {
        /// <summary>
        /// A per-test folder for generated pictures and firmware files; the GUID keeps runs from
        /// sharing it, and Dispose deletes it with its contents.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "tdev-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Snapshot of the static DeviceInfo values, written back in Dispose because logins and
        /// tests change them (one sets ColorType to "BW").
        /// </summary>
        private readonly (string, string, string, int, int) device = (DeviceInfo.ComPort, DeviceInfo.ProductId, DeviceInfo.ColorType, DeviceInfo.Width, DeviceInfo.Height);
        private MainForm main;
        private briviLorForm form;
        /// <summary>
        /// The device keeps a changed password for the life of the process, so this tracks the
        /// current one and Dispose changes it back whenever it differs from "1234".
        /// </summary>
        private string password = "1234";

        public DeviceJobTests()
        {
            Ui.Start();
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            if (form != null && !form.IsDisposed)
            {
                // The condition holds once no done dialog is left open or visible.
                Ui.Pump(() => form.doneForm == null || form.doneForm.IsDisposed || !form.doneForm.Visible);
            }
            // Cancelled before the connection is closed below; ?. skips it when no test created
            // one.
            GlobalSettings.cancellationTokenSource?.Cancel();
            Ui.Unplug(false);
            if (password != "1234")
            {
                // A test that went back to the main window has already closed the connection, so a
                // new one is opened before the password change.
                if (GlobalSettings.Connect == null || !GlobalSettings.Connect.IsConnected)
                {
                    new EPDCommunicator().ConnectEPDCommunicator(DeviceInfo.ComPort, DeviceInfo.BaudRate);
                }
                string current = password;
                // The device checks old_password against its current one; a failed restore fails
                // teardown rather than leaving later logins with "1234" to fail.
                Assert.True(Task.Run(() => new UARTProtocolService().ChangePasswordAsync(current, "1234")).Result);
            }
            if (GlobalSettings.Connect != null && GlobalSettings.Connect.IsConnected)
            {
                GlobalSettings.Connect.Close();
            }
            if (form != null && !form.IsDisposed)
            {
                form.mainFormClose = false;
                form.Dispose();
            }
            main?.Dispose();
            // The picture list is static and shared by every form; a fresh list keeps one test's
            // pictures out of the next.
            UploadImages.imageDataList = new List<UploadImages.ImageData>();
            (DeviceInfo.ComPort, DeviceInfo.ProductId, DeviceInfo.ColorType, DeviceInfo.Width, DeviceInfo.Height) = device;
            Directory.Delete(dir, true);
        }

        [Theory]
        [InlineData("COM3", false)]
        [InlineData("COM4", true)]
        public void PrintSendsTheSelectedPictureInThePanelsFormat(string port, bool bwr)
        {
            LogIn(port);
            Load(Picture("a.png", 0), Picture("b.png", 1));
            // Selecting the second thumbnail makes it the picture Print sends, matching
            // imageDataList[1] below.
            Thumbnail(1).PerformClick();

            form.PrintButton.PerformClick();

            Ui.Pump(() => form.doneForm != null && form.doneForm.Visible);
            Bitmap selected = UploadImages.imageDataList[1].finalImage;
            // A BWR panel (COM4) expects ProcessImage output and a BWRY panel (COM3) expects
            // ConvertBmpToBin output, both from finalImage, the bitmap that is shown and sent.
            byte[] expected = bwr ? new ImageHelper().ProcessImage(selected) : new ImageHelper().ConvertBmpToBin(selected);
            Assert.Equal(expected, File.ReadAllBytes(DeviceFile(port, "preview.bin")));
        }

        [Fact]
        public void TransferSendsEveryPictureInOrder()
        {
            LogIn();
            Load(Picture("a.png", 0), Picture("b.png", 1));

            form.TransferButton.PerformClick();
            Answer<TransferAlert>(true);

            Ui.Pump(() => form.doneForm != null && form.doneForm.Visible);
            ImageHelper helper = new ImageHelper();
            // The device deletes old picture_*.bin files on config_picture, so exactly these two
            // should exist.
            Assert.Equal(new[] { "picture_1.bin", "picture_2.bin" }, DeviceFiles("picture_*.bin").Select(Path.GetFileName).OrderBy(n => n));
            for (int i = 0; i < 2; i++)
            {
                // Device picture indices start at 1 and list indices at 0, so list entry i lands
                // in picture_{i+1}.bin.
                Assert.Equal(helper.ConvertBmpToBin(UploadImages.imageDataList[i].finalImage), File.ReadAllBytes(DeviceFile("COM3", $"picture_{i + 1}.bin")));
            }
        }

        [Fact]
        public void TransferAndPrintFailForAPanelOfAnotherColourSet()
        {
            LogIn();
            Load(Picture("a.png", 0));
            // Set after login, so the panel's colour set no longer matches the one the pictures
            // were converted for, and both calls must return false.
            DeviceInfo.ColorType = "BW";

            UARTProtocolService service = new UARTProtocolService();
            Assert.False(Task.Run(() => service.TransferAsync(10)).Result);
            Assert.False(Task.Run(() => service.PrintAsync(0)).Result);
        }

        [Fact]
        public void TransferWithAnIntervalOfZeroIsRefusedByTheDevice()
        {
            LogIn();
            Load(Picture("a.png", 0));
            // The device deletes old picture files only after the interval check passes, so a
            // refused config would leave earlier ones; removing them first lets Assert.Empty show
            // that nothing arrived.
            foreach (string file in DeviceFiles("picture_*.bin")) File.Delete(file);
            // The device refuses a durations value below 1 or above 86400 with "show_interval
            // error".
            form.intervals = 0;

            form.TransferButton.PerformClick();
            Answer<TransferAlert>(true);
            Answer<SetIntervalTimeAlert>(true);
            // The failure dialog is dismissed with its LineButton.
            Answer<TransferFailedAlert>(false);

            // The test continues once the mask is hidden and Transfer is enabled again.
            Ui.Pump(() => !form.maskPanel.Visible && form.TransferButton.Enabled);
            Assert.Empty(DeviceFiles("picture_*.bin"));
        }

        [Fact]
        public void FirmwareUpdateSendsTheFileAndReturnsToTheMainWindow()
        {
            LogIn();
            // 10000 bytes; the i / 256 term stops the pattern repeating every 256 bytes: byte 256
            // is (1792 + 1) mod 256 = 1, while byte 0 is 0.
            byte[] firmware = Enumerable.Range(0, 10000).Select(i => (byte)(i * 7 + i / 256)).ToArray();
            string file = Path.Combine(dir, "firmware.bin");
            File.WriteAllBytes(file, firmware);

            // "FirmwareButtom" is the control's name as spelled.
            ExtendMenu("FirmwareButtom");
            UploadFirmwareAlert upload = Ui.WaitAlert<UploadFirmwareAlert>(form);
            Choose(file, upload.Controls.OfType<LineButton>().First());
            upload.Controls.OfType<FillButton>().First().PerformClick();
            Answer<FirmwareUpdateAlert>(true);

            Ui.Pump(() => form.doneForm != null && form.doneForm.Visible);
            // After a successful update, the picture window is disposed and the main window is
            // shown again.
            Ui.Pump(() => form.IsDisposed && main.Visible);
            Assert.Equal(firmware, File.ReadAllBytes(DeviceFile("COM3", "firmware.bin")));
        }

        [Theory]
        [InlineData("firmware.txt", 100)]
        [InlineData("firmware.bin", 2 * 1024 * 1024 + 1)]
        public void FirmwareFileThatIsNotBinOrOver2MiBIsRefusedAndNothingSent(string name, int size)
        {
            LogIn();
            string file = Path.Combine(dir, name);
            File.WriteAllBytes(file, new byte[size]);
            // The device creates an empty firmware.bin on config_firmware, so once an old file is
            // gone, even a config message alone would show up at the final assert.
            foreach (string old in DeviceFiles("firmware.bin")) File.Delete(old);

            ExtendMenu("FirmwareButtom");
            UploadFirmwareAlert upload = Ui.WaitAlert<UploadFirmwareAlert>(form);
            Choose(file, upload.Controls.OfType<LineButton>().First());
            upload.Controls.OfType<FillButton>().First().PerformClick();
            Answer<FirmwareUpdateAlert>(true);
            Answer<FirmwareFileIncorrectAlert>(true);

            Ui.Pump(() => !form.maskPanel.Visible);
            Assert.True(form.Visible);
            Assert.False(File.Exists(DeviceFile("COM3", "firmware.bin")));
        }

        [Fact]
        public void ChangePasswordShowsTheDevicesReasonForAWrongOldOneAndTheNewOneLogsIn()
        {
            LogIn();
            ExtendMenu("ChangePasswordButtom");
            ChangePasswordAlert alert = Ui.WaitAlert<ChangePasswordAlert>(form);
            Label error = alert.Controls.OfType<Label>().Single(l => l.Name == "errorLabel");

            TypePasswords(alert, "9999", "5678");
            Ui.Pump(() => error.Text != "");
            // The label shows "※" followed by the reason string from the device's fail reply.
            Assert.Equal("※Old password incorrect", error.Text);
            // A wrong old password leaves the alert and the mask open for another try.
            Assert.True(alert.Visible && form.maskPanel.Visible);

            TypePasswords(alert, "1234", "5678");
            Ui.Pump(() => alert.IsDisposed);
            // Recorded as soon as the change succeeds, so Dispose restores it even if a later step
            // fails.
            password = "5678";
            Ui.Pump(() => form.doneForm != null && form.doneForm.Visible);
            Ui.Pump(() => !form.maskPanel.Visible);

            Click(form.DeviceNameLabel);
            Ui.Pump(() => form.IsDisposed && main.Visible);
            // main already exists, so LogIn only selects the port, types 5678 and connects.
            LogIn(typed: "5678");
            Assert.True(form.Visible);
        }

        [Fact]
        public void StatusShowsTheDeviceNameWhilePollingAnswersAndClickingItReturns()
        {
            LogIn();
            // Clearing the label means the next condition holds only after the name is written
            // again; "Peach-E73" is the name get_devinfo returns for COM3.
            form.DeviceNameLabel.Text = "";

            Ui.Pump(() => form.DeviceNameLabel.Text == "Peach-E73", 5000);
            Click(form.DeviceNameLabel);

            Ui.Pump(() => form.IsDisposed && main.Visible);
            Assert.True(GlobalSettings.cancellationTokenSource.IsCancellationRequested);
            Assert.False(GlobalSettings.Connect.IsConnected);
        }

        [Fact]
        public void PullingTheDeviceOutShowsRemoveUsbAndReturnsToTheMainWindow()
        {
            LogIn();

            Ui.Unplug(true);
            RemoveUSBAlert alert = Ui.WaitAlert<RemoveUSBAlert>(form);
            Ui.Pump(() => form.DeviceNameLabel.Text == "No Device");
            alert.Controls.OfType<FillButton>().First().PerformClick();

            Ui.Pump(() => form.IsDisposed && main.Visible);
            Ui.Unplug(false);
        }

        [Fact]
        public void ClosingThePictureWindowClosesTheMainWindowAndStopsPolling()
        {
            LogIn();

            form.Close();

            Ui.Pump(() => main.IsDisposed);
            Assert.True(GlobalSettings.cancellationTokenSource.IsCancellationRequested);
            Assert.False(GlobalSettings.Connect.IsConnected);
        }

        private void LogIn(string port = "COM3", string typed = "1234")
        {
            // Created only once per test object, so a second LogIn reuses the same main window.
            if (main == null)
            {
                main = new MainForm();
                main.Show();
                Ui.Pump(() => main.LoadCondition == FormLoadConditionEnum.General);
            }
            main.deviceComboBox.SelectedItem = port;
            main.PasswordTextBox.Text = typed;
            main.ConnectButton.PerformClick();
            // The condition assigns form as a side effect: the first visible, undisposed picture
            // window, which also excludes a window disposed by an earlier return to main.
            Ui.Pump(() => (form = Application.OpenForms.OfType<briviLorForm>().FirstOrDefault(f => f.Visible && !f.IsDisposed)) != null && !main.Visible);
            Ui.Pump(() => form.BWRYDPictureBox != null);
        }

        /// <summary>
        /// Loads the pictures the way Browse does, confirming the BWRY question.
        /// </summary>
        private void Load(params string[] files)
        {
            // The BWRY question appears while the upload task runs, so it is answered before
            // waiting for the task to finish.
            Task upload = new FormHelper().UploadImage(files, 0, form);
            Answer<BWRYAlert>(true);
            // Thumbnails are named from 0, so the last one is files.Length - 1.
            Ui.Pump(() => upload.IsCompleted && Thumbnail(files.Length - 1) != null);
            Assert.Null(upload.Exception);
        }

        private void Answer<T>(bool confirm) where T : AlertForm
        {
            T alert = Ui.WaitAlert<T>(form);
            if (confirm) alert.Controls.OfType<FillButton>().First().PerformClick();
            else alert.Controls.OfType<LineButton>().First().PerformClick();
        }

        private void ExtendMenu(string item)
        {
            form.ExtendButton.PerformClick();
            ((Button)form.Controls.Find(item, true).First()).PerformClick();
        }

        private static void TypePasswords(ChangePasswordAlert alert, string oldPassword, string newPassword)
        {
            // Sorted by Top so the old-password box comes first, whatever the order of the
            // controls collection.
            TextBox[] boxes = alert.Controls.OfType<TextBox>().OrderBy(t => t.Top).ToArray();
            boxes[0].Text = oldPassword;
            boxes[1].Text = newPassword;
            alert.Controls.OfType<FillButton>().First().PerformClick();
        }

        /// <summary>
        /// Clicks browse, and in the open-file dialog it shows types the path and presses Open.
        /// </summary>
        private static void Choose(string path, Button browse)
        {
            using System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            // The tick fires every 50 ms until a visible form titled "Open" appears, then fills it
            // in and stops.
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == "Open");
                if (dialog == null) return;
                timer.Stop();
                // The file-name box is found as an editable ComboBox of exactly that type, not a
                // subclass.
                dialog.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                dialog.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
            };
            timer.Start();
            // Clicked last because the dialog it opens may not return until it closes; the timer,
            // started first, is what closes it.
            browse.PerformClick();
        }

        private static void Click(Control control)
        {
            // Label has no PerformClick, so the protected OnClick is invoked through reflection to
            // raise Click.
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Returns null when the thumbnail does not exist yet, which Load's wait condition relies
        /// on.
        /// </summary>
        private CustomPictureBox Thumbnail(int n) =>
            form.BottomPanel.Controls.Find($"pictureBoxImageData{n}", true).FirstOrDefault() as CustomPictureBox;

        /// <summary>
        /// The per-port subfolder matches the device's layout when several ports are configured.
        /// </summary>
        private static string DeviceFile(string port, string name) => Path.Combine(Ui.Dir, port, name);

        private static string[] DeviceFiles(string pattern) =>
            Directory.CreateDirectory(Path.Combine(Ui.Dir, "COM3")).GetFiles(pattern).Select(f => f.FullName).ToArray();

        /// <summary>
        /// A photo-like PNG (not panel colours only); seed makes each one differ.
        /// </summary>
        private string Picture(string name, int seed)
        {
            string path = Path.Combine(dir, name);
            using Bitmap bitmap = new Bitmap(80, 48);
            for (int x = 0; x < bitmap.Width; x++)
            {
                for (int y = 0; y < bitmap.Height; y++)
                {
                    // Every channel stays within 0 to 255: x * 3 reaches 237, y * 5 reaches 235,
                    // and 240 - y * 5 falls to 5.
                    bitmap.SetPixel(x, y, seed == 0
                        ? Color.FromArgb(x * 3, y * 5, 128)
                        : Color.FromArgb(240 - y * 5, 200, x * 3));
                }
            }
            bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            return path;
        }
    }
}
