namespace DORVANIA.Forms.Alert
{
    /// <summary>
    /// Notice from FormHelper.UploadImage (dropped or browsed pictures) when there would be more
    /// than 16 pictures; nothing is loaded.
    /// </summary>
    public class ImagesCountAlert : AlertForm
    {
        public ImagesCountAlert(briviLorForm briviLorForm)
        {
            this.briviLorForm = briviLorForm;
            InitializeNoticeAlert("Too Many Images", "Up to 16 images can be loaded. Please choose fewer images.");
        }
    }
}
