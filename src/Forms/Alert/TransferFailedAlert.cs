namespace DORVANIA.Forms.Alert
{
    /// <summary>
    /// Asked after a failed transfer or print: true tries again.
    /// </summary>
    public class TransferFailedAlert : AlertForm
    {
        public TransferFailedAlert(briviLorForm briviLorForm)
        {
            this.briviLorForm = briviLorForm;
            InitializeConfirmAlert("Transfer Failed", "The images could not be sent to the device. Try again?", "Try again");
        }
    }
}
