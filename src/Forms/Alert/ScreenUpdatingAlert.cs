namespace DORVANIA.Forms.Alert
{
    /// <summary>
    /// Notice after the device answered "curr_disp busy": its screen is still refreshing.
    /// </summary>
    public class ScreenUpdatingAlert : AlertForm
    {
        public ScreenUpdatingAlert(briviLorForm briviLorForm)
        {
            this.briviLorForm = briviLorForm;
            InitializeNoticeAlert("Screen Updating", "The device screen is updating. Please wait until it finishes, then try again.");
        }
    }
}
