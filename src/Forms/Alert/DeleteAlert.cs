namespace DORVANIA.Forms.Alert
{
    /// <summary>
    /// Asked by FormHelper.DeleteImage: true deletes the checked pictures.
    /// </summary>
    public class DeleteAlert : AlertForm
    {
        public DeleteAlert(briviLorForm briviLorForm)
        {
            this.briviLorForm = briviLorForm;
            InitializeConfirmAlert("Delete", "Delete the selected images?", "Delete");
        }
    }
}
