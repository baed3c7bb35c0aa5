using DORVANIA.Helpers;

namespace DORVANIA.EventHandlers
{
    internal class MouseDownHandlers
    {
        private readonly briviLorForm _briviLorForm;

        public MouseDownHandlers(briviLorForm briviLorForm)
        {
            _briviLorForm = briviLorForm;
        }

        /// <summary>
        /// A click anywhere but on the extend button closes the extend menu. The click that opens
        /// the menu reaches this handler too, after ExtendButton_Click, so it is left out.
        /// </summary>
        internal void MyForm_MouseDown(object? sender, MouseEventArgs e)
        {
            if (sender == _briviLorForm.ExtendButton) return;

            Panel setPanel;
            while ((setPanel = new FormHelper().FindPanelByName(_briviLorForm, "setPanel")) != null)
            {
                setPanel.Parent.Controls.Remove(setPanel);
            }
        }
    }
}
