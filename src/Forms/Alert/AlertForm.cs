using DORVANIA.Controls;
using DORVANIA.FormControls;
using DORVANIA.Helpers;

namespace DORVANIA.Forms.Alert
{
    /// <summary>
    /// Base of the dialogs that ChildFormHelper.Alert shows inside the picture window's mask. The
    /// caller waits for ButtonClicked, then reads Result (and files for UploadImagesAlert). The
    /// protected helpers lay out the common dialog: title, message, close button and up to two
    /// buttons at the bottom right.
    /// </summary>
    public class AlertForm : Form
    {
        /// <summary>Green of the fill buttons and accents.</summary>
        protected static readonly Color GreenColor = Color.FromArgb(59, 128, 28);
        /// <summary>Colour of titles and messages.</summary>
        protected static readonly Color TextColor = Color.FromArgb(51, 51, 51);

        /// <summary>The picture window whose mask panel holds the dialog.</summary>
        public briviLorForm briviLorForm;
        /// <summary>The answer read by the caller: true for confirm or OK, false for cancel or close.</summary>
        public bool Result;
        /// <summary>The pictures picked in UploadImagesAlert.</summary>
        public string[] files;
        /// <summary>Raised once when a button ends the dialog.</summary>
        public event EventHandler ButtonClicked;

        /// <summary>The title at the top left, set by InitializeAlert.</summary>
        protected Label TitleLabel;
        /// <summary>The message under the title, set by InitializeAlert.</summary>
        protected Label MessageLabel;
        /// <summary>The close button at the top right; it ends the dialog with false.</summary>
        protected CustomImageButton CloseButton;

        public AlertForm()
        {
            BackColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// Raises ButtonClicked, which lets ChildFormHelper.Alert go on.
        /// </summary>
        protected void OnButtonClicked()
        {
            ButtonClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Ends the dialog the way every alert does: sets Result, hides the mask, tells the caller
        /// and closes.
        /// </summary>
        protected void EndAlert(bool result)
        {
            Result = result;
            new ChildFormHelper(briviLorForm).HideMask();
            OnButtonClicked();
            Close();
        }

        /// <summary>
        /// Lays out a white borderless dialog of the given size with the title, the message under
        /// it and the close button at the top right.
        /// </summary>
        protected void InitializeAlert(string title, string message, int width = 400, int height = 200)
        {
            SuspendLayout();
            BackColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            ClientSize = new Size(width, height);

            TitleLabel = new Label()
            {
                AutoSize = true,
                Font = new Font("Microsoft JhengHei UI", 18F, FontStyle.Bold, GraphicsUnit.Pixel),
                ForeColor = TextColor,
                Location = new Point(20, 20),
                Name = "TitleLabel",
                Text = title
            };
            MessageLabel = new Label()
            {
                AutoSize = false,
                Font = new Font("微软雅黑", 10F, FontStyle.Regular, GraphicsUnit.Point),
                ForeColor = TextColor,
                Location = new Point(20, 60),
                Name = "MessageLabel",
                Size = new Size(width - 40, 56),
                Text = message
            };
            CloseButton = new CustomImageButton()
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Right,
                BackColor = Color.White,
                FlatStyle = FlatStyle.Flat,
                Image = global::DORVANIA.Properties.Resources.close_line,
                Location = new Point(width - 26, 1),
                Name = "CloseButton",
                Size = new Size(24, 24),
                TabStop = false
            };
            CloseButton.FlatAppearance.BorderSize = 0;
            CloseButton.Click += (s, e) => EndAlert(false);

            Controls.Add(CloseButton);
            Controls.Add(MessageLabel);
            Controls.Add(TitleLabel);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Adds the green button at the bottom right (the confirm or OK place).
        /// </summary>
        protected FillButton AddFillButton(string text, EventHandler click)
        {
            FillButton button = new FillButton()
            {
                BackColor = GreenColor,
                BaseBackColor = GreenColor,
                ForeColor = Color.White,
                HoverForeColor = Color.FromArgb(164, 202, 155),
                PressForeColor = GreenColor,
                DisableForeColor = Color.FromArgb(214, 214, 214),
                Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point),
                Location = new Point(ClientSize.Width - 120, ClientSize.Height - 60),
                Name = "ConfirmButton",
                Size = new Size(100, 40),
                Text = text
            };
            button.FlatAppearance.BorderSize = 0;
            button.FlatAppearance.MouseDownBackColor = GreenColor;
            button.FlatAppearance.MouseOverBackColor = GreenColor;
            button.Click += click;
            Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Adds the outlined button left of the green one (the cancel or browse place).
        /// </summary>
        protected LineButton AddLineButton(string text, EventHandler click)
        {
            LineButton button = new LineButton()
            {
                Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point),
                Location = new Point(ClientSize.Width - 230, ClientSize.Height - 60),
                Name = "CancelButton",
                Size = new Size(100, 40),
                Text = text
            };
            button.Click += click;
            Controls.Add(button);
            return button;
        }

        /// <summary>
        /// A question: the green button answers true, the outlined one and the close button false.
        /// </summary>
        protected void InitializeConfirmAlert(string title, string message, string confirmText, string cancelText = "Cancel")
        {
            InitializeAlert(title, message);
            AddLineButton(cancelText, (s, e) => EndAlert(false));
            AddFillButton(confirmText, (s, e) => EndAlert(true));
        }

        /// <summary>
        /// A notice with a single OK button, which answers true.
        /// </summary>
        protected void InitializeNoticeAlert(string title, string message)
        {
            InitializeAlert(title, message);
            AddFillButton("OK", (s, e) => EndAlert(true));
        }
    }
}
