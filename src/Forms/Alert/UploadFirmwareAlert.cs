namespace DORVANIA.Forms.Alert
{
    /// <summary>
    /// First step of FirmwareButton_Click: Browse picks the firmware file into
    /// briviLorForm.firmwareFileName, Next answers true when a file was picked here.
    /// </summary>
    public class UploadFirmwareAlert : AlertForm
    {
        private bool filePicked = false;

        public UploadFirmwareAlert(briviLorForm briviLorForm)
        {
            this.briviLorForm = briviLorForm;
            InitializeAlert("Firmware Update", "Choose the firmware file (.bin).");
            AddLineButton("Browse", Browse_Click);
            AddFillButton("Next", (s, e) => EndAlert(filePicked));
        }

        /// <summary>
        /// Opens the file dialog for a .bin file and hands the path to the picture window.
        /// </summary>
        private void Browse_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Firmware (*.bin)|*.bin|All Files (*.*)|*.*";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                briviLorForm.firmwareFileName = openFileDialog.FileName;
                filePicked = true;
                MessageLabel.Text = Path.GetFileName(openFileDialog.FileName);
            }
        }
    }
}
