/*
 * Enables the Connect button only while the password box holds four or more characters, checking
 * again after every text change, including pastes and deletions that KeyPress sees too early.
 */
using DORVANIA.Properties;

namespace DORVANIA.EventHandlers
{
    internal class TextChangedHandlers
    {
        private readonly MainForm _formInstance;

        public TextChangedHandlers(MainForm formInstance)
        {
            _formInstance = formInstance;
        }

        internal void PasswordTextBox_TextChanged(object? sender, EventArgs e)
        {
            if (_formInstance.PasswordTextBox.Text.Length >= 4)
            {
                _formInstance.ConnectButton.Enabled = true;
            }
            else
            {
                _formInstance.ConnectButton.Enabled = false;
            }
        }
    }
}
