/*
 * Key handlers for the interval box on the device screen and the password box on the connect
 * screen. Each instance is built for one of the two forms, so only that form's handlers have a
 * target. Enter in the interval box reuses the lost-focus logic, and the password box accepts only
 * digits and Backspace.
 */
using DORVANIA.Enum;

namespace DORVANIA.EventHandlers
{
    internal class KeyPressHandlers
    {
        private readonly MainForm _formInstance;

        private readonly briviLorForm _briviLorForm;

        public KeyPressHandlers(MainForm formInstance)
        {
            _formInstance = formInstance;
        }

        public KeyPressHandlers(briviLorForm briviLorForm)
        {
            _briviLorForm = briviLorForm;
        }

        /// <summary>
        /// Enter commits the interval time the same way leaving the box does.
        /// </summary>
        internal void maskedTextBox_KeyPress(object? sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                // Marking the key handled after the commit stops the Enter character from reaching
                // the box.
                new LostFocusHandlers(_briviLorForm).MaskedTextBox_LostFocus(sender, e);
                e.Handled = true;
            }
        }

        internal void PasswordTextBox_KeyPress(object? sender, KeyPressEventArgs e)
        {
            // KeyPress fires before the key changes the text, so this length is the text before
            // the key; TextChangedHandlers repeats the check after the change.
            if (_formInstance.PasswordTextBox.Text.Length >= 4)
            {
                _formInstance.ConnectButton.Enabled = true;
            }
            else
            {
                _formInstance.ConnectButton.Enabled = false;
            }
            // BackSpace KeyNum = 8
            if ((e.KeyChar < 48 || e.KeyChar > 57) && e.KeyChar != (char)Keys.Back)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Returns false through result and sets the error label when the password is shorter than
        /// four characters or does not parse as an int. For example, "0123" passes.
        /// </summary>
        internal void canConnect(out bool result)
        {
            int password;
            if (_formInstance.PasswordTextBox.Text.Length < 4)
            {
                _formInstance.errorMessageLabel.Text = "※Password error";
                result = false;
            }
            else if (!int.TryParse(_formInstance.PasswordTextBox.Text, out password))
            {
                _formInstance.errorMessageLabel.Text = "※Password error";
                result = false;
            }
            else
            {
                result = true;
            }
        }
    }
}
