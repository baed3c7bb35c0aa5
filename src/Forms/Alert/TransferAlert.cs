namespace DORVANIA.Forms.Alert
{
    /// <summary>
    /// Asked by TransferButton_Click before all pictures are sent: true sends them.
    /// </summary>
    public class TransferAlert : AlertForm
    {
        public TransferAlert(briviLorForm briviLorForm)
        {
            this.briviLorForm = briviLorForm;
            InitializeConfirmAlert("Transfer", "Transfer all images to the device with the set interval time?", "Transfer");
        }
    }
}
