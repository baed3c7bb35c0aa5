namespace DORVANIA.Forms.Alert
{
    /// <summary>
    /// Asked by FormHelper.DeleteImageAll: true deletes every picture.
    /// </summary>
    public class DeleteAllAlert : AlertForm
    {
        public DeleteAllAlert(briviLorForm briviLorForm)
        {
            this.briviLorForm = briviLorForm;
            InitializeConfirmAlert("Delete All", "Delete all images?", "Delete");
        }
    }
}
