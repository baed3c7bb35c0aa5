using System.ComponentModel;
using DORVANIA.Controls;
using DORVANIA.FormControls;

namespace DORVANIA
{
    partial class briviLorForm
    {
        #region Controls

        internal PictureBox briviLorLogoPictureBox;
        internal PictureBox ConnectDeviceStatusPictureBox;
        internal Panel Panel1;
        internal Panel DeviceStatusPanel;
        internal Panel briviLorPanel;
        internal Button button1;
        internal FillButton TransferButton;
        internal Button ExtendButton;
        internal Label DeviceNameLabel;
        internal Panel updateImagePanel;
        internal CustomButton browseButton;
        internal PictureBox imageIconPictureBox;
        internal Label connectDeviceLabel;
        internal Label imageInfoLabel;

        internal PictureBox PreviewPictureBox;
        internal CustomPictureBox BWRYPictureBox;
        internal CustomPictureBox BWRYDPictureBox;
        internal CustomPictureBox BWPictureBox;
        internal CustomPictureBox BWDPictureBox;
        internal System.Windows.Forms.Label OriginalSizeLabel;
        private IContainer components = null;

        internal CustomLabel ImageNameLabel;
        internal Panel BottomPanel;
        internal Panel RightBottomPanel;
        internal Panel Rightpanel;
        internal PictureBox LinepictureBox;
        internal CustomImageButton trashButton;
        internal CustomImageButton sortButton;
        internal CustomImageButton plusButton;
        internal FormMaskedTextBox maskedTextBox;
        internal Label IntervalTimeLabel;
        internal Label SchemeLabel;
        internal CustomLabel imagesCountLabel;
        internal LineButton PrintButton;

        internal PictureBox shadowBox_Gray;
        internal PictureBox shadowBox_White;



        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(briviLorForm));
            Panel1 = new Panel();
            TransferButton = new FillButton();
            ExtendButton = new Button();
            DeviceStatusPanel = new Panel();
            DeviceNameLabel = new Label();
            ConnectDeviceStatusPictureBox = new PictureBox();
            briviLorLogoPictureBox = new PictureBox();
            briviLorPanel = new Panel();
            Panel1.SuspendLayout();
            DeviceStatusPanel.SuspendLayout();
            ((ISupportInitialize)ConnectDeviceStatusPictureBox).BeginInit();
            ((ISupportInitialize)briviLorLogoPictureBox).BeginInit();
            SuspendLayout();
            // 
            // Panel1
            // 
            Panel1.BackColor = Color.White;
            Panel1.Controls.Add(TransferButton);
            Panel1.Controls.Add(ExtendButton);
            Panel1.Controls.Add(DeviceStatusPanel);
            Panel1.Controls.Add(briviLorLogoPictureBox);
            Panel1.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point);
            Panel1.ForeColor = Color.White;
            Panel1.Location = new Point(-2, -2);
            Panel1.Margin = new Padding(4, 5, 4, 5);
            Panel1.MinimumSize = new Size(1, 1);
            Panel1.Name = "Panel1";
            Panel1.Size = new Size(1006, 64);
            Panel1.TabIndex = 0;
            Panel1.Text = "uiPanel1";
            // 
            // TransferButton
            // 
            TransferButton.BackColor = Color.FromArgb(59, 128, 28);
            TransferButton.BaseBackColor = Color.FromArgb(59, 128, 28);
            TransferButton.BorderColor = Color.Empty;
            TransferButton.DisableBorderColor = Color.Empty;
            TransferButton.DisableForeColor = Color.FromArgb(214, 214, 214);
            TransferButton.ErrorColor = Color.Empty;
            TransferButton.FlatAppearance.BorderSize = 0;
            TransferButton.FlatAppearance.MouseDownBackColor = Color.FromArgb(59, 128, 28);
            TransferButton.FlatAppearance.MouseOverBackColor = Color.FromArgb(59, 128, 28);
            TransferButton.FlatStyle = FlatStyle.Flat;
            TransferButton.FocusBorderColor = Color.Empty;
            TransferButton.FocusForeColor = Color.Empty;
            TransferButton.FocusSize = 1;
            TransferButton.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point);
            TransferButton.FontColor = Color.Empty;
            TransferButton.ForeColor = Color.White;
            TransferButton.HasDisable = false;
            TransferButton.HasFocus = false;
            TransferButton.HasHover = false;
            TransferButton.HasPress = false;
            TransferButton.HoverBorderColor = Color.Empty;
            TransferButton.HoverForeColor = Color.FromArgb(164, 202, 155);
            TransferButton.HoverSize = 1;
            TransferButton.Location = new Point(788, 12);
            TransferButton.MinimumSize = new Size(1, 1);
            TransferButton.Name = "TransferButton";
            TransferButton.PressBorderColor = Color.Empty;
            TransferButton.PressForeColor = Color.FromArgb(59, 128, 28);
            TransferButton.Size = new Size(192, 40);
            TransferButton.TabIndex = 3;
            TransferButton.Text = "Transfer Image";
            TransferButton.UseVisualStyleBackColor = false;
            // 
            // ExtendButton
            // 
            ExtendButton.BackColor = Color.Transparent;
            ExtendButton.BackgroundImage = (Image)resources.GetObject("ExtendButton.BackgroundImage");
            ExtendButton.FlatStyle = FlatStyle.Flat;
            ExtendButton.Location = new Point(307, 17);
            ExtendButton.Name = "ExtendButton";
            ExtendButton.Size = new Size(25, 25);
            ExtendButton.TabIndex = 2;
            ExtendButton.UseVisualStyleBackColor = false;
            // 
            // DeviceStatusPanel
            // 
            DeviceStatusPanel.BackColor = Color.Transparent;
            DeviceStatusPanel.Controls.Add(DeviceNameLabel);
            DeviceStatusPanel.Controls.Add(ConnectDeviceStatusPictureBox);
            DeviceStatusPanel.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point);
            DeviceStatusPanel.ForeColor = Color.FromArgb(51, 51, 51);
            DeviceStatusPanel.Location = new Point(106, 12);
            DeviceStatusPanel.Margin = new Padding(4, 5, 4, 5);
            DeviceStatusPanel.MinimumSize = new Size(1, 1);
            DeviceStatusPanel.Name = "DeviceStatusPanel";
            DeviceStatusPanel.Size = new Size(194, 36);
            DeviceStatusPanel.TabIndex = 1;
            DeviceStatusPanel.Paint += onPanelPaint;
            // 
            // DeviceNameLabel
            // 
            DeviceNameLabel.BackColor = Color.Transparent;
            DeviceNameLabel.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point);
            DeviceNameLabel.Location = new Point(36, 7);
            DeviceNameLabel.Name = "DeviceNameLabel";
            DeviceNameLabel.Size = new Size(135, 23);
            DeviceNameLabel.TabIndex = 1;
            DeviceNameLabel.Text = "";
            DeviceNameLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // ConnectDeviceStatusPictureBox
            // 
            ConnectDeviceStatusPictureBox.BackColor = Color.Transparent;
            ConnectDeviceStatusPictureBox.Image = Properties.Resources.check_circle_fill;
            ConnectDeviceStatusPictureBox.Location = new Point(7, 7);
            ConnectDeviceStatusPictureBox.Name = "ConnectDeviceStatusPictureBox";
            ConnectDeviceStatusPictureBox.Size = new Size(23, 23);
            ConnectDeviceStatusPictureBox.TabIndex = 0;
            ConnectDeviceStatusPictureBox.TabStop = false;
            // 
            // briviLorLogoPictureBox
            // 
            briviLorLogoPictureBox.BackColor = SystemColors.ButtonHighlight;
            briviLorLogoPictureBox.Image = Properties.Resources.Group_1027;
            briviLorLogoPictureBox.Location = new Point(12, 12);
            briviLorLogoPictureBox.Name = "briviLorLogoPictureBox";
            briviLorLogoPictureBox.Size = new Size(59, 36);
            briviLorLogoPictureBox.TabIndex = 0;
            briviLorLogoPictureBox.TabStop = false;
            // 
            // briviLorPanel
            // 
            briviLorPanel.BackColor = Color.White;
            briviLorPanel.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point);
            briviLorPanel.ForeColor = Color.White;
            briviLorPanel.Location = new Point(-1, 63);
            briviLorPanel.Margin = new Padding(4, 5, 4, 5);
            briviLorPanel.MinimumSize = new Size(1, 1);
            briviLorPanel.Name = "briviLorPanel";
            briviLorPanel.Size = new Size(1002, 563);
            briviLorPanel.TabIndex = 1;
            // 
            // briviLorForm
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1000, 623);
            Controls.Add(briviLorPanel);
            Controls.Add(Panel1);
            MaximizeBox = false;
            MaximumSize = new Size(1016, 662);
            MinimizeBox = false;
            MinimumSize = new Size(1016, 662);
            Name = "briviLorForm";
            Load += new System.EventHandler(briviLorForm_Load);
            Panel1.ResumeLayout(false);
            DeviceStatusPanel.ResumeLayout(false);
            ((ISupportInitialize)ConnectDeviceStatusPictureBox).EndInit();
            ((ISupportInitialize)briviLorLogoPictureBox).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
