namespace DORVANIA.Forms.Alert
{
    /// <summary>
    /// Notice after the device refused the display interval ("show_interval error").
    /// </summary>
    public class SetIntervalTimeAlert : AlertForm
    {
        public SetIntervalTimeAlert(briviLorForm briviLorForm)
        {
            this.briviLorForm = briviLorForm;
            InitializeNoticeAlert("Interval Time", "The device did not accept the interval time. Please set another interval time.");
        }
    }
}
