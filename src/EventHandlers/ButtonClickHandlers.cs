/*
 * Handles the button and picture clicks for both the connect screen (MainForm) and the device
 * screen (briviLorForm). On the connect screen it connects through UARTProtocolService. On the
 * device screen it runs firmware update, image upload, ordering and deletion, the choice of one of
 * four colour schemes and a dithering mode per image, and transfer or print. Per-image state lives
 * in the static imageDataList imported from UploadImages, indexed by briviLorForm.pictureBoxIndex.
 * Controls are tied back to list entries by their names, such as pictureBoxImageData{n} and
 * ModePictureBox{mode}_{n}. Serial work runs through Task.Run behind a loading alert, and the user
 * can retry it; failure reasons are read from GlobalSettings.originalErrorMessage.
 */
using System.Text.RegularExpressions;
using DORVANIA.Helpers;
using DORVANIA.Services;
using DORVANIA.Enum;
using DORVANIA.Controls;
using static DORVANIA.UploadImages;
namespace DORVANIA.EventHandlers
{
    internal class ButtonClickHandlers
    {
        /// <summary>
        /// The device screen this instance acts on. The constructor sets it when given a
        /// briviLorForm; ConnectButton_Click creates it when it is null or disposed.
        /// </summary>
        briviLorForm _briviLorForm;
        /// <summary>
        /// The connect screen. It is null when the instance was built from a briviLorForm, so the
        /// connect-screen handlers need an instance built from MainForm.
        /// </summary>
        MainForm _mainForm;
        /// <summary>
        /// Number of BW dithering modes. It is the loop bound in BWModePicture_Click and the tile
        /// count in CreateDitherMode, so each image's bwDitheredImageModeList needs at least this
        /// many entries.
        /// </summary>
        private int WBModelCount = 5;
        /// <summary>
        /// Same role as WBModelCount for the BWRY dithering modes and bwryDitheredImageModeList.
        /// </summary>
        private int WBRYModelCount = 5;
        /// <summary>
        /// At most one of the two form fields is set; a Form of any other type leaves both null.
        /// </summary>
        public ButtonClickHandlers(Form form)
        {
            if (form is briviLorForm)
            {
                _briviLorForm = form as briviLorForm;
            }
            else if (form is MainForm)
            {
                _mainForm = form as MainForm;
            }
        }
        /// <summary>
        /// Connect Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal async void ConnectButton_Click(object sender, EventArgs e)
        {
            #region index.html按钮响应事件
            UARTProtocolService UARTProtocolService = new UARTProtocolService();

            // Both the shared message and the label are cleared, so the label shows only the
            // reason from this attempt.
            GlobalSettings.originalErrorMessage = "";
            _mainForm.errorMessageLabel.Text = "";

            bool submit = true;
            // Accepts zero to four ASCII letters or digits. For example, "12a4" passes, while
            // "12345" and "1 2" set submit to false.
            Regex regex = new Regex("^[a-zA-Z0-9]{0,4}$");
            // Disabled for the whole attempt so a second click cannot start another connection. It
            // is re-enabled at the end on every path.
            _mainForm.ConnectButton.Enabled = false;

            // 检查_briviLorForm是否为null或者已经被释放
            if (_briviLorForm == null || _briviLorForm.IsDisposed)
            {
                // The new device screen is given the connect screen; the return handlers later
                // show it again through briviLorForm.mainForm.
                _briviLorForm = new briviLorForm(_mainForm);
            }

            if (_mainForm.PasswordTextBox.Text.Contains(" ") || !regex.IsMatch(_mainForm.PasswordTextBox.Text))
            {
                submit = false;

                GlobalSettings.originalErrorMessage = "Password incorrect";
            }
            else
            {
                // Runs on a worker thread so the UI stays live while the serial exchange runs; the
                // password is read here, on the UI thread. On failure the service is expected to
                // leave its reason in GlobalSettings.originalErrorMessage, which is shown below.
                string password = _mainForm.PasswordTextBox.Text;
                submit = await Task.Run(() => UARTProtocolService.ConnectAsync(password, _briviLorForm));
            }

            if (submit)
            {
                // On success the device screen replaces the connect screen. The same briviLorForm
                // instance is reused on later connects unless it has been disposed.
                _briviLorForm.Show();
                _mainForm.Hide();
            }
            else
            {
                _mainForm.errorMessageLabel.Text = GlobalSettings.originalErrorMessage;
                // The label is placed 4 pixels below the password box and added to the index panel
                // here, because CustmerLoad never adds errorMessageLabel itself.
                _mainForm.errorMessageLabel.Location = new Point(20, _mainForm.PasswordTextBox.Bottom + 4);
                _mainForm.briviLorIndexPanel.Controls.Add(_mainForm.errorMessageLabel);

                // Closes any port the failed attempt left open, so the next attempt starts from a
                // closed connection.
                if (GlobalSettings.Connect != null && GlobalSettings.Connect.IsConnected)
                {
                    GlobalSettings.Connect.Close();
                }
            }

            _mainForm.ConnectButton.Enabled = true;
            #endregion
        }
        /// <summary>
        /// Refresh COM Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void refreshCOMButton_Click(object sender, EventArgs e)
        {
            #region index.html按钮响应事件
            USBHubHelper usbHubHelper = new USBHubHelper();
            // Resets to the Index layout with item 0 selected. GetUSBComName refills the port list
            // before CustmerLoad lays out the panel, so CustmerLoad sees the new port count.
            _mainForm.LoadCondition = FormLoadConditionEnum.Index;
            _mainForm.ComboBoxItem = 0;
            usbHubHelper.GetUSBComName(_mainForm);
            _mainForm.CustmerLoad();
            #endregion
        }
        /// <summary>
        /// Show Or Hide Password Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void ShowPassword_Click(object sender, EventArgs e)
        {
            #region index.html按钮响应事件
            // '*' masks the text and '\0' shows it. The icon is swapped in the same branch so it
            // stays in step with the masking state.
            if (_mainForm.PasswordTextBox.PasswordEncode == '*')
            {
                _mainForm.PasswordTextBox.PasswordEncode = '\0';
                _mainForm.PasswordButton.Image = Properties.Resources.eye;
            }
            else
            {
                _mainForm.PasswordTextBox.PasswordEncode = '*';
                _mainForm.PasswordButton.Image = Properties.Resources.eye_slash;
            }
            #endregion
        }

        internal void returnMainForm_Click(object sender, EventArgs e)
        {
            #region index.html按钮响应事件
            // mainFormClose is cleared before Close(). FirmwareButton_Click does the same before
            // closing, so the flag is false on each path that goes back to the connect screen.
            _briviLorForm.mainFormClose = false;

            _briviLorForm.mainForm.Show();
            _briviLorForm.Close();
            #endregion
        }
        /// <summary>
        /// Builds a new settings popup on each click and anchors it at ExtendButton's bottom-right
        /// corner. The popup is found and removed by its name "setPanel" in the Firmware Update and
        /// Change Password handlers.
        /// </summary>
        internal void ExtendButton_Click(object sender, EventArgs e)
        {
            #region brivilor.html按钮响应事件
            Panel setPanel = new Panel
            {
                BackColor = Color.White,
                Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point),
                ForeColor = Color.White,
                Location = new Point(_briviLorForm.ExtendButton.Location.X + _briviLorForm.ExtendButton.Width, _briviLorForm.ExtendButton.Location.Y + _briviLorForm.ExtendButton.Height),
                Margin = new Padding(4, 5, 4, 5),
                MinimumSize = new Size(1, 1),
                Name = "setPanel",
                Size = new Size(280, 108),
                TabIndex = 3
            };
            setPanel.Paint -= new PaintEventHandler(onPanelPaint);
            setPanel.Paint += new PaintEventHandler(onPanelPaint);

            Button FirmwareButton = new Button
            {
                FlatStyle = FlatStyle.Flat,
                Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point),
                ForeColor = Color.Black,
                Location = new Point(4, 8),
                MinimumSize = new Size(1, 1),
                Name = "FirmwareButtom",
                Padding = new Padding(24, 0, 0, 0),
                Size = new Size(274, 46),
                TabIndex = 0,
                Text = "Firmware Update",
                TextAlign = ContentAlignment.MiddleLeft
            };
            // A flat style with border size 0 leaves the two buttons frameless inside the border
            // that onPanelPaint draws for the panel.
            FirmwareButton.FlatAppearance.BorderSize = 0;
            FirmwareButton.Click -= new System.EventHandler(FirmwareButton_Click);
            FirmwareButton.Click += new System.EventHandler(FirmwareButton_Click);

            Button ChangePasswordButton = new Button
            {
                FlatStyle = FlatStyle.Flat,
                Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point),
                ForeColor = Color.Black,
                Location = new Point(4, 59),
                MinimumSize = new Size(1, 1),
                Name = "ChangePasswordButtom",
                Padding = new Padding(24, 0, 0, 0),
                Size = new Size(274, 46),
                TabIndex = 1,
                Text = "Change Password",
                TextAlign = ContentAlignment.MiddleLeft
            };
            ChangePasswordButton.FlatAppearance.BorderSize = 0;
            ChangePasswordButton.Click -= new System.EventHandler(ChangePasswordButton_Click);
            ChangePasswordButton.Click += new System.EventHandler(ChangePasswordButton_Click);

            setPanel.Controls.Add(FirmwareButton);
            setPanel.Controls.Add(ChangePasswordButton);
            _briviLorForm.Controls.Add(setPanel);
            // The popup overlaps other controls of the form, so it is raised above them.
            setPanel.BringToFront();
            #endregion
        }
        internal async void ChangePasswordButton_Click(object sender, EventArgs e)
        {
            #region brivilor.html按钮响应事件
            FormHelper _formHelper = new FormHelper();
            ChildFormHelper _childFormHelper = new ChildFormHelper(_briviLorForm);

            // The popup is looked up by the name ExtendButton_Click gave it; null means it is
            // already gone, and then nothing is removed.
            Panel? uIPanel = _formHelper.FindPanelByName(_briviLorForm, "setPanel");
            if (uIPanel != null)
            {
                _briviLorForm.Controls.Remove(uIPanel);
            }

            // AlertDone runs only when the change-password alert returns true.
            if (!await _childFormHelper.Alert(AlertEnum.ChangePasswordAlert)) return;
            _childFormHelper.AlertDone();
            #endregion
        }
        internal async void FirmwareButton_Click(object sender, EventArgs e)
        {
            #region brivilor.html按钮响应事件
            FormHelper _formHelper = new FormHelper();
            ChildFormHelper _childFormHelper = new ChildFormHelper(_briviLorForm);

            Panel? Panel = _formHelper.FindPanelByName(_briviLorForm, "setPanel");
            if (Panel != null)
            {
                _briviLorForm.Controls.Remove(Panel);
            }

            // Two confirmations in a row, UploadFirmwareAlert and then FirmwareUpdateAlert. If
            // either returns false, the handler ends without contacting the device.
            if (!await _childFormHelper.Alert(AlertEnum.UploadFirmwareAlert)) return;
            if (await _childFormHelper.Alert(AlertEnum.FirmwareUpdateAlert))
            {
                UARTProtocolService UARTProtocolService = new UARTProtocolService();

                bool submit = true;
                // The path comes from briviLorForm.firmwareFileName. A missing file shows
                // FirmwareFileIncorrectAlert and stops.
                String filePath = _briviLorForm.firmwareFileName;
                if (!File.Exists(filePath))
                {
                    await _childFormHelper.Alert(AlertEnum.FirmwareFileIncorrectAlert);
                    return;
                }

                // The whole file is read before the checks. Only a file whose extension is ".bin",
                // compared in lower case, and whose size is at most 2,097,152 bytes (2 MiB) is
                // sent.
                byte[] binary = System.IO.File.ReadAllBytes(filePath);
                if (Path.GetExtension(_briviLorForm.firmwareFileName).ToLower() != ".bin" || binary.Length > 2097152)
                {
                    await _childFormHelper.Alert(AlertEnum.FirmwareFileIncorrectAlert);
                    return;
                }

                bool UpdateResult;
                bool tryAgain;

                // 使用 Loading.Show 开始加载，并确保在加载过程中保持UI响应
                do
                {
                    // Each pass resets the flags, shows the loading alert, and sends the firmware
                    // on a worker thread. On failure it hides the loading alert and asks whether
                    // to retry; the loop repeats only while that alert returns true.
                    tryAgain = false;
                    UpdateResult = true;
                    // 将耗时操作异步化
                    _childFormHelper.AlertLoading();

                    // The lambda captures binary, so every retry sends the same bytes that were
                    // read once above.
                    UpdateResult = await Task.Run(() => UARTProtocolService.UpdateFirmwareAsync(binary));

                    if (!UpdateResult)
                    {
                        _childFormHelper.CloseLoading();

                        // Only "curr_disp busy" gets its own alert before the retry prompt; any
                        // other reason goes straight to FirmwareTryAgainAlert.
                        switch (GlobalSettings.originalErrorMessage)
                        {
                            case "curr_disp busy":
                                await _childFormHelper.Alert(AlertEnum.ScreenUpdatingAlert);
                                break;
                        }
                        tryAgain = await _childFormHelper.Alert(AlertEnum.FirmwareTryAgainAlert);
                    }
                } while (tryAgain);

                // 使用 Loading.Hide 结束加载并确保 finally 块执行
                _childFormHelper.CloseLoading();

                // UpdateResult holds the last pass's outcome, so a failure the user declined to
                // retry skips this block. After success, DeviceInfo.FirmwareVer is emptied and the
                // app returns to the connect screen the same way returnMainForm_Click does.
                if (UpdateResult)
                {
                    await _childFormHelper.AlertDone();
                    DeviceInfo.FirmwareVer = "";
                    _briviLorForm.mainFormClose = false;
                    _briviLorForm.mainForm.Show();
                    _briviLorForm.Close();
                }
            }
            #endregion
        }
        internal async void Browse_Click(object sender, EventArgs e)
        {
            #region brivilor.html按钮响应事件
            FormHelper _formHelper = new FormHelper();
            // Set to false and not read again in this handler.
            bool AlertAnswer = false;

            // 创建 OpenFileDialog 控件
            using OpenFileDialog openFileDialog = new OpenFileDialog();

            // 启用多选支持
            openFileDialog.Multiselect = true;

            // 设置文件过滤器，可以指定要显示的文件类型
            openFileDialog.Filter = "Image Files (*.jpg, *.jpeg, *.bmp, *.png, *.gif, *.tiff)|*.jpg;*.jpeg;*.bmp;*.png;*.gif;*.tiff|All Files (*.*)|*.*";

            // 打开文件对话框，并检查用户是否选择了文件
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // 获取用户选择的文件路径列表
                string[] files = openFileDialog.FileNames;

                // Files picked here are passed with mode 0, while AddPictureButton_Click passes
                // mode 1 with the form's stored ImagesFileName list; UploadImage decides what the
                // mode means.
                _formHelper.UploadImage(files, 0, _briviLorForm);
            }
            #endregion
        }
        internal async void AddPictureButton_Click(object sender, EventArgs e)
        {
            #region brivilor.html按钮响应事件
            ChildFormHelper _childFormHelper = new ChildFormHelper(_briviLorForm);
            FormHelper _formHelper = new FormHelper();

            // Nothing is uploaded unless UploadImagesAlert returns true.
            if (!await _childFormHelper.Alert(AlertEnum.UploadImagesAlert)) return;

            _formHelper.UploadImage(_briviLorForm.ImagesFileName, 1,_briviLorForm);
            #endregion
        }
        internal async void OrderButton_Click(object sender, EventArgs e)
        {
            #region brivilor.html按钮响应事件
            ChildFormHelper _childFormHelper = new ChildFormHelper(_briviLorForm);
            FormHelper _formHelper = new FormHelper();

            // After OrderImagesAlert returns true, BottomPanel is handed to GeneratePictureBoxes
            // together with the form.
            if (!await _childFormHelper.Alert(AlertEnum.OrderImagesAlert)) return;


            _formHelper.GeneratePictureBoxes(_briviLorForm.BottomPanel, _briviLorForm);
            #endregion
        }
        internal async void DeleteButton_Click(object sender, EventArgs e)
        {
            #region brivilor.html按钮响应事件
            ChildFormHelper _childFormHelper = new ChildFormHelper(_briviLorForm);
            FormHelper _formHelper = new FormHelper();

            // Nothing is removed in this handler. After DeleteImagesAlert returns true, it only
            // checks imageDataList, and when the list is empty it reloads the device screen
            // through briviLorIndexLoad.
            if (!await _childFormHelper.Alert(AlertEnum.DeleteImagesAlert)) return;

            if (imageDataList.Count == 0)
            {
                _briviLorForm.briviLorIndexLoad();
            }
            #endregion
        }
        internal void PictureBox_Click(object sender, EventArgs e)
        {
            #region brivilor.html按钮响应事件
            FormHelper _formHelper = new FormHelper();
            ImageHelper _imageHelper = new ImageHelper();

            // The right-hand controls and any mode panel from the previous selection are removed
            // first; the controls for this image are added back below.
            _briviLorForm.RightBottomPanel.Controls.Clear();
            _formHelper.RemoveAllModePanels(_briviLorForm.briviLorPanel, "ModePanel");

            CustomPictureBox clickedPictureBox = sender as CustomPictureBox;

            if (clickedPictureBox != null)
            {
                // The list index is parsed from the thumbnail's name; for example,
                // "pictureBoxImageData3" gives pictureBoxIndex 3. A name whose remainder is not a
                // number makes Convert.ToInt32 throw.
                _briviLorForm.pictureBoxIndex = Convert.ToInt32(clickedPictureBox.Name.Replace("pictureBoxImageData", ""));
                var height = imageDataList[_briviLorForm.pictureBoxIndex].originalheight.ToString();
                var width = imageDataList[_briviLorForm.pictureBoxIndex].originalwidth.ToString();
                // The text reads width first; for example, an 800 by 480 image shows "Original
                // Size: 800*480".
                _briviLorForm.OriginalSizeLabel.Text = "Original Size: " + width + "*" + height;

                var name = imageDataList[_briviLorForm.pictureBoxIndex].fileName;
                // Only the label text gets underscores in place of spaces; the stored fileName
                // keeps its spaces.
                name = name.Replace(" ", "_");
                _briviLorForm.ImageNameLabel.Text = name;

                // The preview starts from the image's current finalImage; replaying the stored
                // scheme below may replace it.
                _briviLorForm.PreviewPictureBox.Image = imageDataList[_briviLorForm.pictureBoxIndex].finalImage;
                _briviLorForm.PreviewPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;

                // Find the associated label and set its fore color
                Label associatedLabel = _briviLorForm.Controls.Find($"labelImageData{_briviLorForm.pictureBoxIndex}", true).FirstOrDefault() as Label;
                if (associatedLabel != null)
                {
                    // The selected thumbnail's label takes the same colour the tiles use as
                    // FocusColor; the loop further down resets every other label.
                    associatedLabel.ForeColor = Color.FromArgb(59, 128, 28);
                }
                // Only images that are not solid colour get the scheme grid. For solid-colour
                // images the else branch instead resizes BottomPanel to 769 by 170.
                if (!imageDataList[_briviLorForm.pictureBoxIndex].solidColor)
                {
                    // Set the BWRYPictureBox name and image.

                    _briviLorForm.BWPictureBox.Name = _briviLorForm.BWDPictureBox.Name = _briviLorForm.BWRYDPictureBox.Name = _briviLorForm.BWRYPictureBox.Name = clickedPictureBox.Name;

                    // All four scheme tiles were just given the thumbnail's name, so they refer to
                    // the same list entry. Each tile shows its scheme cropped to 90 by 54, and the
                    // dithered tiles use the first mode in their list.
                    _briviLorForm.BWRYPictureBox.Image = _imageHelper.CropImage(imageDataList[_briviLorForm.pictureBoxIndex].bwryImage, 90, 54);
                    _briviLorForm.BWRYDPictureBox.Image = _imageHelper.CropImage(imageDataList[_briviLorForm.pictureBoxIndex].bwryDitheredImageModeList.FirstOrDefault(), 90, 54);


                    _briviLorForm.BWPictureBox.Image = _imageHelper.CropImage(imageDataList[_briviLorForm.pictureBoxIndex].bwImage, 90, 54);
                    _briviLorForm.BWDPictureBox.Image = _imageHelper.CropImage(imageDataList[_briviLorForm.pictureBoxIndex].bwDitheredImageModeList.FirstOrDefault(), 90, 54); ;

                    // SchemeLabel heads the grid at y 0; InitializeQuadrantStyle places the tiles
                    // from y 40 downward.
                    _briviLorForm.SchemeLabel.Location = new Point(20, 0);
                    _briviLorForm.SchemeLabel.AutoSize = true;
                    _briviLorForm.SchemeLabel.Font = new Font("微软雅黑", 8F, FontStyle.Bold, GraphicsUnit.Point);
                    _briviLorForm.SchemeLabel.ForeColor = Color.Gray;
                    _briviLorForm.SchemeLabel.Size = new Size(192, 16);
                    _briviLorForm.SchemeLabel.Text = "Color Scheme";

                    InitializeQuadrantStyle();   // Initialize quadrant style PictureBoxes
                    AddColorSchemeControls();   // Add color scheme controls to the right bottom panel

                }
                else
                {
                    _briviLorForm.BottomPanel.Size = new Size(769, 170);
                }

                // intervals is kept in seconds on the form. A value of zero leaves the box blank
                // instead of showing a formatted zero time.
                if (_briviLorForm.intervals != 0)
                    _briviLorForm.maskedTextBox.Text = _formHelper.SecondsToFormattedTime(_briviLorForm.intervals);
                else
                    _briviLorForm.maskedTextBox.Text = "";

                // The interval box and print button are added for every image.
                // UpdateControlPositions puts them below the scheme grid, or near the top when the
                // image is solid colour and has no grid.
                AddRequiredControls();      // Add required controls to the right bottom panel
                UpdateControlPositions(imageDataList[_briviLorForm.pictureBoxIndex].solidColor == false);

                // Remove focus and restore default colors for other PictureBoxes and associated labels
                for (int i = 0; i < imageDataList.Count(); i++)
                {
                    // Every other thumbnail loses its border colour, focus flag and label colour,
                    // so only the clicked one stays marked. Controls that are not found are
                    // skipped.
                    if (i != _briviLorForm.pictureBoxIndex)
                    {
                        CustomPictureBox otherPictureBox = _briviLorForm.Controls.Find($"pictureBoxImageData{i}", true).FirstOrDefault() as CustomPictureBox;
                        if (otherPictureBox != null)
                        {
                            otherPictureBox.BorderColor = Color.FromArgb(235, 235, 235);
                            otherPictureBox.HasFocus = false;
                        }

                        Label label = _briviLorForm.Controls.Find($"labelImageData{i}", true).FirstOrDefault() as Label;
                        if (label != null)
                        {
                            label.ForeColor = Color.FromArgb(92, 92, 92);
                        }
                    }
                }

                // The stored ColorSchemeNo is replayed by simulating a click on the matching tile.
                // That click rebuilds the preview, and for schemes 2 and 4 also the mode panel,
                // through ProcessDitheringPictureBoxClick. Any other number leaves the preview on
                // finalImage with no tile selected.
                if (!imageDataList[_briviLorForm.pictureBoxIndex].solidColor)
                {
                    Panel? uIPanel = _formHelper.FindPanelByName(_briviLorForm, "ModePanel");
                    if (uIPanel != null) uIPanel.Controls.Clear();

                    switch (imageDataList[_briviLorForm.pictureBoxIndex].ColorSchemeNo)
                    {
                        case 1:
                            _formHelper.TriggerClickEvent(_briviLorForm.BWPictureBox);
                            break;
                        case 2:
                            _formHelper.TriggerClickEvent(_briviLorForm.BWDPictureBox);
                            break;
                        case 3:
                            _formHelper.TriggerClickEvent(_briviLorForm.BWRYPictureBox);
                            break;
                        case 4:
                            _formHelper.TriggerClickEvent(_briviLorForm.BWRYDPictureBox);
                            break;
                    }
                }
                else
                {
                    _formHelper.RemoveAllModePanels(_briviLorForm.briviLorPanel, "ModePanel");
                }
            }
            #endregion
        }

        internal void BWPictureBox_Click(object sender, EventArgs e)
        {
            #region brivilor.html按钮响应事件
            // Scheme numbers are 1 for BW, 2 for BW dithering, 3 for BWRY and 4 for BWRY
            // dithering. UpdatePreviewImage and the replay in PictureBox_Click use the same
            // numbering.
            ProcessDitheringPictureBoxClick(sender, 1);
            #endregion
        }
        internal void BWRYPictureBox_Click(object sender, EventArgs e)
        {
            ProcessDitheringPictureBoxClick(sender, 3);
        }
        internal void BWDitheringPictureBox_Click(object sender, EventArgs e)
        {
            #region brivilor.html按钮响应事件
            ProcessDitheringPictureBoxClick(sender, 2);
            #endregion
        }
        internal void BWRYDitheringPictureBox_Click(object sender, EventArgs e)
        {
            #region brivilor.html按钮响应事件
            ProcessDitheringPictureBoxClick(sender, 4);
            #endregion
        }


        /// <summary>
        /// Handles a click on one tile in the BW mode panel. The tile's name is split on '_'; for
        /// "ModePictureBox3_2" the prefix "ModePictureBox3" marks mode 3 and 2 is the image index.
        /// The loop visits modes 1 to WBModelCount: the match becomes the preview, finalImage and
        /// bwModeNo, while the others lose focus and their labels turn grey.
        /// </summary>
        private void BWModePicture_Click(object sender, System.EventArgs e)
        {
            #region brivilor.html按钮响应事件
            FormHelper _formHelper = new FormHelper();

            CustomPictureBox TempPictureBox = sender as CustomPictureBox;
            if (TempPictureBox != null)
            {
                string[] nameParts = TempPictureBox.Name.Split('_');
                string modeName = nameParts[0];
                int tempOrderNo = Convert.ToInt32(nameParts[1]);

                for (int i = 0; i < WBModelCount; i++)
                {
                    int modelID = i + 1;
                    // Labels are found by mode number alone (ModelLebal{n}), while tiles also
                    // carry the image index in their name.
                    var ModePictureBox = _briviLorForm.Controls.Find($"ModePictureBox{modelID}_{nameParts[1]}", true).FirstOrDefault() as CustomPictureBox;
                    var ModelLabel = _briviLorForm.Controls.Find($"ModelLebal{modelID}", true).FirstOrDefault() as Label;

                    // Split always returns at least one element, so modeName is never null here.
                    if (modeName != null)
                    {
                        if (modeName == $"ModePictureBox{modelID}")
                        {
                            ModelLabel.ForeColor = Color.FromArgb(59, 128, 28);
                            // The list index is the mode ID minus one, so mode 3 reads
                            // bwDitheredImageModeList[2].
                            _briviLorForm.PreviewPictureBox.Image = imageDataList[tempOrderNo].bwDitheredImageModeList[i];
                            imageDataList[tempOrderNo].finalImage = imageDataList[tempOrderNo].bwDitheredImageModeList[i];
                            imageDataList[tempOrderNo].bwModeNo = modelID;
                        }
                        else
                        {
                            ModelLabel.ForeColor = Color.FromArgb(133, 133, 133);
                            ModePictureBox.BorderColor = Color.FromArgb(235, 235, 235);
                            ModePictureBox.HasFocus = false;
                        }
                    }
                }

                // Runs once after the loop, when finalImage already holds the chosen mode.
                _formHelper.RefreshBottomPanelPicture(_briviLorForm);
            }
            #endregion
        }
        /// <summary>
        /// Same flow as BWModePicture_Click, but over WBRYModelCount modes, reading
        /// bwryDitheredImageModeList and storing bwryModeNo.
        /// </summary>
        private void BWRYModePicture_Click(object sender, System.EventArgs e)
        {
            #region brivilor.html按钮响应事件
            FormHelper _formHelper = new FormHelper();

            CustomPictureBox TempPictureBox = sender as CustomPictureBox;
            if (TempPictureBox != null)
            {
                string[] nameParts = TempPictureBox.Name.Split('_');
                string modeName = nameParts[0];
                int tempOrderNo = Convert.ToInt32(nameParts[1]);

                for (int i = 0; i < WBRYModelCount; i++)
                {
                    int modelID = i + 1;
                    var ModePictureBox = _briviLorForm.Controls.Find($"ModePictureBox{modelID}_{nameParts[1]}", true).FirstOrDefault() as CustomPictureBox;
                    var ModelLabel = _briviLorForm.Controls.Find($"ModelLebal{modelID}", true).FirstOrDefault() as Label;

                    if (modeName != null)
                    {
                        if (modeName == $"ModePictureBox{modelID}")
                        {
                            ModelLabel.ForeColor = Color.FromArgb(59, 128, 28);
                            _briviLorForm.PreviewPictureBox.Image = imageDataList[tempOrderNo].bwryDitheredImageModeList[i];
                            imageDataList[tempOrderNo].finalImage = imageDataList[tempOrderNo].bwryDitheredImageModeList[i];
                            imageDataList[tempOrderNo].bwryModeNo = modelID;
                        }
                        else
                        {
                            ModelLabel.ForeColor = Color.FromArgb(133, 133, 133);
                            ModePictureBox.BorderColor = Color.FromArgb(235, 235, 235);
                            ModePictureBox.HasFocus = false;
                        }
                    }
                }

                _formHelper.RefreshBottomPanelPicture(_briviLorForm);
            }
            #endregion
        }

        /// <summary>
        /// Transfer Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal async void TransferButton_Click(object sender, EventArgs e)
        {
            #region brivilor.html按钮响应事件
            FormHelper _formHelper = new FormHelper();
            UARTProtocolService UARTProtocolService = new UARTProtocolService();
            ChildFormHelper _childFormHelper = new ChildFormHelper(_briviLorForm);
            // The sender must be a Button, or the cast throws. It stays disabled through the
            // confirmation and all retries, and it is re-enabled whether or not the transfer was
            // confirmed.
            Button navButton = (Button)sender;
            navButton.Enabled = false;

            bool submit = true;

            bool Result = await _childFormHelper.Alert(AlertEnum.TransferAlert);
            if (Result)
            {
                bool TransferResult;
                bool tryAgain;

                // 使用 Loading.Show 开始加载，并确保在加载过程中保持UI响应
                do
                {
                    tryAgain = false;
                    TransferResult = true;
                    // 将耗时操作异步化
                    _childFormHelper.AlertLoading();

                    // The form's interval in seconds is sent with the transfer. A "show_interval
                    // error" reply gets SetIntervalTimeAlert before the retry prompt.
                    TransferResult = await Task.Run(() => UARTProtocolService.TransferAsync(_briviLorForm.intervals));
                    if (!TransferResult)
                    {
                        _childFormHelper.CloseLoading();

                        switch (GlobalSettings.originalErrorMessage)
                        {
                            case "curr_disp busy":
                                await _childFormHelper.Alert(AlertEnum.ScreenUpdatingAlert);
                                break;
                            case "show_interval error":
                                await _childFormHelper.Alert(AlertEnum.SetIntervalTimeAlert);
                                break;
                        }
                        tryAgain = await _childFormHelper.Alert(AlertEnum.TransferFailedAlert);
                    }
                } while (tryAgain);

                // 使用 Loading.Hide 结束加载并确保 finally 块执行
                _childFormHelper.CloseLoading();

                // Only a pass that succeeded ends in AddDone; declining a retry after a failure
                // skips it.
                if (TransferResult) _childFormHelper.AlertDone();
            }

            navButton.Enabled = true;

            // Afterwards, clicking the first thumbnail again rebuilds the right-hand panels and
            // sets pictureBoxIndex back to 0. When there are no thumbnails, nothing happens.
            CustomPictureBox PictureBoxImageData = _briviLorForm.BottomPanel.Controls.Find($"pictureBoxImageData0", true).FirstOrDefault() as CustomPictureBox;
            if (PictureBoxImageData != null) _formHelper.TriggerClickEvent(PictureBoxImageData);
            #endregion
        }
        /// <summary>
        /// Print Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal async void PrintButton_Click(object sender, EventArgs e)
        {
            #region brivilor.html按钮响应事件
            // Unlike a transfer, printing starts without a confirmation alert and sends only the
            // image selected by pictureBoxIndex. Failures use the same busy alert and the
            // TransferFailedAlert retry prompt.
            FormHelper _formHelper = new FormHelper();
            Button navButton = (Button)sender;
            navButton.Enabled = false;

            UARTProtocolService UARTProtocolService = new UARTProtocolService();
            ChildFormHelper _childFormHelper = new ChildFormHelper(_briviLorForm);

            bool PrintResult;
            bool tryAgain;

            do
            {
                tryAgain = false;
                PrintResult = true;
                // 使用 Loading.Show 开始加载，并确保在加载过程中保持UI响应
                _childFormHelper.AlertLoading();

                // 将耗时操作异步化
                PrintResult = await Task.Run(() => UARTProtocolService.PrintAsync(_briviLorForm.pictureBoxIndex));
                if (!PrintResult)
                {
                    _childFormHelper.CloseLoading();
                    switch (GlobalSettings.originalErrorMessage)
                    {
                        case "curr_disp busy":
                            await _childFormHelper.Alert(AlertEnum.ScreenUpdatingAlert);
                            break;
                    }
                    tryAgain = await _childFormHelper.Alert(AlertEnum.TransferFailedAlert);
                }
            } while (tryAgain);

            // 使用 Loading.Hide 结束加载并确保 finally 块执行
            _childFormHelper.CloseLoading();

            if (PrintResult) _childFormHelper.AlertDone();

            navButton.Enabled = true;

            // As in TransferButton_Click, the selection returns to image 0 after printing.
            CustomPictureBox PictureBoxImageData = _briviLorForm.BottomPanel.Controls.Find($"pictureBoxImageData0", true).FirstOrDefault() as CustomPictureBox;
            if (PictureBoxImageData != null) _formHelper.TriggerClickEvent(PictureBoxImageData);
            #endregion
        }
        #region brivilor.html fun
        //处理点击 Dithering 模式的 PictureBox
        private void ProcessDitheringPictureBoxClick(object sender, int colorSchemeNo)
        {
            #region FormHelper
            FormHelper _formHelper = new FormHelper();
            #endregion

            CustomPictureBox clickedPictureBox = sender as CustomPictureBox;
            if (clickedPictureBox != null)
            {
                // Any open mode panel is removed before UpdatePreviewImage runs, because that
                // method creates a new one for schemes 2 and 4.
                _formHelper.RemoveAllModePanels(_briviLorForm.briviLorPanel, "ModePanel");

                // The choice is written to the list first, because UpdatePreviewImage reads it
                // back from there.
                imageDataList[_briviLorForm.pictureBoxIndex].ColorSchemeNo = colorSchemeNo; // Set color scheme

                UpdatePreviewImage(_briviLorForm.pictureBoxIndex);
                clickedPictureBox.Focus();
            }
        }
        // 更新预览图像
        private void UpdatePreviewImage(int orderNo)
        {
            #region FormHelper
            FormHelper _formHelper = new FormHelper();
            // BottomPanel gets the 769-pixel template width minus the mode panel. For schemes 1
            // and 3, modePanelWidth stays 0 and BottomPanel is 769 wide; for 2 or 4 with the
            // 84-pixel panel it becomes 769 - 84 = 685.
            int templateFullWidth = 769;
            int previewPanelWidth = 0;
            int modePanelWidth = 0;
            #endregion

            // Each case sets the preview and finalImage together and gives focus to exactly one
            // scheme tile, clearing the other three. A number outside 1 to 4 changes neither image
            // but still resizes BottomPanel to 769.
            switch (imageDataList[orderNo].ColorSchemeNo)
            {
                case 1: // BW
                    _briviLorForm.PreviewPictureBox.Image = imageDataList[orderNo].bwImage;
                    imageDataList[orderNo].finalImage = imageDataList[orderNo].bwImage;
                    _briviLorForm.BWPictureBox.HasFocus = true;
                    _briviLorForm.BWRYPictureBox.ClearSelection();
                    _briviLorForm.BWDPictureBox.ClearSelection();
                    _briviLorForm.BWRYDPictureBox.ClearSelection();
                    break;
                case 3: // BWRY
                    _briviLorForm.PreviewPictureBox.Image = imageDataList[orderNo].bwryImage;
                    imageDataList[orderNo].finalImage = imageDataList[orderNo].bwryImage;
                    _briviLorForm.BWRYPictureBox.HasFocus = true;
                    _briviLorForm.BWPictureBox.ClearSelection();
                    _briviLorForm.BWDPictureBox.ClearSelection();
                    _briviLorForm.BWRYDPictureBox.ClearSelection();
                    break;
                case 2: // BW Dithering
                    // CreateDitherMode has to run first, because it adds the ModePanel whose width
                    // is read on the next line. bwModeNo is 1-based, so mode 1 reads index 0.
                    CreateDitherMode(orderNo, false, imageDataList[orderNo].bwDitheredImageModeList, WBModelCount);
                    modePanelWidth = _formHelper.FindPanelByName(_briviLorForm, "ModePanel").Width;
                    _briviLorForm.PreviewPictureBox.Image = imageDataList[orderNo].bwDitheredImageModeList[imageDataList[orderNo].bwModeNo - 1];
                    imageDataList[orderNo].finalImage = imageDataList[orderNo].bwDitheredImageModeList[imageDataList[orderNo].bwModeNo - 1];
                    _briviLorForm.BWDPictureBox.HasFocus = true;
                    _briviLorForm.BWRYPictureBox.ClearSelection();
                    _briviLorForm.BWPictureBox.ClearSelection();
                    _briviLorForm.BWRYDPictureBox.ClearSelection();
                    break;
                case 4: // BWRY Dithering
                    CreateDitherMode(orderNo, true, imageDataList[orderNo].bwryDitheredImageModeList, WBRYModelCount);
                    modePanelWidth = _formHelper.FindPanelByName(_briviLorForm, "ModePanel").Width;
                    _briviLorForm.PreviewPictureBox.Image = imageDataList[orderNo].bwryDitheredImageModeList[imageDataList[orderNo].bwryModeNo - 1];
                    imageDataList[orderNo].finalImage = imageDataList[orderNo].bwryDitheredImageModeList[imageDataList[orderNo].bwryModeNo - 1];
                    _briviLorForm.BWRYDPictureBox.HasFocus = true;
                    _briviLorForm.BWRYPictureBox.ClearSelection();
                    _briviLorForm.BWPictureBox.ClearSelection();
                    _briviLorForm.BWDPictureBox.ClearSelection();
                    break;
            }

            previewPanelWidth = templateFullWidth - modePanelWidth;
            _briviLorForm.BottomPanel.Width = previewPanelWidth;
            _briviLorForm.PreviewPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
        }
        // 创建抖动模式
        private void CreateDitherMode(int tempOrderNo, bool isBWRY, List<Bitmap> images, int imagesCount)
        {
            #region FormHelper and ImageHelper
            FormHelper _formHelper = new FormHelper();
            ImageHelper _imageHelper = new ImageHelper();
            // With 8 + 4, labels and tiles sit at x 12 inside the 84-pixel mode panel.
            int leftMargin = 8;
            #endregion

            #region rightPanel Set
            // Rightpanel supplies the new panel's height and position, so the panel sits directly
            // left of Rightpanel.
            Panel rightPanel = _formHelper.FindPanelByName(_briviLorForm, "Rightpanel");
            Panel _modePanel = _formHelper.FindPanelByName(_briviLorForm, "ModePanel");

            // An existing ModePanel is reused. ProcessDitheringPictureBoxClick removes mode panels
            // before reaching here, so on that path a new panel is created.
            if (_modePanel == null)
            {
                _modePanel = new Panel
                {
                    Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right,
                    Name = "ModePanel",
                    BackColor = Color.WhiteSmoke,
                    Width = 84,
                    Height = rightPanel.Height,
                    Location = new Point(rightPanel.Left - 84, 0)
                };
            }

            _formHelper.ShowShadow(_modePanel, "shadowBox", _briviLorForm);
            _modePanel.BringToFront();
            #endregion

            #region Mode BWRY Set
            // There is one label and one tile per mode, stacked every 72 pixels (60 + 12). Mode
            // i's tile is at y 24 + 72i and its label at y 64 + 72i, so with five modes the last
            // label is at y 352.
            Label[] ModelLabel = new Label[imagesCount];
            CustomPictureBox[] ModePictureBoxs = new CustomPictureBox[imagesCount];
            for (int i = 0; i < ModelLabel.Length; i++)
            {
                ModelLabel[i] = new Label
                {
                    Size = new Size(60, 16),
                    Location = new Point(leftMargin + 4, 64 + (i * (60 + 12))),
                    Text = $"Mode {i + 1}",
                    Name = $"ModelLebal{i + 1}",
                    TextAlign = ContentAlignment.MiddleCenter,
                    Font = new Font("微软雅黑", 8F, FontStyle.Regular, GraphicsUnit.Point),
                };

                // The tile name "ModePictureBox{mode}_{index}" is what the mode click handlers
                // split apart. images must hold at least imagesCount entries, or images[i] throws.
                ModePictureBoxs[i] = new CustomPictureBox
                {
                    Size = new Size(60, 36),
                    Location = new Point(leftMargin + 4, 24 + (i * (60 + 12))),
                    Name = $"ModePictureBox{i + 1}_{tempOrderNo}",
                    SizeMode = PictureBoxSizeMode.StretchImage,
                    Image = _imageHelper.CropImage(images[i], 60, 36),
                    FocusColor = Color.FromArgb(59, 128, 28),
                    FocusSize = 2
                };
                // isBWRY picks the handler, which decides whether a click updates the BW or the
                // BWRY mode list and mode number.
                ModePictureBoxs[i].Click -= isBWRY ? new EventHandler(BWRYModePicture_Click) : new EventHandler(BWModePicture_Click);
                ModePictureBoxs[i].Click += isBWRY ? new EventHandler(BWRYModePicture_Click) : new EventHandler(BWModePicture_Click);

                _modePanel.Controls.Add(ModelLabel[i]);
                _modePanel.Controls.Add(ModePictureBoxs[i]);
            }

            // The panel is added to briviLorPanel, which is where RemoveAllModePanels looks for it
            // by name.
            _briviLorForm.briviLorPanel.Controls.Add(_modePanel);

            // The image's stored mode number picks the tile to click, so reopening a dithering
            // scheme restores the last chosen mode. For example, bwModeNo 2 on image 0 clicks
            // ModePictureBox2_0.
            string modeTileName = isBWRY ? $"ModePictureBox{imageDataList[tempOrderNo].bwryModeNo}_{tempOrderNo}" : $"ModePictureBox{imageDataList[tempOrderNo].bwModeNo}_{tempOrderNo}";
            CustomPictureBox modeTile = _briviLorForm.Controls.Find(modeTileName, true).FirstOrDefault() as CustomPictureBox;
            _formHelper.TriggerClickEvent(modeTile);
            #endregion
        }
        // 初始化象限样式的PictureBox
        private void InitializeQuadrantStyle()
        {
            #region 初始化象限样式的PictureBox
            // The three lists are matched by index, giving a 2 by 2 grid: BW at (20,40), BW
            // dithering at (122,40), BWRY at (20,106) and BWRY dithering at (122,106).
            FormHelper _formHelper = new FormHelper();

            // 初始化象限样式的PictureBox列表
            var pictureBoxes = new List<CustomPictureBox>()
            {
                _briviLorForm.BWPictureBox,
                _briviLorForm.BWDPictureBox,
                _briviLorForm.BWRYPictureBox,
                _briviLorForm.BWRYDPictureBox
            };

            // 定义每个象限的位置和动作
            var locations = new List<Point>
            {
                new Point(20, 40), // 左上象限
                new Point(122, 40), // 右上象限
                new Point(20, 106), // 左下象限
                new Point(122, 106), // 右下象限
            };

            var actions = new List<EventHandler>()
            {
                new EventHandler(BWPictureBox_Click),
                new EventHandler(BWDitheringPictureBox_Click),
                new EventHandler(BWRYPictureBox_Click),
                new EventHandler(BWRYDitheringPictureBox_Click)
            };

            for (int i = 0; i < pictureBoxes.Count; i++)
            {
                // The style is reset on each call, which clears HasFocus; the replay in
                // PictureBox_Click sets focus again.
                ConfigureQuadrantStylePictureBox(pictureBoxes[i], locations[i], actions[i]);

                // IsClickable marks a tile whose handler is already attached, so repeated
                // thumbnail clicks never add a second handler and run a scheme change twice.
                if (!pictureBoxes[i].IsClickable)
                {
                    pictureBoxes[i].Click += actions[i];
                    pictureBoxes[i].IsClickable = true;
                }
            }
            #endregion

        }
        // 添加色彩方案控件
        private void AddColorSchemeControls()
        {
            // These are the form's own controls, re-added each time PictureBox_Click clears
            // RightBottomPanel; they are not recreated.
            _briviLorForm.RightBottomPanel.Controls.AddRange(new Control[]
            {
                _briviLorForm.BWPictureBox,
                _briviLorForm.BWDPictureBox,
                _briviLorForm.BWRYPictureBox,
                _briviLorForm.BWRYDPictureBox,
                _briviLorForm.SchemeLabel
            });
        }
        // 添加必要的控件
        private void AddRequiredControls()
        {
            _briviLorForm.RightBottomPanel.Controls.AddRange(new Control[]
            {
                _briviLorForm.IntervalTimeLabel,
                _briviLorForm.maskedTextBox,
                _briviLorForm.PrintButton
            });
        }
        // 配置象限样式的PictureBox
        private void ConfigureQuadrantStylePictureBox(CustomPictureBox pictureBox, Point location, EventHandler clickHandler)
        {
            pictureBox.BackColor = Color.Transparent;
            // 90 by 54 matches the crop size PictureBox_Click uses for the tile images.
            pictureBox.Size = new Size(90, 54);
            pictureBox.TabStop = false;
            pictureBox.Location = location;
            pictureBox.BorderColor = Color.FromArgb(235, 235, 235);
            pictureBox.FocusColor = Color.FromArgb(59, 128, 28);
            pictureBox.FocusSize = 2;
            pictureBox.HasFocus = false;
        }
        // 更新控件位置
        private void UpdateControlPositions(bool hasColorScheme)
        {
            // 171 starts just below the scheme grid, whose lower row starts at y 106 and is 54
            // high, so it ends at 160. 10 is used when there is no grid.
            int labelY = hasColorScheme ? 171 : 10;
            _briviLorForm.IntervalTimeLabel.Location = new Point(20, labelY);
            // Each control is placed from the Bottom of the one above it, so these lines must keep
            // this order.
            _briviLorForm.maskedTextBox.Location = new Point(20, _briviLorForm.IntervalTimeLabel.Bottom + 4);
            _briviLorForm.PrintButton.Location = new Point(20, _briviLorForm.maskedTextBox.Bottom + 20);
        }
        private void onPanelPaint(object sender, PaintEventArgs e)
        {
            // Draws a one-pixel frame inset by one pixel inside the settings popup. The sender
            // must be a Panel, or the cast throws.
            Panel p = (Panel)sender;
            using (Pen pen = new Pen(Color.FromArgb(214, 214, 214), 1))
            {
                e.Graphics.DrawRectangle(pen, new Rectangle(1, 1, p.Width - 2, p.Height - 2));
            }
        }
        #endregion
    }
}
