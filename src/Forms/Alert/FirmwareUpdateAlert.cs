namespace DORVANIA.Forms.Alert
{
    /// <summary>
    /// Asked by FirmwareButton_Click after the file was picked: true starts the update.
    /// </summary>
    public class FirmwareUpdateAlert : AlertForm
    {
        public FirmwareUpdateAlert(briviLorForm briviLorForm)
        {
            this.briviLorForm = briviLorForm;
            InitializeConfirmAlert("Firmware Update", "Update the device firmware with the selected file? Keep the device connected during the update.", "Update");
        }
    }
}
