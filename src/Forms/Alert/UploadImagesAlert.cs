namespace DORVANIA.Forms.Alert
{
    /// <summary>
    /// Asked by AddPictureButton_Click: Browse picks the pictures into files, Upload answers true
    /// when some were picked. The caller then loads files.
    /// </summary>
    public class UploadImagesAlert : AlertForm
    {
        public UploadImagesAlert(briviLorForm briviLorForm)
        {
            this.briviLorForm = briviLorForm;
            InitializeAlert("Upload Images", "Choose the images to add (up to 16 images in all).");
            AddLineButton("Browse", Browse_Click);
            AddFillButton("Upload", (s, e) => EndAlert(files != null && files.Length > 0));
        }

        /// <summary>
        /// Opens the file dialog with the same filter as Browse_Click and keeps the picked paths.
        /// </summary>
        private void Browse_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = true;
            openFileDialog.Filter = "Image Files (*.jpg, *.jpeg, *.bmp, *.png, *.gif, *.tiff)|*.jpg;*.jpeg;*.bmp;*.png;*.gif;*.tiff|All Files (*.*)|*.*";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                files = openFileDialog.FileNames;
                MessageLabel.Text = files.Length == 1
                    ? Path.GetFileName(files[0])
                    : files.Length + " images selected";
            }
        }
    }
}
