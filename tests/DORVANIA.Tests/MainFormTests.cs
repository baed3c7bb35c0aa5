/*
 * Drives MainForm through its port scan, refresh, port choice, password box and connect button
 * against the devices Ui configures on COM3 and COM4, with password 1234. Each test shows a form
 * through ShowMainForm, which waits for LoadCondition to reach General. Tests then act through
 * public controls, or through protected raisers called by reflection where no public trigger
 * exists. DeviceInfo and GlobalSettings are static, so tests that change them put them back in
 * finally blocks. Ui.Unplug switches whether any device answers.
 */
using System.Reflection;
using DORVANIA.Controls;
using DORVANIA.Enum;

namespace DORVANIA.Tests
{
    public class MainFormTests
    {
        [Fact]
        public void StartListsThePortsWhereAKnownDeviceAnswers()
        {
            Ui.Start();
            using MainForm form = new MainForm();
            form.Show();
            // The scan finishes asynchronously, so messages are pumped until LoadCondition reaches
            // General before anything is asserted.
            Ui.Pump(() => form.LoadCondition == FormLoadConditionEnum.General);

            Assert.Equal(new[] { "COM3", "COM4" }, form.deviceComboBox.Items.Cast<string>());
            // The first answering port is selected, so DeviceInfo and the product label describe
            // the COM3 device.
            Assert.Equal("COM3", DeviceInfo.ComPort);
            Assert.Equal("Product: Peach-E73", form.productIdLabel.Text);
        }

        [Fact]
        public void RefreshShowsNoDeviceWhenUnpluggedAndListsThePortsAgain()
        {
            using MainForm form = ShowMainForm();
            try
            {
                // With the unplugged flag set, refresh leaves the form in Index with no ports, a
                // "No device found" label and no connect button.
                Ui.Unplug(true);
                form.refreshCOMButton.PerformClick();

                Assert.Equal(FormLoadConditionEnum.Index, form.LoadCondition);
                Assert.Empty(form.deviceComboBox.Items);
                Assert.Contains(form.briviLorIndexPanel.Controls.OfType<Label>(), l => l.Text == "No device found");
                Assert.DoesNotContain(form.ConnectButton, form.briviLorIndexPanel.Controls.Cast<Control>());

                // Once the flag is cleared, a second refresh restores General, the same two ports,
                // and the connect button in place of the label.
                Ui.Unplug(false);
                form.refreshCOMButton.PerformClick();

                Assert.Equal(FormLoadConditionEnum.General, form.LoadCondition);
                Assert.Equal(new[] { "COM3", "COM4" }, form.deviceComboBox.Items.Cast<string>());
                Assert.DoesNotContain(form.briviLorIndexPanel.Controls.OfType<Label>(), l => l.Text == "No device found");
                Assert.Contains(form.ConnectButton, form.briviLorIndexPanel.Controls.Cast<Control>());
            }
            finally
            {
                // Cleared again in finally so a failed assertion does not leave later tests with
                // no device.
                Ui.Unplug(false);
            }
        }

        [Fact]
        public void PickingAPortShowsItsProduct()
        {
            using MainForm form = ShowMainForm();
            try
            {
                // Setting SelectedItem raises the selection change; the labels, DeviceInfo and the
                // image box all switch to the COM4 device.
                form.deviceComboBox.SelectedItem = "COM4";

                Assert.Equal("Product: Pitaya-E42", form.productIdLabel.Text);
                Assert.Equal("Display: 4.2 inch, 400 x 300", form.displayLabel.Text);
                Assert.Equal("Color: Black, White, Red", form.colorLabel.Text);
                Assert.Equal(("COM4", "Pitaya-E42", "BWR", 400, 300),
                    (DeviceInfo.ComPort, DeviceInfo.ProductId, DeviceInfo.ColorType, DeviceInfo.Width, DeviceInfo.Height));
                Assert.Equal(new Size(416, 240), form.iEipictureBox.Image.Size);
            }
            finally
            {
                // Reselecting COM3 restores the static DeviceInfo that later tests read.
                form.deviceComboBox.SelectedItem = "COM3";
            }
        }

        [Fact]
        public void PasswordTakesDigitsEnablesConnectFromFourAndTogglesItsMask()
        {
            using MainForm form = ShowMainForm();

            // Digits and backspace pass; a letter, a space and the separators - / : are marked
            // handled, which drops them.
            foreach ((char key, bool passes) in new[] { ('0', true), ('9', true), ('\b', true), ('a', false), (' ', false), ('-', false), ('/', false), (':', false) })
            {
                // PressKey returns Handled, which is true for a dropped key, hence the negation.
                Assert.Equal(!passes, PressKey(form.PasswordTextBox, key));
            }

            // Connect is enabled only from four characters on: 3 characters disable it, 4 enable
            // it, and 2 disable it again.
            form.PasswordTextBox.Text = "123";
            Assert.False(form.ConnectButton.Enabled);
            form.PasswordTextBox.Text = "1234";
            Assert.True(form.ConnectButton.Enabled);
            form.PasswordTextBox.Text = "12";
            Assert.False(form.ConnectButton.Enabled);
            // TextContent and SelectionStart reach the wrapped inner TextBox, checked through the
            // box's single TextBox child.
            form.PasswordTextBox.TextContent = "4321";
            form.PasswordTextBox.SelectionStart = 2;
            Assert.Equal(("4321", 2), (form.PasswordTextBox.Text, form.PasswordTextBox.Controls.OfType<TextBox>().Single().SelectionStart));

            // Each click flips PasswordEncode between '*' and '\0' and swaps the button image;
            // NotSame compares image instances, not pixels.
            Image hiddenIcon = form.PasswordButton.Image;
            Assert.Equal('*', form.PasswordTextBox.PasswordEncode);
            Click(form.PasswordButton);
            Assert.Equal('\0', form.PasswordTextBox.PasswordEncode);
            Image shownIcon = form.PasswordButton.Image;
            Assert.NotSame(hiddenIcon, shownIcon);
            Click(form.PasswordButton);
            Assert.Equal('*', form.PasswordTextBox.PasswordEncode);
            Assert.NotSame(shownIcon, form.PasswordButton.Image);
        }

        [Fact]
        public void ConnectWithAWrongPasswordShowsTheReasonAndWithTheRightOneOpensThePictureForm()
        {
            using MainForm form = ShowMainForm();
            briviLorForm picture = null;
            try
            {
                // The device refuses 9999, and the reason arrives asynchronously, hence the pump
                // on the error label.
                form.PasswordTextBox.Text = "9999";
                form.ConnectButton.PerformClick();
                Ui.Pump(() => form.errorMessageLabel.Text != "");

                Assert.Equal("Password incorrect", form.errorMessageLabel.Text);
                Assert.Contains(form.errorMessageLabel, form.briviLorIndexPanel.Controls.Cast<Control>());
                Assert.True(form.Visible);
                // After a refusal, MainForm stays visible and no picture form is shown.
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is briviLorForm && f.Visible);

                // Waits for Connect to be enabled again before the second attempt.
                Ui.Pump(() => form.ConnectButton.Enabled);
                form.PasswordTextBox.Text = "1234";
                form.ConnectButton.PerformClick();
                // The lambda assigns picture as it searches, so the found form is kept for the
                // asserts and for cleanup.
                Ui.Pump(() => (picture = Application.OpenForms.OfType<briviLorForm>().FirstOrDefault(f => f.Visible)) != null && !form.Visible);

                Assert.Equal("Peach-E73", picture.DeviceNameLabel.Text);
                Assert.Equal("", form.errorMessageLabel.Text);
            }
            finally
            {
                // picture is still null if no picture form ever appeared.
                if (picture != null)
                {
                    picture.mainFormClose = false;
                    picture.Close();
                    picture.Dispose();
                }
                // Cancels the background work and closes the connection opened by the successful
                // connect, so the next test can open COM3 again.
                GlobalSettings.cancellationTokenSource?.Cancel();
                GlobalSettings.Connect?.Close();
            }
        }

        /// <summary>
        /// Calls Ui.Start first, then shows the form and waits until the scan reaches General; the
        /// caller owns and disposes the returned form.
        /// </summary>
        private static MainForm ShowMainForm()
        {
            Ui.Start();
            MainForm form = new MainForm();
            form.Show();
            Ui.Pump(() => form.LoadCondition == FormLoadConditionEnum.General);
            return form;
        }

        /// <summary>
        /// A key press on the text box's inner box; true when the key was discarded.
        /// </summary>
        private static bool PressKey(CustomTextBox textBox, char key)
        {
            // The inner control is held in the private field box; calling its OnKeyPress runs the
            // KeyPress handlers without real keyboard input.
            Control box = (Control)typeof(CustomTextBox).GetField("box", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(textBox);
            KeyPressEventArgs args = new KeyPressEventArgs(key);
            typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { args });
            return args.Handled;
        }

        private static void Click(Control control)
        {
            // Calls the protected OnClick, so Click handlers run on controls that offer no
            // PerformClick.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }
    }
}
