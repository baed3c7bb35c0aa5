namespace DORVANIA.Forms.Alert
{
    /// <summary>
    /// Notice from FormHelper.UploadImage (pictures added with the add button) when there would be
    /// more than 16 pictures; nothing is added.
    /// </summary>
    public class AddImagesCountAlert : AlertForm
    {
        public AddImagesCountAlert(briviLorForm briviLorForm)
        {
            this.briviLorForm = briviLorForm;
            InitializeNoticeAlert("Too Many Images", "Up to 16 images in all can be loaded. Adding these would go over the limit; please choose fewer images.");
        }
    }
}
