namespace DORVANIA.Forms.Alert
{
    /// <summary>
    /// Asked after a failed firmware update: true tries again.
    /// </summary>
    public class FirmwareTryAgainAlert : AlertForm
    {
        public FirmwareTryAgainAlert(briviLorForm briviLorForm)
        {
            this.briviLorForm = briviLorForm;
            InitializeConfirmAlert("Update Failed", "The firmware update failed. Try again?", "Try again");
        }
    }
}
