using DORVANIA.Services;

namespace DORVANIA.Forms.Alert
{
    /// <summary>
    /// Asked from the extend menu: sends the old and the new 4-digit password to the device. A
    /// refusal shows GlobalSettings.originalErrorMessage and keeps the dialog open; success
    /// answers true.
    /// </summary>
    public class ChangePasswordAlert : AlertForm
    {
        private TextBox oldPasswordTextBox;
        private TextBox newPasswordTextBox;
        private Label errorLabel;
        private bool busy = false;

        public ChangePasswordAlert(briviLorForm briviLorForm)
        {
            this.briviLorForm = briviLorForm;
            InitializeAlert("Change Password", "Enter the current password and a new one (4 digits).", 400, 340);
            oldPasswordTextBox = AddPasswordBox("Current password", 120);
            newPasswordTextBox = AddPasswordBox("New password", 184);
            errorLabel = new Label()
            {
                AutoSize = false,
                Font = new Font("微软雅黑", 10F, FontStyle.Regular, GraphicsUnit.Point),
                ForeColor = Color.Red,
                Location = new Point(20, 246),
                Name = "errorLabel",
                Size = new Size(360, 24)
            };
            Controls.Add(errorLabel);
            AddLineButton("Cancel", (s, e) => EndAlert(false));
            AddFillButton("Confirm", ConfirmButton_Click);
        }

        /// <summary>
        /// Adds a caption and a masked box under it that takes up to 4 digits.
        /// </summary>
        private TextBox AddPasswordBox(string caption, int top)
        {
            Label label = new Label()
            {
                AutoSize = true,
                Font = new Font("微软雅黑", 10F, FontStyle.Regular, GraphicsUnit.Point),
                ForeColor = TextColor,
                Location = new Point(20, top),
                Text = caption
            };
            TextBox textBox = new TextBox()
            {
                Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point),
                ForeColor = TextColor,
                Location = new Point(20, top + 24),
                MaxLength = 4,
                PasswordChar = '*',
                Size = new Size(360, 29)
            };
            // Only the digits 0 to 9 and Backspace get through, as in the login box.
            textBox.KeyPress += (s, e) =>
            {
                if ((e.KeyChar < '0' || e.KeyChar > '9') && e.KeyChar != '\b')
                {
                    e.Handled = true;
                }
            };
            Controls.Add(label);
            Controls.Add(textBox);
            return textBox;
        }

        /// <summary>
        /// Sends change_password off the UI thread once both boxes hold 4 digits. Clicks while the
        /// device answers are ignored, so the dialog cannot end twice.
        /// </summary>
        private async void ConfirmButton_Click(object sender, EventArgs e)
        {
            if (busy) return;
            string oldPassword = oldPasswordTextBox.Text;
            string newPassword = newPasswordTextBox.Text;
            if (oldPassword.Length < 4 || newPassword.Length < 4)
            {
                errorLabel.Text = "※Password error";
                return;
            }
            busy = true;
            errorLabel.Text = "";
            bool changed = await Task.Run(() => new UARTProtocolService().ChangePasswordAsync(oldPassword, newPassword));
            busy = false;
            // Cancel or close may have ended the dialog while the device answered.
            if (IsDisposed) return;
            if (!changed)
            {
                errorLabel.Text = "※" + GlobalSettings.originalErrorMessage;
                return;
            }
            EndAlert(true);
        }
    }
}
