namespace DORVANIA.Forms.Alert
{
    /// <summary>
    /// Asked by FormHelper.UploadImage when a file is not a supported picture: true goes on with
    /// the whole set, false stops the upload.
    /// </summary>
    public class BmpCheckAlert : AlertForm
    {
        public BmpCheckAlert(briviLorForm briviLorForm)
        {
            this.briviLorForm = briviLorForm;
            InitializeConfirmAlert("Unsupported File", "Some of the files are not supported pictures (jpg, jpeg, bmp, png, gif, tiff). Continue anyway?", "Continue");
        }
    }
}
