using DORVANIA.Controls;
using DORVANIA.Enum;
using DORVANIA.Helpers;
using DORVANIA.Properties;

namespace DORVANIA.EventHandlers
{
    /// <summary>
    /// Handlers for the main form's buttons. Each instance keeps the form it was built with and
    /// reads and writes that form's controls directly.
    /// </summary>
    internal class ButtonClickHandlers
    {
        private readonly MainForm _formInstance;
        public ButtonClickHandlers(MainForm formInstance)
        {
            _formInstance = formInstance;
        }

        /// <summary>
        /// The password is checked only while the form is in General mode. On a failed check the
        /// panel is rebuilt with the same selection and nothing is opened.
        /// </summary>
        internal void ConnectBottom_Click(object sender, EventArgs e)
        {
            DataSelectHandlers dataSelectHandlers = new();
            if (_formInstance.LoadCondition == FormLoadConditionEnum.General)
            {
                new KeyPressHandlers(_formInstance).canConnect(out bool result);
                if (!result)
                {
                    IndexFormLoad(_formInstance.ComboBoxItem);
                    return;
                }
            }

            // This sets LoadCondition to General and rebuilds the panel before the port is opened,
            // so later code in this method sees General.
            IndexFormLoad(_formInstance.ComboBoxItem);
            Serial serial = new();
            var connectResult = serial.Connect((string)_formInstance.deviceComboBox.SelectedItem!);

            if (connectResult == SerialStatusEvent.Success)
            {
                // Product ids "0" to "8" choose the picture and the number passed to briviLorForm.
                // Any other value falls to the default: TELDATRA and 9. This table must match the
                // one in SelectedIndexChangedHandlers.
                switch (dataSelectHandlers.ProductIdItem((string)_formInstance.deviceComboBox.SelectedItem!))
                {
                    case "0":
                        _formInstance.briviLorForm = new briviLorForm(Resources.NavColor, 0);
                        break;
                    case "1":
                        _formInstance.briviLorForm = new briviLorForm(Resources.ThreeColors200x200, 1);
                        break;
                    case "2":
                        _formInstance.briviLorForm = new briviLorForm(Resources.ThreeColors122x250, 2);
                        break;
                    case "3":
                        _formInstance.briviLorForm = new briviLorForm(Resources.ThreeColors200x200, 3);
                        break;
                    case "4":
                        _formInstance.briviLorForm = new briviLorForm(Resources.ThreeColors122x250, 4);
                        break;
                    case "5":
                        _formInstance.briviLorForm = new briviLorForm(Resources.ThreeColors416x240, 5);
                        break;
                    case "6":
                        _formInstance.briviLorForm = new briviLorForm(Resources.ThreeColors416x240, 6);
                        break;
                    case "7":
                        _formInstance.briviLorForm = new briviLorForm(Resources.ThreeColors152x296, 7);
                        break;
                    case "8":
                        _formInstance.briviLorForm = new briviLorForm(Resources.ThreeColors152x296, 8);
                        break;
                    default:
                        _formInstance.briviLorForm = new briviLorForm(Resources.TELDATRA, 9);
                        break;
                }
                // Join blocks the UI thread until EPD_PasswordChanged returns. The window is shown
                // only after that, and the form does not respond in the meantime.
                _formInstance.workerThread = new Thread(_formInstance.briviLorForm.EPD_PasswordChanged);
                _formInstance.isWorkerThreadRunning = true;
                _formInstance.workerThread.Start();
                _formInstance.workerThread.Join();
                if (_formInstance.LoadCondition == FormLoadConditionEnum.General)
                {
                    _formInstance.briviLorForm.Show();
                }
            }
            else if (connectResult == SerialStatusEvent.DeviceNotFound)
            {
                var errorMsg = "Unable to find a BRIVILOR device! Please select a valid COM port.";
                MessageBox.Show(errorMsg);
                _formInstance.deviceComboBox.Refresh();
            }
            else
            {
                var errorMsg = "\nFail to connect first time(Could not open port)";
                MainForm.ActiveForm!.Invalidate();
                MessageBox.Show(errorMsg);
            }

            // The list is emptied after every attempt, whether it succeeded or failed.
            _formInstance.ComboBoxList.Clear();
        }

        internal void refreshCOMBottom_Click(object sender, EventArgs e)
        {
            USBHubHelper USBHubHelper = new();
            USBHubHelper.GetUSBComName(_formInstance);
        }

        /// <summary>
        /// PasswordEncode 0 means the text is shown in plain. The mask and the eye icon are
        /// switched together so they always match.
        /// </summary>
        internal void ShowPassword_Click(object sender, EventArgs e)
        {
            if (_formInstance.PasswordTextBox.PasswordEncode == 0)
            {
                _formInstance.PasswordTextBox.PasswordEncode = '*';
                _formInstance.PasswordButton.Image = Resources.eye_slash;
            }
            else
            {
                _formInstance.PasswordTextBox.PasswordEncode = '\0';
                _formInstance.PasswordButton.Image = Resources.eye;
            }
        }

        /// <summary>
        /// Switches the form to the General layout and rebuilds the panel, keeping the selected
        /// index.
        /// </summary>
        private void IndexFormLoad(int ComboBoxItem)
        {
            _formInstance.LoadCondition = FormLoadConditionEnum.General;
            _formInstance.ComboBoxItem = ComboBoxItem;
            _formInstance.CustmerLoad();
        }
    }
}
