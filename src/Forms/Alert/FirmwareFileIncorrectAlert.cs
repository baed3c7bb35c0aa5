namespace DORVANIA.Forms.Alert
{
    /// <summary>
    /// Notice from FirmwareButton_Click when the firmware file is missing, not a .bin or larger
    /// than 2 MB.
    /// </summary>
    public class FirmwareFileIncorrectAlert : AlertForm
    {
        public FirmwareFileIncorrectAlert(briviLorForm briviLorForm)
        {
            this.briviLorForm = briviLorForm;
            InitializeNoticeAlert("Incorrect File", "The firmware file is incorrect. Please choose a .bin file of at most 2 MB.");
        }
    }
}
