/*
 * Lets the user reorder the shared image list in a borderless dialog, working on a private copy
 * until the user decides. The constructor deep-copies UploadImages.imageDataList into
 * tempImageDatas. Load then builds one row per item with up and down buttons. Each click swaps two
 * neighbours in the copy and rebuilds every row. Save writes the copy back with Result true, while
 * Close discards it with Result false, and both hide the parent form's mask, call OnButtonClicked
 * and close. A row's number label carries its item's orderNo as its Name, and that value is used
 * as the list index, so every orderNo must equal its position.
 */
using DORVANIA;
using DORVANIA.Controls;
using DORVANIA.FormControls;
using DORVANIA.Helpers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DORVANIA.Forms.Alert
{
    //2025/1/3 新增顯示對話窗事件：按鈕點擊後關閉對話窗、回到使用者畫面，新增表單重疊時遮罩
    public class OrderImagesAlert : AlertForm
    {
        /// <summary>
        /// Working copy of the shared list that the buttons reorder; UploadImages.imageDataList is
        /// only replaced from it in SaveButton_Click.
        /// </summary>
        private List<UploadImages.ImageData> tempImageDatas;
        public event EventHandler ButtonClickeda;
        private FillButton SaveButton;
        private Label orderImageLabel;
        private Panel orderImagePanel;
        private CustomImageButton CloseButton;

        /// <summary>
        /// The copy is taken here, before Load runs, so reordering never reaches the shared list
        /// unless Save is pressed.
        /// </summary>
        public OrderImagesAlert(briviLorForm briviLorForm)
        {
            InitializeComponent();
            this.briviLorForm = briviLorForm;
            tempImageDatas = DeepCopy(UploadImages.imageDataList);
        }

        /// <summary>
        /// Load runs once per form instance, so the Close and Save handlers are each attached only
        /// once.
        /// </summary>
        private void OrderImageForm_Load(object sender, EventArgs e)
        {
            OrderImagePanelLoad();
            CloseButton.Click += CloseButton_Click;
            SaveButton.Click += SaveButton_Click; 
        }
        private void InitializeComponent()
        {
            this.orderImageLabel = new System.Windows.Forms.Label();
            this.SaveButton = new DORVANIA.FormControls.FillButton();
            this.orderImagePanel = new System.Windows.Forms.Panel();
            this.CloseButton = new DORVANIA.Controls.CustomImageButton();
            this.SuspendLayout();
            // 
            // orderImageLabel
            // 
            this.orderImageLabel.AutoSize = true;
            this.orderImageLabel.Font = new System.Drawing.Font("Microsoft JhengHei UI", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.orderImageLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.orderImageLabel.Location = new System.Drawing.Point(20, 20);
            this.orderImageLabel.Name = "orderImageLabel";
            this.orderImageLabel.Size = new System.Drawing.Size(116, 23);
            this.orderImageLabel.TabIndex = 0;
            this.orderImageLabel.Text = "Sort Images";
            // 
            // SaveButton
            // 
            this.SaveButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(128)))), ((int)(((byte)(28)))));
            this.SaveButton.BaseBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(128)))), ((int)(((byte)(28)))));
            this.SaveButton.BorderColor = System.Drawing.Color.Empty;
            this.SaveButton.DisableBorderColor = System.Drawing.Color.Empty;
            this.SaveButton.DisableForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(214)))), ((int)(((byte)(214)))), ((int)(((byte)(214)))));
            this.SaveButton.ErrorColor = System.Drawing.Color.Empty;
            this.SaveButton.FlatAppearance.BorderSize = 0;
            this.SaveButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(128)))), ((int)(((byte)(28)))));
            this.SaveButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(128)))), ((int)(((byte)(28)))));
            this.SaveButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.SaveButton.FocusBorderColor = System.Drawing.Color.Empty;
            this.SaveButton.FocusForeColor = System.Drawing.Color.Empty;
            this.SaveButton.FocusSize = 1;
            this.SaveButton.Font = new Font("微软雅黑", 12f, FontStyle.Regular, GraphicsUnit.Point);
            this.SaveButton.FontColor = System.Drawing.Color.Empty;
            this.SaveButton.ForeColor = System.Drawing.Color.White;
            this.SaveButton.HasDisable = false;
            this.SaveButton.HasFocus = false;
            this.SaveButton.HasHover = false;
            this.SaveButton.HasPress = false;
            this.SaveButton.HoverBorderColor = System.Drawing.Color.Empty;
            this.SaveButton.HoverForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(202)))), ((int)(((byte)(155)))));
            this.SaveButton.HoverSize = 1;
            this.SaveButton.Location = new System.Drawing.Point(494, 394);
            this.SaveButton.MinimumSize = new System.Drawing.Size(1, 1);
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.PressBorderColor = System.Drawing.Color.Empty;
            this.SaveButton.PressForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(128)))), ((int)(((byte)(28)))));
            this.SaveButton.Size = new System.Drawing.Size(86, 40);
            this.SaveButton.TabIndex = 3;
            this.SaveButton.Text = "Save";
            this.SaveButton.UseVisualStyleBackColor = false;
            // 
            // orderImagePanel
            // 
            this.orderImagePanel.AutoScroll = true;
            this.orderImagePanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(245)))));
            this.orderImagePanel.Location = new System.Drawing.Point(20, 64);
            this.orderImagePanel.Name = "orderImagePanel";
            this.orderImagePanel.Size = new System.Drawing.Size(560, 276);
            this.orderImagePanel.TabIndex = 4;
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.BaseImage = null;
            this.CloseButton.DisableImage = null;
            this.CloseButton.FlatAppearance.BorderSize = 0;
            this.CloseButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.CloseButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.CloseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CloseButton.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.CloseButton.HasDisable = false;
            this.CloseButton.HasHover = false;
            this.CloseButton.HoverImage = null;
            this.CloseButton.Image = global::DORVANIA.Properties.Resources.close_line;
            this.CloseButton.Location = new System.Drawing.Point(574, 1);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(24, 24);
            this.CloseButton.TabIndex = 10;
            this.CloseButton.TabStop = false;
            // 
            // OrderImagesAlert
            // 
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(600, 450);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.orderImagePanel);
            this.Controls.Add(this.SaveButton);
            this.Controls.Add(this.orderImageLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "OrderImagesAlert";
            this.Load += new System.EventHandler(this.OrderImageForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary>
        /// Rebuilds all rows from tempImageDatas, and runs again after every move. Clearing first
        /// keeps old rows from stacking under the new ones.
        /// </summary>
        private void OrderImagePanelLoad()
        {
            orderImagePanel.Controls.Clear();
            int panelSpacing = 32;
            for (int indexNo = 0; indexNo < tempImageDatas.Count(); indexNo++)
            {
                // Shows a one-based, two-digit number: orderNo 0 becomes "01" and orderNo 9
                // becomes "10".
                var orderNo = (tempImageDatas[indexNo].orderNo + 1).ToString().PadLeft(2, '0');
                // Rows sit 32 pixels apart, so the row at index 3 starts at y = 96, and each is 20
                // pixels narrower than the scrolling panel.
                Panel newOrderPanel = new Panel()
                {
                    BackColor = Color.Transparent,
                    Name = "OrderPanel",
                    Size = new Size(560, 32),
                    Location = new Point(0, indexNo * panelSpacing),
                    Width = orderImagePanel.Width - 20
                };
                // This label is added to the row first, so the click handlers find it as the row's
                // first Label and read the list index from its Name.
                Label noLabel = new Label()
                {
                    BackColor = System.Drawing.Color.Transparent,
                    Font = new Font("微软雅黑", 10f, System.Drawing.FontStyle.Regular, GraphicsUnit.Point),
                    Location = new System.Drawing.Point(10, 5),
                    Margin = new Padding(4, 5, 4, 5),
                    Name = tempImageDatas[indexNo].orderNo.ToString(),
                    TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
                    Size = new System.Drawing.Size(28, 32),
                    ForeColor = System.Drawing.Color.FromArgb(59, 128, 28),
                    Text = orderNo + " ",
                };
                // The file name is cut with an ellipsis at 450 pixels, and a null name is shown as
                // empty text.
                Label orderFileNameLabel = new Label()
                {
                    BackColor = System.Drawing.Color.Transparent,
                    Font = new Font("微软雅黑", 10f, System.Drawing.FontStyle.Regular, GraphicsUnit.Point),
                    Location = new System.Drawing.Point(35, 5),
                    Margin = new Padding(4, 5, 4, 5),
                    Name = tempImageDatas[indexNo].orderNo.ToString(),
                    TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
                    Size = new System.Drawing.Size(450, 32),
                    AutoSize = false, 
                    AutoEllipsis = true,
                    Text = tempImageDatas[indexNo].fileName ?? "",
                };
                CustomImageButton upButton = new CustomImageButton()
                {
                    BackColor = Color.Transparent,
                    Location = new System.Drawing.Point(491, 10),
                    Name = "UpButton",
                    Size = new System.Drawing.Size(24, 24),
                    TabStop = false,
                    Image = global::DORVANIA.Properties.Resources.up
                };
                CustomImageButton downButton = new CustomImageButton()
                {
                    BackColor = Color.Transparent,
                    Location = new System.Drawing.Point(521, 10),
                    Name = "DownButton",
                    Size = new System.Drawing.Size(24, 24),
                    TabStop = false,
                    Image = global::DORVANIA.Properties.Resources.down
                };
                // The first row cannot move up, so the handlers never read index -1.
                if (indexNo == 0)
                {
                    upButton.Image = global::DORVANIA.Properties.Resources.up_gray;
                    upButton.Enabled = false;
                }
                // The last row cannot move down, so index + 1 always stays in range. With a single
                // row, both buttons are disabled.
                if (indexNo == (tempImageDatas.Count() - 1) || tempImageDatas.Count() == 1)
                {
                    downButton.Image = global::DORVANIA.Properties.Resources.down_gray;
                    downButton.Enabled = false;
                }
                // 檢查 Label 的文本是否被截斷
                if (IsTextTruncated(orderFileNameLabel))
                {
                    // 如果被截斷，調整 Label 的位置
                    orderFileNameLabel.Location = new System.Drawing.Point(35, 11);
                }

                // Every rebuild creates new buttons, so the handlers are attached again to each
                // new instance.
                downButton.Click += DownButton_Click;
                upButton.Click += UpButton_Click;

                newOrderPanel.Controls.Add(noLabel);
                newOrderPanel.Controls.Add(orderFileNameLabel);
                newOrderPanel.Controls.Add(upButton);
                newOrderPanel.Controls.Add(downButton);

                orderImagePanel.Controls.Add(newOrderPanel);
            }
        }
        // 檢查文本是否被截斷的輔助方法
        private bool IsTextTruncated(Label label)
        {
            // 計算文本的實際尺寸
            SizeF textSize = System.Windows.Forms.TextRenderer.MeasureText(label.Text, label.Font);
            // 如果文本的寬度大於 Label 的寬度，說明文本被截斷
            return textSize.Width > label.Width;
        }
        /// <summary>
        /// Scroll offset saved before a rebuild and put back after it, so the list stays where the
        /// user was.
        /// </summary>
        internal int verticalScrollPosition = 0;
        /// <summary>
        /// Moves the clicked row's item one place up in tempImageDatas and then redraws the list.
        /// </summary>
        private void UpButton_Click(object sender, EventArgs e)
        {
            CustomImageButton clickedButton = (CustomImageButton)sender;
            Panel parentPanel = (Panel)clickedButton.Parent;
            verticalScrollPosition = orderImagePanel.VerticalScroll.Value;

            // The first Label in the row is the number label, whose Name holds the item's orderNo,
            // which is also its list index.
            Label findLabel = null;
            foreach (Control control in parentPanel.Controls)
            {
                if (control is Label)
                {
                    findLabel = (Label)control;
                    break;
                }
            }
            if (findLabel != null)
            {
                var indexNo = Convert.ToInt32(findLabel.Name);
                UploadImages.ImageData temp = tempImageDatas[indexNo];
                tempImageDatas[indexNo] = tempImageDatas[indexNo - 1];
                tempImageDatas[indexNo - 1] = temp;
                // The items have swapped places, so their orderNo values are now swapped back to
                // match position. For example, with [A(0), B(1)], clicking up on B gives [B(1),
                // A(0)], and this step makes it [B(0), A(1)].
                var old = tempImageDatas[indexNo].orderNo;
                tempImageDatas[indexNo].orderNo = tempImageDatas[indexNo -1].orderNo;
                tempImageDatas[indexNo-1].orderNo = old;
            }
            OrderImagePanelLoad();
            // This runs after OrderImagePanelLoad has re-added the rows, so the saved offset
            // applies to the rebuilt content.
            orderImagePanel.VerticalScroll.Value = verticalScrollPosition;
        }
        /// <summary>
        /// Mirror of UpButton_Click that swaps the clicked item with the one below it. It is
        /// reachable only from rows that are not last.
        /// </summary>
        private void DownButton_Click(object sender, EventArgs e)
        {

            CustomImageButton clickedButton = (CustomImageButton)sender;
            Panel parentPanel = (Panel)clickedButton.Parent;
            verticalScrollPosition = orderImagePanel.VerticalScroll.Value;

            Label findLabel = null;
            foreach (Control control in parentPanel.Controls)
            {
                if (control is Label)
                {
                    findLabel = (Label)control;
                    break;
                }
            }
            if (findLabel != null)
            {
                var indexNo = Convert.ToInt32(findLabel.Name);
                UploadImages.ImageData temp = tempImageDatas[indexNo];
                tempImageDatas[indexNo] = tempImageDatas[indexNo + 1];
                tempImageDatas[indexNo + 1] = temp;
                // As in UpButton_Click, the orderNo values are swapped back so each orderNo again
                // matches its list position.
                var old = tempImageDatas[indexNo].orderNo;
                tempImageDatas[indexNo].orderNo = tempImageDatas[indexNo + 1].orderNo;
                tempImageDatas[indexNo + 1].orderNo = old;
            }
            OrderImagePanelLoad();
            orderImagePanel.VerticalScroll.Value = verticalScrollPosition;
        }
        /// <summary>
        /// ToList puts the edited copies, in their new order, into a new list that replaces the
        /// shared one.
        /// </summary>
        private void SaveButton_Click(object sender, EventArgs e)
        {
            ChildFormHelper childFormHelper = new ChildFormHelper(briviLorForm);
            UploadImages.imageDataList = tempImageDatas.ToList();
            Result = true;
            childFormHelper.HideMask();
            OnButtonClicked();
            Close();
        }
        private void CloseButton_Click(object sender, EventArgs e)
        {
            ChildFormHelper childFormHelper = new ChildFormHelper(briviLorForm);
            // Closing drops the edited order by reloading from the shared list, which was left
            // unchanged because the constructor made a deep copy. The copy's own bitmaps go with it.
            foreach (UploadImages.ImageData copy in tempImageDatas)
                foreach (Bitmap bitmap in new[] { copy.originalImage, copy.bwryImage, copy.bwImage, copy.bwryDitheringImage, copy.bwDitheringImage, copy.finalImage })
                    bitmap?.Dispose();
            // The shared list still holds the order from before the dialog opened, and the rows
            // are redrawn from it.
            tempImageDatas = UploadImages.imageDataList.ToList();
            OrderImagePanelLoad();
            // A false Result tells whoever reads it that the order was not saved.
            Result = false;
            childFormHelper.HideMask();
            OnButtonClicked();
            Close();

        }
        //深拷貝
        public List<UploadImages.ImageData> DeepCopy(List<UploadImages.ImageData> sourceList)
        {
            // Each bitmap is cloned so the copy can be edited or disposed without touching the
            // source images. The mode lists and other fields are assigned as they are, so any
            // reference-type value among them stays shared with the source item.
            var copiedList = new List<UploadImages.ImageData>();

            foreach (var item in sourceList)
            {
                var copiedItem = new UploadImages.ImageData
                {
                    orderNo = item.orderNo,
                    fileName = item.fileName,
                    originalImage = item.originalImage?.Clone() as Bitmap,
                    bwryImage = item.bwryImage?.Clone() as Bitmap,
                    bwImage = item.bwImage?.Clone() as Bitmap,
                    bwryDitheringImage = item.bwryDitheringImage?.Clone() as Bitmap,
                    bwryDitheredImageModeList = item.bwryDitheredImageModeList,
                    bwryModeNo = item.bwryModeNo,
                    ColorSchemeNo = item.ColorSchemeNo,
                    bwDitheringImage = item.bwDitheringImage?.Clone() as Bitmap,
                    bwDitheredImageModeList = item.bwDitheredImageModeList,
                    bwModeNo = item.bwModeNo,
                    finalImage = item.finalImage?.Clone() as Bitmap,
                    originalwidth = item.originalwidth,
                    originalheight = item.originalheight,
                    solidColor = item.solidColor
                };
                // Items are added in source order and keep their orderNo, so the copy starts with
                // the same index-to-orderNo match as the source.
                copiedList.Add(copiedItem);
            }

            return copiedList;
        }
    }
}
