namespace DORVANIA.Forms.Alert
{
    /// <summary>
    /// Notice from UARTProtocolService.RemoveUSB when the device is gone; the program then
    /// returns to the main window.
    /// </summary>
    public class RemoveUSBAlert : AlertForm
    {
        public RemoveUSBAlert(briviLorForm briviLorForm)
        {
            this.briviLorForm = briviLorForm;
            InitializeNoticeAlert("Device Disconnected", "The device was disconnected. Please check the USB cable and connect again.");
        }
    }
}
