namespace DORVANIA.Forms.Alert
{
    /// <summary>
    /// Asked by FormHelper.UploadImage when a picture has colours the panel cannot show: true
    /// converts it, false stops the upload.
    /// </summary>
    public class BWRYAlert : AlertForm
    {
        public BWRYAlert(briviLorForm briviLorForm)
        {
            this.briviLorForm = briviLorForm;
            InitializeConfirmAlert("Color Conversion", "The picture has colors the display cannot show. It will be converted to the display's colors. Continue?", "Continue");
        }
    }
}
