/*
 * Manages the controls of a WinForms window of type briviLorForm, which each method receives as a
 * parameter. An upload flow checks the image count, file type and a per-file image check, then
 * converts the files and rebuilds a strip of thumbnails in the bottom panel from the shared
 * UploadImages.imageDataList. The delete methods prune that shared list and renumber orderNo from
 * 0, then either reload the index screen or rebuild the strip. Other helpers search the control
 * tree by name, convert between seconds and hh:mm:ss text, and pad incomplete masked input with
 * zeros. Others center the alert and wait forms on a mask panel, show the connection status or
 * return to the main form on the UI thread, and place shadow strips.
 */
using DORVANIA.EventHandlers;
using DORVANIA.Forms.Alert;
using DORVANIA.Controls;
using DORVANIA.FormControls;
using DORVANIA.Enum;
using DORVANIA.Properties;

namespace DORVANIA.Helpers
{
    /// <summary>
    /// The methods read no instance state, so several of them create a new FormHelper whenever they
    /// need one.
    /// </summary>
    internal class FormHelper
    {
        /// <summary>
        /// Every method that works on the form takes a parameter of the same name, which hides this
        /// field inside those methods.
        /// </summary>
        private briviLorForm _briviLorForm;

        public FormHelper() { }

        /// <summary>
        /// The argument is typed dynamic, so PerformClick is bound at run time: null does nothing,
        /// and an object without that method throws a binder exception.
        /// </summary>
        internal void TriggerClickEvent(dynamic Button)
        {
            Button?.PerformClick();
        }

        /// <summary>
        /// Depth-first search that tests each child before its own descendants and those
        /// descendants before later siblings, so the first match in that order wins; parent itself
        /// is never tested and null means no match.
        /// </summary>
        internal Panel FindPanelByName(Control parent, string panelName)
        {
            foreach (Control control in parent.Controls)
            {
                if (control is Panel && control.Name == panelName)
                {
                    return (Panel)control;
                }
                Panel result = FindPanelByName(control, panelName);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Same depth-first order as the panel search, used here to find the plusButton under the
        /// bottom panel.
        /// </summary>
        internal Button FindButtonByName(Control parent, string buttonName)
        {
            foreach (Control control in parent.Controls)
            {
                if (control is Button && control.Name == buttonName)
                {
                    return (Button)control;
                }
                Button result = FindButtonByName(control, buttonName);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Only direct children of parent are checked. PictureBoxes named shadowBox or shadow are
        /// removed whatever panelName is. Removals are collected first because changing Controls
        /// while it is being enumerated would fail. The removed controls are not disposed, so
        /// ShowShadow can add the form's shadow boxes again.
        /// </summary>
        internal void RemoveAllModePanels(Control parent, string panelName)
        {
            List<Control> controlsToRemove = new List<Control>();

            foreach (Control control in parent.Controls)
            {
                if (control is Panel && control.Name == panelName)
                {
                    controlsToRemove.Add(control);
                }

                if (control is PictureBox && (control.Name == "shadowBox" || control.Name == "shadow"))
                {
                    controlsToRemove.Add(control);
                }
            }

            foreach (Control control in controlsToRemove)
            {
                parent.Controls.Remove(control);
            }
        }

        /// <summary>
        /// A null array throws at Count(). An empty array returns before any alert or loading form
        /// is shown. Only the first file that fails each check raises a question. Answering yes
        /// continues with every file, including the flagged ones.
        /// </summary>
        internal async Task UploadImage(string[] files, int type, briviLorForm _briviLorForm)
        {
            if (files.Count() == 0)
                return;

            ChildFormHelper _childFormHelper = new ChildFormHelper(_briviLorForm);
            ImageHelper _imageHelper = new ImageHelper();
            bool AlertAnswer = true;
            // New and existing images are counted together, e.g. 10 already loaded plus 6 dropped
            // gives 16 and the upload goes on, while 10 plus 7 gives 17 and stops.
            int pictureCount = files.Length + UploadImages.imageDataList.Count;

            Button AddButton = FindButtonByName(_briviLorForm.BottomPanel, "plusButton");
            // Exactly 16 disables the add button before any check runs. A cancel at the format or
            // colour question enables it again, since nothing was added.
            if (AddButton != null && pictureCount == 16)
            {
                AddButton.Enabled = false;
            }

            // 判斷影像張數
            if (pictureCount > 16)
            {
                // type 0 picks the first-upload wording and any other value the add-more wording;
                // the answer is not used because the method returns either way, with nothing
                // added.
                if (type == 0)
                    AlertAnswer = await _childFormHelper.Alert(AlertEnum.ImagesCountAlert);
                else
                    AlertAnswer = await _childFormHelper.Alert(AlertEnum.AddImagesCountAlert);
                return;
            }

            // CloseLoading is reached through the finally block around the conversion. A cancel
            // at the format or colour question, while the loading form is hidden, closes it there.
            await _childFormHelper.AlertLoading();

            // 判斷影像格式
            foreach (string file in files)
            {
                // A no answer closes the wait form directly and re-enables the add button, since
                // nothing was added; the method ends before the conversion's finally block is
                // reached.
                if (!_imageHelper.IsImageFile(file))
                {
                    AlertAnswer = await _childFormHelper.Alert(AlertEnum.BmpCheckAlert);
                    // Activate brings the main form forward again after the alert closes.
                    _briviLorForm.Activate();
                    if (AlertAnswer)
                    {
                        break;
                    }
                    else
                    {
                        _briviLorForm.customWaitForm.Close();
                        if (AddButton != null) AddButton.Enabled = true;
                        return;
                    }
                }
            }

            // 判斷是否為純色影像
            foreach (string file in files)
            {
                // Each file is checked on the thread pool, one at a time, so the UI stays
                // responsive; a false result raises the BWRYAlert question.
                bool isSolidColor = await Task.Run(() => _imageHelper.CheckFileImage(file));
                if (!isSolidColor)
                {
                    AlertAnswer = await _childFormHelper.Alert(AlertEnum.BWRYAlert);
                    _briviLorForm.Activate();
                    if (AlertAnswer)
                    {
                        break;
                    }
                    else
                    {
                        _briviLorForm.customWaitForm.Close();
                        if (AddButton != null) AddButton.Enabled = true;
                        return;
                    }
                }
            }

            // 影像轉換與PictureBox
            try
            {
                // Conversion runs off the UI thread; imageUploadLoad and the strip rebuild run
                // only after it finishes.
                await Task.Run(() => _imageHelper.ConvertImageList(files));
                _briviLorForm.imageUploadLoad();
                GeneratePictureBoxes(_briviLorForm.BottomPanel, _briviLorForm);
            }
            finally
            {
                // Runs even when conversion or the strip rebuild throws, so the loading form
                // closes; the exception still reaches the caller.
                _childFormHelper.CloseLoading();
            }
        }

        /// <summary>
        /// Rebuilds only the thumbnail strip, using the same layout as GeneratePictureBoxes. It
        /// leaves mode panels, the count label, the preview and the selection as they are. The
        /// bottom panel is found by name, so a form without BottomPanel throws a
        /// NullReferenceException.
        /// </summary>
        internal void RefreshBottomPanelPicture(briviLorForm _briviLorForm)
        {
            Panel BottomPanel = FindPanelByName(_briviLorForm, "BottomPanel");
            ButtonClickHandlers _buttonClickHandlers = new ButtonClickHandlers(_briviLorForm);
            FormHelper _formHelper = new FormHelper();
            ImageHelper _imageHelper = new ImageHelper();
            int x = 20;
            int y = 60;
            var controlsToRemove = new List<Control>();

            // Thumbnails, number labels and the trailing 1x1 panel are all removed, but
            // imagesCountLabel is kept and Buttons such as plusButton stay because they are none
            // of these types.
            foreach (Control control in BottomPanel.Controls)
            {
                if ((control is CustomPictureBox || control is Label || control is Panel) && control.Name != "imagesCountLabel")
                {
                    controlsToRemove.Add(control);
                }
            }

            foreach (Control control in controlsToRemove)
            {
                BottomPanel.Controls.Remove(control);
                control.Dispose();
            }

            // The transfer button is only ever enabled here, never disabled, even when the list is
            // empty.
            if (UploadImages.imageDataList.Count() > 0)
            {
                _briviLorForm.TransferButton.Enabled = true;
            }

            // Each thumbnail is 90x54 at y 60 with its label just below at y 114; x starts at 20
            // and steps by 98, so i = 0, 1, 2 sit at 20, 118, 216 and the 16th at 1490.
            for (int i = 0; i < UploadImages.imageDataList.Count(); i++)
            {
                // The control name uses orderNo rather than the loop index, while the label text
                // shows i + 1, so numbering on screen starts at 1.
                CustomPictureBox PB = new CustomPictureBox
                {
                    Name = $"{"pictureBoxImageData"}{UploadImages.imageDataList[i].orderNo.ToString()}",
                    Image = _imageHelper.CropImage(UploadImages.imageDataList[i].finalImage, 90, 54),
                    Size = new Size(90, 54),
                    BorderColor = Color.FromArgb(235, 235, 235),
                    FocusColor = Color.FromArgb(59, 128, 28),
                    FocusSize = 2
                };
                PB.Click += new EventHandler(_buttonClickHandlers.PictureBox_Click);

                Label numberLabel = new Label()
                {
                    Text = (i + 1).ToString(),
                    Size = new Size(90, 24),
                    Name = $"{"labelImageData"}{UploadImages.imageDataList[i].orderNo.ToString()}",
                    TabIndex = 4,
                    TextAlign = ContentAlignment.MiddleCenter,
                    ForeColor = Color.FromArgb(92, 92, 92),
                };

                if (i == 0)
                {
                    x = 20;
                }
                else
                {
                    x = x + 90 + 8;
                }

                numberLabel.Location = new Point(x, y + 54);
                PB.Location = new Point(x, y);

                BottomPanel.Controls.Add(numberLabel);
                BottomPanel.Controls.Add(PB);

                // After the last thumbnail a 1x1 panel goes one step further right, e.g. with
                // three images the last thumbnail is at 216 and the panel at 314.
                if (i == UploadImages.imageDataList.Count() - 1)
                {
                    Panel panel = new()
                    {
                        Size = new Size(1, 1),
                        Location = new Point(x + 90 + 8, y)
                    };
                    BottomPanel.Controls.Add(panel);
                }
            }
        }

        /// <summary>
        /// Needs at least one entry in UploadImages.imageDataList, because the first entry is read
        /// for the preview; an empty list throws after the strip is cleared. DeleteImage calls
        /// briviLorIndexLoad instead in that case.
        /// </summary>
        internal void GeneratePictureBoxes(Panel BottomPanel, briviLorForm _briviLorForm)
        {
            ButtonClickHandlers _buttonClickHandlers = new ButtonClickHandlers(_briviLorForm);
            ChildFormHelper _childFormHelper = new ChildFormHelper(_briviLorForm);
            FormHelper _formHelper = new FormHelper();
            ImageHelper _imageHelper = new ImageHelper();
            int x = 20;
            int y = 60;

            // Mode panels and shadow boxes on briviLorPanel are cleared before the strip is
            // rebuilt.
            _formHelper.RemoveAllModePanels(_briviLorForm.briviLorPanel, "ModePanel");
            var controlsToRemove = new List<Control>();

            foreach (Control control in BottomPanel.Controls)
            {
                if ((control is CustomPictureBox || control is Label || control is Panel) && control.Name != "imagesCountLabel")
                {
                    controlsToRemove.Add(control);
                }
            }

            foreach (Control control in controlsToRemove)
            {
                BottomPanel.Controls.Remove(control);
                control.Dispose();
            }

            if (UploadImages.imageDataList.Count() > 0)
            {
                _briviLorForm.TransferButton.Enabled = true;
            }

            // Same layout as RefreshBottomPanelPicture: 20 then steps of 98 on x, thumbnails at y
            // 60 and labels at y 114.
            for (int i = 0; i < UploadImages.imageDataList.Count(); i++)
            {
                CustomPictureBox PB = new CustomPictureBox
                {
                    Name = $"{"pictureBoxImageData"}{UploadImages.imageDataList[i].orderNo.ToString()}",
                    Image = _imageHelper.CropImage(UploadImages.imageDataList[i].finalImage, 90, 54),
                    Size = new Size(90, 54),
                    BorderColor = Color.FromArgb(235, 235, 235),
                    FocusColor = Color.FromArgb(59, 128, 28),
                    FocusSize = 2
                };
                PB.Click += new EventHandler(_buttonClickHandlers.PictureBox_Click);

                Label numberLabel = new Label()
                {
                    Text = (i + 1).ToString(),
                    Size = new Size(90, 24),
                    Name = $"{"labelImageData"}{UploadImages.imageDataList[i].orderNo.ToString()}",
                    TabIndex = 4,
                    TextAlign = ContentAlignment.MiddleCenter,
                    ForeColor = Color.FromArgb(92, 92, 92),
                };

                if (i == 0)
                {
                    x = 20;
                }
                else
                {
                    x = x + 90 + 8;
                }

                numberLabel.Location = new Point(x, y + 54);
                PB.Location = new Point(x, y);

                BottomPanel.Controls.Add(numberLabel);
                BottomPanel.Controls.Add(PB);

                if (i == UploadImages.imageDataList.Count() - 1)
                {
                    Panel panel = new()
                    {
                        Size = new Size(1, 1),
                        Location = new Point(x + 90 + 8, y)
                    };
                    BottomPanel.Controls.Add(panel);
                }
            }
            // The count and the word are joined without a space, so 3 gives "3images" and 1 gives
            // "1image".
            int count = UploadImages.imageDataList.Count;
            string plural = count > 1 ? "images" : "image";
            _briviLorForm.imagesCountLabel.Text = count.ToString() + plural;
            _briviLorForm.imagesCountLabel.Invalidate();

            //選取的影像為第一張，且預設為一般影像模式
            _briviLorForm.PreviewPictureBox.Image = UploadImages.imageDataList[0].finalImage;
            // The first entry's finalImage is stretched to fill the preview box whatever its
            // aspect ratio.
            _briviLorForm.PreviewPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;

            //影像為非純色時，預覽圖與模式圖都要做更換
            if (!UploadImages.imageDataList[0].solidColor)
            {
                // The chained assignment sets all four mode boxes' Name to "0", and each box then
                // shows a 90x54 crop of the first entry's variants, taking the first item of each
                // dithered list. When solidColor is true these boxes keep whatever images they
                // showed before.
                _briviLorForm.BWRYPictureBox.Name = _briviLorForm.BWRYDPictureBox.Name = _briviLorForm.BWPictureBox.Name = _briviLorForm.BWDPictureBox.Name = "0";

                _briviLorForm.BWRYPictureBox.Image = _imageHelper.CropImage(UploadImages.imageDataList[0].bwryImage, 90, 54);
                _briviLorForm.BWRYDPictureBox.Image = _imageHelper.CropImage(UploadImages.imageDataList[0].bwryDitheredImageModeList.FirstOrDefault(), 90, 54);
                _briviLorForm.BWPictureBox.Image = _imageHelper.CropImage(UploadImages.imageDataList[0].bwImage, 90, 54);
                _briviLorForm.BWDPictureBox.Image = _imageHelper.CropImage(UploadImages.imageDataList[0].bwDitheredImageModeList.FirstOrDefault(), 90, 54);
            }

            //預設選取的影像為第一張
            CustomPictureBox selectCustomPictureBox = BottomPanel.Controls.Find("pictureBoxImageData0", true).FirstOrDefault() as CustomPictureBox;
            // The search is recursive and relies on orderNo 0 existing; if no match is found the
            // null is passed on and the click trigger does nothing.
            TriggerClickEvent(selectCustomPictureBox);
        }

        /// <summary>
        /// 3725 seconds gives 1 hour, 125 left, then 2 minutes and 5 seconds, printed as
        /// "01:02:05"; 86400 prints "24:00:00" and more than 99 hours prints extra digits.
        /// </summary>
        public string SecondsToFormattedTime(int totalSeconds)
        {
            int hours = totalSeconds / 3600;
            int remainingSeconds = totalSeconds % 3600;
            int minutes = remainingSeconds / 60;
            int seconds = remainingSeconds % 60;

            return $"{hours:00}:{minutes:00}:{seconds:00}";
        }
        /// <summary>
        /// Needs exactly three colon-separated parts, else ArgumentException; non-numeric parts
        /// make int.Parse throw a FormatException. Totals above 86400 are capped at 86400, and the
        /// normalized text is written back to the form's masked box, so "00:90:00" shows as
        /// "01:30:00" and returns 5400.
        /// </summary>
        public int FormattedTimeToSeconds(string formattedTime,briviLorForm _briviLorForm)
        {
            string[] timeParts = formattedTime.Split(':');

            if (timeParts.Length != 3)
            {
                throw new ArgumentException("Invalid formatted time.");
            }

            int hours = int.Parse(timeParts[0]);
            int minutes = int.Parse(timeParts[1]);
            int seconds = int.Parse(timeParts[2]);

            int totalSeconds = hours * 3600 + minutes * 60 + seconds;
            if(totalSeconds > 86400)
            {
               totalSeconds = 86400;
            }
            _briviLorForm.maskedTextBox.Text = SecondsToFormattedTime(totalSeconds);    
            return totalSeconds;
        }


        /// <summary>
        /// Assumes Text lines up with Mask index by index, literals included. With mask "00:00:00"
        /// and text "12:3", the result is "12:30:00": digits in place are kept, missing digit slots
        /// become 0, and every other mask character is copied as it stands.
        /// </summary>
        internal void FillMaskedTextBoxWithZerosIfIncomplete(FormMaskedTextBox maskedTextBox)
        {
            if (!maskedTextBox.MaskCompleted)
            {
                string maskedValue = maskedTextBox.Text;
                string mask = maskedTextBox.Mask;

                var result = new System.Text.StringBuilder(mask.Length);

                for (int i = 0; i < mask.Length; i++)
                {
                    if ((mask[i] == '0' || mask[i] == '9'))
                    {
                        if (i < maskedValue.Length && char.IsDigit(maskedValue[i]))
                        {
                            result.Append(maskedValue[i]);
                        }
                        else
                        {
                            result.Append('0');
                        }
                    }
                    else
                    {
                        result.Append(mask[i]);
                    }
                }
                maskedTextBox.Text = result.ToString();
            }
        }

        /// <summary>
        /// As async void, the caller neither waits for this method nor sees its exceptions. Nothing
        /// changes unless the delete alert returns true. Each entry in checkBoxes must be a
        /// CustomCheckBox, or the loop throws InvalidCastException. Each Name must parse as an int
        /// orderNo, or Convert.ToInt32 throws.
        /// </summary>
        public async void DeleteImage(List<CheckBox> checkBoxes, briviLorForm _briviLorForm)
        {
            ChildFormHelper _childFormHelper = new ChildFormHelper(_briviLorForm);
            FormHelper _formHelper = new FormHelper();
            bool AlertAnswer = await _childFormHelper.Alert(AlertEnum.DeleteAlert);
            if (!AlertAnswer)
                return;
            List<int> selectedCheckBoxOrderNo = new List<int>();
            Button AddButton = FindButtonByName(_briviLorForm.BottomPanel, "plusButton");
            foreach (CustomCheckBox checkBox in checkBoxes)
            {
                if (checkBox.Checked)
                {
                    selectedCheckBoxOrderNo.Add(Convert.ToInt32(checkBox.Name));
                }
            }
            foreach (int orderNo in selectedCheckBoxOrderNo)
            {
                // Image references on matching entries are set to null so the entries stop holding
                // them; the dithered lists are cleared only for entries whose solidColor flag is
                // false.
                UploadImages.ImageData imageData = UploadImages.imageDataList.FirstOrDefault(x => x.orderNo == orderNo);

                if (imageData != null)
                {
                    // 将特定的图像设为 null，释放资源
                    imageData.originalImage = null;
                    imageData.bwryImage = null;
                    imageData.bwImage = null;
                    imageData.bwDitheringImage = null;
                    imageData.bwryDitheringImage = null;

                    if (!imageData.solidColor)
                    {
                        // 清空集合并将集合设为 null，释放资源
                        imageData.bwryDitheredImageModeList.Clear();
                        imageData.bwryDitheredImageModeList = null;
                        imageData.bwDitheredImageModeList.Clear();
                        imageData.bwDitheredImageModeList = null;
                    }
                    imageData.finalImage = null;
                }
            }
            // A new filtered list replaces the shared static list; entries whose orderNo was
            // selected are dropped.
            UploadImages.imageDataList = UploadImages.imageDataList.Where(x => !selectedCheckBoxOrderNo.Contains(x.orderNo)).ToList();

            int newOrderNo = 0;
            // orderNo is renumbered from 0, e.g. 0,1,2,3 with 1 deleted becomes 0,1,2, so
            // thumbnail names and the lookup of pictureBoxImageData0 stay consistent.
            foreach (UploadImages.ImageData imageData in UploadImages.imageDataList)
            {
                imageData.orderNo = newOrderNo;
                newOrderNo += 1;
            }
            // 由於刪除了一項 需要開放上傳按鈕
            if (AddButton != null)
            {
                AddButton.Enabled = true;
            }

            // The done alert is awaited before the screen is redrawn.
            await _childFormHelper.AlertDone();

            //判斷集合長度是否為0 若是則為初始畫面
            if (UploadImages.imageDataList.Count == 0)
            {
                // An empty list returns to the index screen, since GeneratePictureBoxes needs an
                // entry at position 0.
                _briviLorForm.briviLorIndexLoad();
            }
            else
            {
                _formHelper.GeneratePictureBoxes(_briviLorForm.BottomPanel, _briviLorForm);
            }   
        }
        /// <summary>
        /// As async void, callers do not wait for it. Activate runs before the answer is checked,
        /// so the form comes forward even on cancel. Only the list is cleared; its entries' images
        /// are not set to null as DeleteImage does.
        /// </summary>
        internal async void DeleteImageAll(briviLorForm _briviLorForm)
        {
            ChildFormHelper _childFormHelper = new ChildFormHelper(_briviLorForm);
            ImageHelper _imageHelper = new ImageHelper();
            bool AlertAnswer = await _childFormHelper.Alert(AlertEnum.DeleteAllAlert);
            _briviLorForm.Activate();
            if (!AlertAnswer)
                return;
            UploadImages.imageDataList.Clear();
            await _childFormHelper.AlertDone();

            // 有刪除按鈕後要打開讓使用可以按上傳
            Button AddButton = FindButtonByName(_briviLorForm.BottomPanel, "plusButton");
            if (AddButton != null)
            {
                AddButton.Enabled = true;
            }
            _briviLorForm.briviLorIndexLoad();
        }

        /// <summary>
        /// The mask panel starts hidden and gray and is added straight to the form, not to a child
        /// panel.
        /// </summary>
        internal void MaskInitialization(briviLorForm _briviLorForm)
        {
            _briviLorForm.maskPanel.BackColor = Color.FromArgb(136, 136, 136);
            _briviLorForm.maskPanel.Margin = new Padding(4, 5, 4, 5);
            _briviLorForm.maskPanel.MinimumSize = new Size(1, 1);
            _briviLorForm.maskPanel.Name = "maskPanel";
            _briviLorForm.maskPanel.Visible = false;
            _briviLorForm.Controls.Add(_briviLorForm.maskPanel);
        }

        /// <summary>
        /// The mask panel is resized to the form's client area only when an alert form or wait form
        /// exists, and each is centered if it is a direct child of the mask panel. With a mask of
        /// 800x600 and an alert of 400x200, the alert goes to (200, 200), using integer division.
        /// </summary>
        internal void UpdatePanelAndiEiFormPosition(briviLorForm _briviLorForm)
        {
            _briviLorForm.maskPanel.Location = new Point(0, 0);
            if (_briviLorForm.AlertForm != null)
            {
                _briviLorForm.maskPanel.Size = _briviLorForm.ClientSize;
                AlertForm AlertForm = _briviLorForm.maskPanel.Controls.OfType<AlertForm>().FirstOrDefault();
                if (AlertForm != null)
                {
                    AlertForm.Location = new Point((_briviLorForm.maskPanel.ClientSize.Width - AlertForm.ClientSize.Width) / 2, (_briviLorForm.maskPanel.ClientSize.Height - AlertForm.ClientSize.Height) / 2);
                }
            }

            if (_briviLorForm.customWaitForm != null)
            {
                _briviLorForm.maskPanel.Size = _briviLorForm.ClientSize;
                CustomWaitForm customWaitForm = _briviLorForm.maskPanel.Controls.OfType<CustomWaitForm>().FirstOrDefault();
                if (customWaitForm != null)
                {
                    customWaitForm.Location = new Point((_briviLorForm.maskPanel.ClientSize.Width - customWaitForm.ClientSize.Width) / 2, (_briviLorForm.maskPanel.ClientSize.Height - customWaitForm.ClientSize.Height) / 2);
                }
            }
        }

        /// <summary>
        /// Enum values other than the three handled ones leave an empty message and a null image.
        /// Connect shows DeviceInfo.ProductId as the device name.
        /// </summary>
        internal void ConnectStatus(briviLorForm _briviLorForm, ConnectEnum connectEnum)
        {
            string message = "";
            Bitmap image = null;

            switch (connectEnum)
            {
                case ConnectEnum.Connecting:
                    message = "Connecting";
                    image = Resources.warn_circle_fill;
                    break;
                case ConnectEnum.Connect:
                    message = DeviceInfo.ProductId;
                    image = Resources.check_circle_fill;
                    break;
                case ConnectEnum.LostConnect:
                    message = "No Device";
                    image = Resources.warn_circle_fill;
                    break;
            }

            // Invoke runs the update on the UI thread and blocks the caller until it finishes.
            if (_briviLorForm.IsHandleCreated)
            {
                _briviLorForm.Invoke(new Action(() =>
                {
                    _briviLorForm.ConnectDeviceStatusPictureBox.Image = image;
                    _briviLorForm.DeviceNameLabel.Text = message;
                    _briviLorForm.ConnectDeviceStatusPictureBox.Refresh();
                    _briviLorForm.DeviceNameLabel.Refresh();
                }));
            }
            else
            {
                // Without a handle the update waits for HandleCreated. Each such call adds its own
                // handler, and when the handle appears they all run, so the last status wins. This
                // path refreshes the whole form rather than the two controls.
                _briviLorForm.HandleCreated += (sender, e) =>
                {
                    _briviLorForm.Invoke(new Action(() =>
                    {
                        _briviLorForm.ConnectDeviceStatusPictureBox.Image = image;
                        _briviLorForm.DeviceNameLabel.Text = message;
                        _briviLorForm.Refresh();
                    }));
                };
            }
        }
        /// <summary>
        /// mainFormClose is set to false before Close, so anything reading it while the form closes
        /// sees false; the main form is shown first and then this form is closed. Without a handle
        /// the same steps wait for HandleCreated.
        /// </summary>
        internal void ReturnMainForm(briviLorForm _briviLorForm)
        {
            if (_briviLorForm.IsHandleCreated)
            {
                _briviLorForm.Invoke(new Action(() =>
                {
                    _briviLorForm.mainFormClose = false;
                    _briviLorForm.mainForm.Show();
                    _briviLorForm.Close();
                }));
            }
            else
            {
                _briviLorForm.HandleCreated += (sender, e) =>
                {
                    _briviLorForm.Invoke(new Action(() =>
                    {
                        _briviLorForm.mainFormClose = false;
                        _briviLorForm.mainForm.Show();
                        _briviLorForm.Close();
                    }));
                };
            }
        }
        /// <summary>
        /// The gray strip is 8 wide and as tall as control minus the bottom panel. It sits 8 pixels
        /// left of control, and 62 lower when name is "shadow". The white strip matches the bottom
        /// panel's height at its Y. For example, a control at (300, 40) with height 500 and a
        /// bottom panel 180 high gives a gray strip of 8x320 at (292, 40). With name "shadow" it is
        /// at (292, 102) instead. Using name "shadow" or "shadowBox" lets RemoveAllModePanels take
        /// both strips off again.
        /// </summary>
        internal void ShowShadow(Control control,string name, briviLorForm _briviLorForm)
        {
            int width = 8;

            _briviLorForm.shadowBox_Gray.Size = new System.Drawing.Size(width, (control.Height - _briviLorForm.BottomPanel.Height));
            _briviLorForm.shadowBox_Gray.Name = name;
            _briviLorForm.shadowBox_Gray.BackColor = Color.Transparent;
            _briviLorForm.shadowBox_Gray.SizeMode = PictureBoxSizeMode.StretchImage;
            _briviLorForm.shadowBox_Gray.Image = Resources.shadow;
            if (name == "shadow")
            {
                _briviLorForm.shadowBox_Gray.Location = new Point(control.Location.X - width, control.Location.Y + 62);
            }
            else
            {
                _briviLorForm.shadowBox_Gray.Location = new Point(control.Location.X - width, control.Location.Y);
            }

            _briviLorForm.shadowBox_White.Size = new System.Drawing.Size(width, _briviLorForm.BottomPanel.Height);
            _briviLorForm.shadowBox_White.Name = name;
            _briviLorForm.shadowBox_White.BackColor = Color.White;
            _briviLorForm.shadowBox_White.SizeMode = PictureBoxSizeMode.StretchImage;
            _briviLorForm.shadowBox_White.Image = Resources.shadow;
            _briviLorForm.shadowBox_White.Location = new Point(control.Location.X - width, _briviLorForm.BottomPanel.Location.Y);

            _briviLorForm.briviLorPanel.Controls.Add(_briviLorForm.shadowBox_Gray);
            _briviLorForm.briviLorPanel.Controls.Add(_briviLorForm.shadowBox_White);
            _briviLorForm.shadowBox_Gray.BringToFront();
            _briviLorForm.shadowBox_White.BringToFront();
        }
    }
}
