/*
 * Builds a window for loading images and sending them to a connected device, with two page layouts
 * inside briviLorPanel. The constructor creates the helper and event-handler objects, then the
 * designer controls, then the controls for both pages, all without showing either page yet. On
 * Load, the shared UploadImages.imageDataList decides which page to build: the empty drag-and-drop
 * page or the image list with preview, thumbnails and print settings. The handler objects get this
 * form and are wired to its controls, so they work on the same fields. Closing the window closes
 * mainForm unless mainFormClose is false, and stops the shared connection state in GlobalSettings.
 */
using DORVANIA.Controls;
using DORVANIA.EventHandlers;
using DORVANIA.FormControls;
using DORVANIA.Helpers;
using DORVANIA.Properties;
using System.Runtime.InteropServices;
using System.Collections.Concurrent;
using DORVANIA.Forms.Alert;
using static DORVANIA.UploadImages;
using System.Buffers;

namespace DORVANIA
{
    public partial class briviLorForm : Form
    {
        private FormHelper _formHelper;
        private briviLorDitheringHelper briviLorDithering = new briviLorDitheringHelper();
        public string? firmwareFileName { set; get; }
        public string[]? ImagesFileName { set; get; }
        public MainForm mainForm { set; get; }
        /// <summary>
        /// Starts at 3600. Nothing in this form reads or changes it.
        /// </summary>
        public int intervals { get; set; } = 3600;

        public int pictureBoxIndex = 0;
        private ButtonClickHandlers _buttonClickHandler;
        private EnabledChangedHamdlers _enabledChangedHamdler;
        private KeyPressHandlers _keyPressHandler;
        private LostFocusHandlers _lostFocusHandler;
        private MouseEnterHandlers _mouseEnterHandler;
        private MouseLeaveHandlers _mouseLeaveHandler;
        private DragEnterHandlers _dragEnterHandler;
        private DragDropHandlers _dragDropHandler;
        private MouseDownHandlers _mouseDownHandler;
        private LocationChangedHandlers _locationChangedHandler;
        private SizeChangedHandlers _sizeChangedHandlers;
        internal AlertForm AlertForm;
        internal DoneForm doneForm;
        internal CustomWaitForm customWaitForm = null;
        /// <summary>
        /// A field initializer, so the panel already exists when the constructor body runs, before
        /// InitializeForm passes the form to MaskInitialization.
        /// </summary>
        internal Panel maskPanel = new Panel();
        /// <summary>
        /// When true, OnFormClosing closes mainForm and cancels this form's own close.
        /// </summary>
        public bool mainFormClose = true; 

        /// <summary>
        /// The call order matters. The handler objects and _formHelper must exist before
        /// InitializeForm and InitializeImageForm subscribe their methods or call
        /// MaskInitialization. If the order changed, those lines would hit null fields.
        /// </summary>
        public briviLorForm(MainForm mainForm)
        {
            InitializeFormHelper();
            InitializeHandler();
            InitializeMainFormData(mainForm);
            InitializeForm();
            // InitializeComponent does not assign updateImagePanel or any of the image-page
            // controls, so calling it after InitializeForm does not replace the controls built
            // there.
            InitializeComponent();
            // InitializeImageForm creates BottomPanel, Rightpanel, PreviewPictureBox and the other
            // image-page controls on this thread, before Load. imageUploadLoad and
            // briviLorForm_Load read those fields.
            InitializeImageForm();
        }

        #region Initialization Form
        /// <summary>
        /// Builds the empty-state drop zone but does not attach updateImagePanel to any parent.
        /// briviLorIndexLoad places it inside briviLorPanel.
        /// </summary>
        internal void InitializeForm()
        {
            //updateImagePanel
            updateImagePanel = new System.Windows.Forms.Panel();
            browseButton = new CustomButton();
            imageIconPictureBox = new System.Windows.Forms.PictureBox();
            connectDeviceLabel = new System.Windows.Forms.Label();
            imageInfoLabel = new System.Windows.Forms.Label();

            updateImagePanel.ForeColor = Color.White;
            // The 600-wide panel goes in briviLorPanel at the position set on the next line.
            updateImagePanel.BackColor = Color.FromArgb(240, 240, 240);
            // x=200 roughly centres the 600-wide panel in the 1002-wide briviLorPanel, since
            // (1002-600)/2 = 201.
            updateImagePanel.Location = new Point(200, 143);
            updateImagePanel.Margin = new Padding(4, 5, 4, 5);
            updateImagePanel.MinimumSize = new Size(1, 1);
            updateImagePanel.Name = "updateImagePanel";
            updateImagePanel.Size = new Size(600, 274);
            updateImagePanel.TabIndex = 1;
            // DragEnter and DragDrop are only raised on controls whose AllowDrop is true. The two
            // subscriptions below depend on this line.
            updateImagePanel.AllowDrop = true;
            updateImagePanel.DragEnter += new DragEventHandler(_dragEnterHandler.DragPicturePanel_DragEnter);
            updateImagePanel.DragDrop += new DragEventHandler(_dragDropHandler.DropPicturePanel_DragDrop);
            //browseButton
            browseButton.BackColor = Color.FromArgb(240, 240, 240);
            browseButton.FocusSize = 1;
            browseButton.Font = new Font("微软雅黑", 13F, FontStyle.Underline, GraphicsUnit.Point);
            browseButton.FontColor = Color.Transparent;
            browseButton.ForeColor = Color.FromArgb(59, 128, 28);
            browseButton.HoverSize = 1;
            browseButton.Location = new Point(379, 132);
            browseButton.Name = "browseButton";
            browseButton.Size = new Size(79, 32);
            browseButton.TabIndex = 4;
            browseButton.Text = "Browse";
            // Removing the handler first means a repeat call leaves exactly one subscription.
            // Removing a handler that was never added does nothing.
            browseButton.Click -= _buttonClickHandler.Browse_Click;
            browseButton.Click += new EventHandler(_buttonClickHandler.Browse_Click);
            //imageIconPictureBox
            imageIconPictureBox.BackColor = Color.Transparent;
            imageIconPictureBox.Image = Properties.Resources.image;
            // 276 + 48/2 = 300, which is the centre of the 600-wide panel, so the icon sits
            // centred above the text.
            imageIconPictureBox.Location = new Point(276, 80);
            imageIconPictureBox.Name = "pictureBox";
            imageIconPictureBox.Size = new Size(48, 48);
            imageIconPictureBox.TabIndex = 4;
            imageIconPictureBox.TabStop = false;
            //connectDeviceLabel
            connectDeviceLabel.BackColor = Color.Transparent;
            connectDeviceLabel.Text = $"Drag and drop an image, or";
            connectDeviceLabel.AutoSize = true;
            connectDeviceLabel.Font = new Font("Microsoft JhengHei UI", 13F, FontStyle.Bold, GraphicsUnit.Point);
            connectDeviceLabel.ForeColor = SystemColors.ControlText;
            connectDeviceLabel.Name = "connectDeviceLabel";
            connectDeviceLabel.Size = new Size(150, 32);
            connectDeviceLabel.Location = new Point(132, 136);
            //imageInfoLabel
            imageInfoLabel.Font = new Font("微软雅黑", 8F, FontStyle.Regular, GraphicsUnit.Point);
            imageInfoLabel.ForeColor = System.Drawing.Color.DarkGray;
            imageInfoLabel.ImageAlign = ContentAlignment.MiddleRight;
            // Spans x 40 to 560, so the 520-wide box is centred in the 600-wide panel, and
            // MiddleCenter centres the hint text inside it.
            imageInfoLabel.Location = new Point(40, 170);
            imageInfoLabel.Name = "imageInfoLabel";
            imageInfoLabel.Size = new Size(520, 24);
            imageInfoLabel.TabIndex = 4;
            imageInfoLabel.Text = "bmp format, 16 images max.";
            imageInfoLabel.TextAlign = ContentAlignment.MiddleCenter;
            //LocationChanged
            LocationChanged += new EventHandler(_locationChangedHandler.MainForm_LocationChanged);
            //DoubleBuffered
            DoubleBuffered = true;
            //遮蔽层
            _formHelper.MaskInitialization(this);
        }

        /// <summary>
        /// Builds the controls for the image page: the thumbnail strip, preview, right-hand
        /// settings column and colour-scheme boxes. It mostly leaves them without a parent.
        /// imageUploadLoad fills and attaches the panels each time that page is shown.
        /// </summary>
        internal void InitializeImageForm()
        {
            //BottomPanel
            BottomPanel = new System.Windows.Forms.Panel();
            // The form's MinimumSize and MaximumSize are equal, so this anchoring mainly takes
            // effect if those limits change.
            BottomPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            BottomPanel.Location = new Point(0, 395);
            BottomPanel.Name = "BottomPanel";
            BottomPanel.Size = new Size(769, 170);
            BottomPanel.BackColor = Color.Transparent;
            // Content wider or taller than the 769x170 strip gets scrollbars instead of being
            // clipped.
            BottomPanel.AutoScroll = true;
            // This second BackColor assignment, White, is the one that takes effect.
            BottomPanel.BackColor = Color.White;
            //RightBottomPanel
            RightBottomPanel = new System.Windows.Forms.Panel();
            RightBottomPanel.BackColor = SystemColors.ControlLightLight;
            RightBottomPanel.Name = "RightBottomPanel";
            // No Location is set, so it sits at (0,0) in its parent unless other code moves it.
            // Its 1000 px height is clipped by the 561-high Rightpanel.
            RightBottomPanel.Size = new Size(232, 1000);
            //Rightpanel
            Rightpanel = new System.Windows.Forms.Panel();
            Rightpanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            Rightpanel.BackColor = SystemColors.ControlLightLight;
            // Rightpanel starts where the 769-wide BottomPanel ends. Its 232 px width then reaches
            // x=1001 of the 1002-wide briviLorPanel.
            Rightpanel.Location = new Point(769, 0);
            Rightpanel.Name = "Rightpanel";
            Rightpanel.Size = new Size(232, 561);
            //imagesCountLable
            imagesCountLabel = new CustomLabel();
            // The text is computed once, here. For example, 3 entries gives "3 images". Later
            // changes to the list do not update it from this method.
            imagesCountLabel.Text = UploadImages.imageDataList.Count.ToString() + " images";
            imagesCountLabel.AutoSize = true;
            imagesCountLabel.Font = new Font("微软雅黑", 11F, FontStyle.Bold, GraphicsUnit.Point);
            imagesCountLabel.ForeColor = System.Drawing.Color.Black;
            imagesCountLabel.Name = "imagesCountLabel";
            imagesCountLabel.Size = new Size(340, 18);
            imagesCountLabel.Invalidate();
            imagesCountLabel.Location = new Point(18, 20);
            //LinepictureBox
            LinepictureBox = new PictureBox();
            LinepictureBox.BackColor = Color.Transparent;
            LinepictureBox.Image = Resources.Line;
            LinepictureBox.Name = "LinepictureBox";
            LinepictureBox.Size = new Size(2, 16);
            LinepictureBox.TabStop = false;
            // At x=126 the divider separates the count label from the three buttons that start at
            // x=154.
            LinepictureBox.Location = new Point(126, 24);

            PreviewPictureBox = new System.Windows.Forms.PictureBox();
            PreviewPictureBox.BackColor = System.Drawing.Color.Transparent;
            PreviewPictureBox.Name = "PreviewPictureBox";
            // The preview size depends on the connected product. Both sizes are roughly centred in
            // the 769-wide area left of Rightpanel. For 525x315 at (122,38), the centre is
            // (384.5,195.5). For 400x300 at (185,45), it is (385,195). Any other ProductId gets
            // the 525x315 layout.
            if (DeviceInfo.ProductId == "Peach-E73")
            {
                PreviewPictureBox.Size = new System.Drawing.Size(525, 315);
                PreviewPictureBox.Location = new System.Drawing.Point(122, 38);
            }
            else if (DeviceInfo.ProductId == "Pitaya-E42") {
                PreviewPictureBox.Size = new System.Drawing.Size(400, 300);
                PreviewPictureBox.Location = new System.Drawing.Point(185, 45);
            }
            else { 
                PreviewPictureBox.Size = new System.Drawing.Size(525, 315);
                PreviewPictureBox.Location = new System.Drawing.Point(122, 38);
            }
            PreviewPictureBox.TabStop = false;
            //trashButton
            trashButton = new CustomImageButton();
            trashButton.Image = Resources.trash;
            trashButton.BaseImage = Resources.trash;
            trashButton.DisableImage = Resources.trash_disable;
            trashButton.HoverImage = Resources.trash_hover;
            trashButton.Name = "trashButton";
            trashButton.Size = new Size(32, 32);
            trashButton.TabStop = false;
            // The three 32 px buttons sit 36 px apart (154, 190, 226), leaving a 4 px gap between
            // each pair.
            trashButton.Location = new Point(154, 15);
            trashButton.Click += new EventHandler(_buttonClickHandler.DeleteButton_Click);
            //sortButton
            sortButton = new CustomImageButton();
            sortButton.Image = Resources.sort;
            sortButton.BaseImage = Resources.sort;
            sortButton.DisableImage = Resources.sort_disable;
            sortButton.HoverImage = Resources.sort_hover;
            sortButton.Name = "sortButton";
            sortButton.Size = new Size(32, 32);
            sortButton.TabStop = false;
            sortButton.Location = new Point(190, 15);
            sortButton.Click += new EventHandler(_buttonClickHandler.OrderButton_Click);
            //plusButton
            plusButton = new CustomImageButton();
            plusButton.Image = Resources.add;
            plusButton.BaseImage = Resources.add;
            plusButton.DisableImage = Resources.add_disable;
            plusButton.HoverImage = Resources.add_hover;
            plusButton.Name = "plusButton";
            plusButton.Size = new Size(32, 32);
            plusButton.TabStop = false;
            plusButton.BackColor = System.Drawing.Color.WhiteSmoke;
            plusButton.Location = new Point(226, 16);
            plusButton.Click += new EventHandler(_buttonClickHandler.AddPictureButton_Click);
            //imageNameLable
            ImageNameLabel = new CustomLabel();
            ImageNameLabel.Location = new Point(20, 20);
            ImageNameLabel.Font = new Font("微软雅黑", 11F, FontStyle.Bold, GraphicsUnit.Point);
            ImageNameLabel.ForeColor = System.Drawing.Color.Black;
            ImageNameLabel.Name = "ImageNameLabel";
            // AutoSize with a 192x140 MaximumSize lets the label grow to fit long names but never
            // past that box. The SizeChanged handler fires whenever the wrapped text changes its
            // height.
            ImageNameLabel.Size = new Size(192, 0);
            ImageNameLabel.AutoSize = true;
            // 192 is the common content width of the right column: 20 px margin + 192 + 20 px
            // margin = 232, the column width.
            ImageNameLabel.MaximumSize = new Size(192, 140);
            ImageNameLabel.SizeChanged += new EventHandler(_sizeChangedHandlers.ImageNameLabel_SizeChanged);

            ///OriginalSizeLabel
            OriginalSizeLabel = new Label();
            OriginalSizeLabel.AutoSize = true;
            OriginalSizeLabel.Font = new Font("微软雅黑", 8F, FontStyle.Bold, GraphicsUnit.Point);
            OriginalSizeLabel.ForeColor = System.Drawing.Color.Gray;

            //PrintButton
            PrintButton = new LineButton();
            PrintButton.Font = new Font("微软雅黑", 12F);
            PrintButton.ForeColor = Color.FromArgb(59, 128, 28);
            PrintButton.MinimumSize = new Size(1, 1);
            PrintButton.Name = "PrintButton";
            PrintButton.Size = new Size(192, 35);
            PrintButton.TabIndex = 4;
            PrintButton.Text = "Print";
            PrintButton.Click += new EventHandler(_buttonClickHandler.PrintButton_Click);

            //shadowBox
            shadowBox_Gray = new PictureBox();
            shadowBox_White = new PictureBox();

            //masketTxt
            maskedTextBox = new FormMaskedTextBox();
            IntervalTimeLabel = new System.Windows.Forms.Label();
            IntervalTimeLabel.AutoSize = true;
            IntervalTimeLabel.Font = new Font("微软雅黑", 8F, FontStyle.Bold, GraphicsUnit.Point);
            IntervalTimeLabel.ForeColor = System.Drawing.Color.Gray;
            IntervalTimeLabel.Size = new Size(192, 16);
            IntervalTimeLabel.Text = "Interval Time (Max. 24 hrs)";
            // In a MaskedTextBox mask, each 0 requires a digit, so the user must enter six digits
            // around the two fixed colons.
            maskedTextBox.Mask = "00:00:00";
            maskedTextBox.Size = new Size(192, 36); // You can adjust these values as needed
            // This replaces the 36 px height set just above with 29 and keeps the 192 width.
            maskedTextBox.Size = new Size(maskedTextBox.Width, 29);
            maskedTextBox.Font = new Font("微软雅黑", 10F, FontStyle.Bold, GraphicsUnit.Point);
            maskedTextBox.KeyPress += new KeyPressEventHandler(_keyPressHandler.maskedTextBox_KeyPress);
            maskedTextBox.LostFocus += new EventHandler(_lostFocusHandler.MaskedTextBox_LostFocus);


            // The colour-scheme boxes are created here too. imageUploadLoad only shows them when
            // the first image is not a solid colour.
            InitializeNonSolidColorControl();

        }

        /// <summary>
        /// Creates the label and four selectable scheme boxes that make up the colour-scheme picker
        /// in RightBottomPanel.
        /// </summary>
        internal void InitializeNonSolidColorControl()
        {
            //SchemeLabel
            SchemeLabel = new System.Windows.Forms.Label();
            SchemeLabel.Location = new Point(20, 0);
            SchemeLabel.AutoSize = true;
            SchemeLabel.Font = new Font("微软雅黑", 8F, FontStyle.Bold, GraphicsUnit.Point);
            SchemeLabel.ForeColor = System.Drawing.Color.Gray;
            SchemeLabel.Size = new Size(192, 16);
            SchemeLabel.Text = "Color Scheme";
            //BWPictureBox
            BWPictureBox = new CustomPictureBox();
            BWPictureBox.BackColor = Color.Transparent;
            // The four 90x54 boxes form a 2x2 grid with 12 px gaps. The columns are at x=20 and
            // 20+90+12=122, the rows at y=40 and 40+54+12=106. The grid ends at x=212 and y=160.
            BWPictureBox.Size = new Size(90, 54);
            BWPictureBox.TabStop = false;
            BWPictureBox.Location = new Point(20, 40);
            BWPictureBox.BorderColor = Color.FromArgb(235, 235, 235);
            BWPictureBox.FocusSize = 2;
            //BWDPictureBox
            BWDPictureBox = new CustomPictureBox();
            BWDPictureBox.BackColor = Color.Transparent;
            BWDPictureBox.Size = new Size(90, 54);
            BWDPictureBox.TabStop = false;
            BWDPictureBox.Location = new Point(122, 40);
            BWDPictureBox.BorderColor = Color.FromArgb(235, 235, 235);
            BWDPictureBox.FocusColor = Color.FromArgb(59, 128, 28);
            BWDPictureBox.FocusSize = 2;
            //draw BWRYPictureBox
            BWRYPictureBox = new CustomPictureBox();
            BWRYPictureBox.BackColor = Color.Transparent;
            BWRYPictureBox.Size = new Size(90, 54);
            BWRYPictureBox.TabStop = false;
            BWRYPictureBox.Location = new Point(20, 106);
            BWRYPictureBox.BorderColor = Color.FromArgb(235, 235, 235);
            BWRYPictureBox.FocusColor = Color.FromArgb(59, 128, 28);
            BWRYPictureBox.FocusSize = 2;
            //BWRYDPictureBox
            BWRYDPictureBox = new CustomPictureBox();
            BWRYDPictureBox.BackColor = Color.Transparent;
            BWRYDPictureBox.Size = new Size(90, 54);
            BWRYDPictureBox.TabStop = false;
            BWRYDPictureBox.Location = new Point(122, 106);
            BWRYDPictureBox.BorderColor = Color.FromArgb(235, 235, 235);
            BWRYDPictureBox.FocusColor = Color.FromArgb(59, 128, 28);
            BWRYDPictureBox.FocusSize = 2;
        }

        /// <summary>
        /// Every handler object except DragEnterHandlers receives this form, so its methods can
        /// reach the form's controls and fields.
        /// </summary>
        internal void InitializeHandler()
        {
            _keyPressHandler = new KeyPressHandlers(this);
            _lostFocusHandler = new LostFocusHandlers(this);
            _mouseEnterHandler = new MouseEnterHandlers(this);
            _mouseLeaveHandler = new MouseLeaveHandlers(this);
            _dragEnterHandler = new DragEnterHandlers();
            _dragDropHandler = new DragDropHandlers(this);
            _mouseDownHandler = new MouseDownHandlers(this);
            _buttonClickHandler = new ButtonClickHandlers(this);
            _enabledChangedHamdler = new EnabledChangedHamdlers(this);
            _locationChangedHandler = new LocationChangedHandlers(this);
            _sizeChangedHandlers = new SizeChangedHandlers(this);
        }

        internal void InitializeFormHelper()
        {
            _formHelper = new FormHelper();
        }

        internal void InitializeMainFormData(MainForm mainForm)
        {
            // Kept so OnFormClosing can close the main window.
            this.mainForm = mainForm;
        }
        #endregion


        #region differents index page
        /// <summary>
        /// Wired to Load in InitializeComponent, so it runs once before the form is first shown,
        /// after all controls exist.
        /// </summary>
        internal void briviLorForm_Load(object sender, EventArgs e)
        {
            Icon = GlobalSettings.formIcon;
            
            Text = GlobalSettings.appName;
            
            // An empty list shows the drop zone. Otherwise the image page is built and its
            // thumbnails are generated.
            if (UploadImages.imageDataList.Count() > 0)
            {
                imageUploadLoad();
                // This must follow imageUploadLoad, which clears BottomPanel. Generating first
                // would lose the thumbnails to that Clear.
                _formHelper.GeneratePictureBoxes(BottomPanel, this);

            }
            else
            {
                briviLorIndexLoad();
            }

            //device status
            DeviceStatusPanel.Click += new EventHandler(_buttonClickHandler.returnMainForm_Click);
            // The device panel, its name label and its status icon share one click handler, so a
            // click anywhere on the status area runs the same action.
            DeviceStatusPanel.EnabledChanged += new EventHandler(_enabledChangedHamdler.Panel_EnabledChanged);
            //Label
            DeviceNameLabel.Text = DeviceInfo.ProductId;
            // Shares the Label_MouseEnter and Label_MouseLeave handlers with the status icon
            // below.
            DeviceNameLabel.Click += new EventHandler(_buttonClickHandler.returnMainForm_Click);
            DeviceNameLabel.MouseEnter += new EventHandler(_mouseEnterHandler.Label_MouseEnter);
            DeviceNameLabel.MouseLeave += new EventHandler(_mouseLeaveHandler.Label_MouseLeave);
            //ConnectDeviceStatusPictureBox
            ConnectDeviceStatusPictureBox.Click += new EventHandler(_buttonClickHandler.returnMainForm_Click);
            ConnectDeviceStatusPictureBox.MouseEnter += new EventHandler(_mouseEnterHandler.Label_MouseEnter);
            ConnectDeviceStatusPictureBox.MouseLeave += new EventHandler(_mouseLeaveHandler.Label_MouseLeave);

            //ExtendButton
            ExtendButton.Click += new EventHandler(_buttonClickHandler.ExtendButton_Click);
            //TransferButton
            TransferButton.Click += new EventHandler(_buttonClickHandler.TransferButton_Click);

            // This runs last so it also reaches the controls that imageUploadLoad or
            // briviLorIndexLoad just added. Controls added after Load do not get the handler from
            // this call.
            AddMouseClickHandlerToControlAndChildren(this);

        }
        /// <summary>
        /// Calling base first raises FormClosing to subscribers before Cancel is set here, so they
        /// see the close as not yet cancelled.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {

            base.OnFormClosing(e);

            // When set, the close request is passed on to mainForm and this form's own close is
            // cancelled.
            if (mainFormClose)
            {
                mainForm.Close();
                e.Cancel = true;
            }
            
            // 停止线程
            if(GlobalSettings.cancellationTokenSource != null && GlobalSettings.Connect != null)
            {
                GlobalSettings.cancellationTokenSource.Cancel();
                GlobalSettings.Connect.Close();
            }
        }

        #region initial
        /// <summary>
        /// Shows the empty-state page. It clears briviLorPanel, refills the drop zone built in
        /// InitializeForm and attaches it.
        /// </summary>
        internal void briviLorIndexLoad()
        {
            briviLorPanel.Controls.Clear();
            _formHelper.RemoveAllModePanels(this.briviLorPanel, "ModePanel");
            updateImagePanel.Controls.Add(imageIconPictureBox);
            updateImagePanel.Controls.Add(connectDeviceLabel);
            updateImagePanel.Controls.Add(browseButton);
    
            updateImagePanel.Controls.Add(imageInfoLabel);          
            briviLorPanel.BackColor = Color.White;
            briviLorPanel.Controls.Add(updateImagePanel);

            // Only disables Transfer here. This method never enables it.
            if (UploadImages.imageDataList.Count == 0)
            {
                TransferButton.Enabled = false;
            }

        }

        /// <summary>
        /// Reads imageDataList[0], so the list must have at least one entry. briviLorForm_Load only
        /// calls it when Count &gt; 0.
        /// </summary>
        internal void imageUploadLoad()
        {
            briviLorPanel.BackColor = Color.FromArgb(240, 240, 240);
            _formHelper.RemoveAllModePanels(this.briviLorPanel, "ModePanel");
            briviLorPanel.Controls.Clear();
            // Clears the thumbnail strip before its fixed toolbar controls are added back.
            // GeneratePictureBoxes fills in the thumbnails afterwards.
            BottomPanel.Controls.Clear();

            // Transfer is always disabled when this page is rebuilt. This method never turns it
            // back on.
            TransferButton.Enabled = false;
            // 16 matches the "16 images max." limit shown in the drop zone. At exactly 16 entries,
            // adding more is blocked. This method does not re-enable the button below that count.
            if (UploadImages.imageDataList.Count == 16)
            {
                plusButton.Enabled = false;
            }

            BottomPanel.Controls.Add(imagesCountLabel);
            BottomPanel.Controls.Add(LinepictureBox);
            BottomPanel.Controls.Add(trashButton);
            BottomPanel.Controls.Add(sortButton);
            BottomPanel.Controls.Add(plusButton);
            
            briviLorPanel.Controls.Add(Rightpanel);
            // The first image's solidColor flag picks the layout. A solid colour stacks the
            // controls from y=10 with 4 px and 20 px gaps. Otherwise they sit at fixed y values
            // below the scheme grid, which ends at y=160.
            if (UploadImages.imageDataList[0].solidColor)
            {
                IntervalTimeLabel.Location = new Point(20, 10);
                maskedTextBox.Location = new Point(20, IntervalTimeLabel.Bottom + 4);
                PrintButton.Location = new Point(20, maskedTextBox.Bottom + 20);
            }
            else
            {
                // These scheme boxes are only added in this branch, so solid-colour images get no
                // scheme choice.
                RightBottomPanel.Controls.Add(BWPictureBox);
                RightBottomPanel.Controls.Add(BWDPictureBox);
                RightBottomPanel.Controls.Add(BWRYPictureBox);
                RightBottomPanel.Controls.Add(BWRYDPictureBox);
                RightBottomPanel.Controls.Add(SchemeLabel);
                
                IntervalTimeLabel.Location = new Point(20, 171);
                maskedTextBox.Location = new Point(20, 191);
                PrintButton.Location = new Point(20, 263);
            }

            // Spaces in the name are shown as underscores. For example, "my photo.bmp" is shown as
            // "my_photo.bmp".
            ImageNameLabel.Text = UploadImages.imageDataList[0].fileName.Replace(" ", "_");
            // For an 800 by 600 source, this shows "Original Size: 800*600".
            OriginalSizeLabel.Text = "Original Size: " + UploadImages.imageDataList[0].originalwidth.ToString() + "*" + UploadImages.imageDataList[0].originalheight.ToString();

            
            RightBottomPanel.Controls.Add(IntervalTimeLabel);
            RightBottomPanel.Controls.Add(maskedTextBox);
            RightBottomPanel.Controls.Add(PrintButton);

            Rightpanel.Controls.Add(ImageNameLabel);
            Rightpanel.Controls.Add(OriginalSizeLabel);
            Rightpanel.Controls.Add(RightBottomPanel);

            briviLorPanel.Controls.Add(PreviewPictureBox);
            briviLorPanel.Controls.Add(BottomPanel);

        }

        #endregion

        #region recursion Add MouseDown Event Handler To Control And Children
        /// <summary>
        /// Walks the whole control tree depth-first. The -= before += keeps one subscription per
        /// control even when a control is visited again on a later call.
        /// </summary>
        private void AddMouseClickHandlerToControlAndChildren(Control control)
        {
            // Remove and re-add the mouse click event handler
            control.MouseClick -= new MouseEventHandler(_mouseDownHandler.MyForm_MouseDown);            
            control.MouseClick += new MouseEventHandler(_mouseDownHandler.MyForm_MouseDown);

            // Recursively process child controls
            foreach (Control childControl in control.Controls)
            {
                AddMouseClickHandlerToControlAndChildren(childControl);
            }
        }

        #endregion
        #endregion

        #region Paint Line
        /// <summary>
        /// Border line for device status panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onPanelPaint(object? sender, PaintEventArgs e)
        {
            // The cast assumes the sender is a Panel. In InitializeComponent this method is only
            // subscribed to DeviceStatusPanel's Paint.
            Panel panel = (Panel)sender;
            using (Pen p = new Pen(Color.FromArgb(214, 214, 214), 1))
            {
                // DrawRectangle covers width+1 pixels, so on the 194x36 panel the border runs from
                // (1,1) to (193,35). That reaches the last column and row but leaves a 1 px gap at
                // the top and left.
                e.Graphics.DrawRectangle(p, new Rectangle(1, 1, panel.Width - 2, panel.Height - 2));
            }
        }
        #endregion

        #region Dispose

        /// <summary>
        /// With disposing true, the designer's component container is released, then the base Form
        /// disposes its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

    }
}
