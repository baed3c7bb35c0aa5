/*
 * The connect screen. It builds its controls in code, fills the COM port list, and lays the
 * controls out in one of two layouts chosen by LoadCondition. The Index layout shows only the
 * heading, port box and refresh button; the General layout adds product labels, a divider, the
 * password box and the Connect button. The constructor must run InitializeComponent,
 * InitializeForm and InitializeHandler in that order, because the handlers need the controls and
 * Form1_Load subscribes the handlers' methods.
 */
using DORVANIA.EventHandlers;
using DORVANIA.FormControls;
using DORVANIA.Helpers;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DORVANIA;

public partial class MainForm : Form
{
    #region Main_Form_Event

    /// <summary>
    /// Pairs a COM port with a product id. ComboBoxList is static, so one list is shared by every
    /// MainForm.
    /// </summary>
    internal class ComboBoxData
    {
        internal string? comPort { get; set; }
        internal string? productId { get; set; }
    }
    #endregion
    internal static List<ComboBoxData> ComboBoxList = new();

    /// <summary>
    /// Worker Thread
    /// </summary>
    internal Thread? workerThread;
    internal bool isWorkerThreadRunning;

    /// <summary>
    /// Selects the layout CustmerLoad builds; refreshCOMButton_Click sets it back to Index.
    /// </summary>
    public Enum.FormLoadConditionEnum LoadCondition = Enum.FormLoadConditionEnum.Index;
    /// <summary>
    /// The index of the port CustmerLoad writes into the combo box text. An out-of-range value
    /// gives empty text.
    /// </summary>
    public int ComboBoxItem = 0;

    public briviLorForm? briviLorForm { get; set; }
    /// <summary>
    /// 立即窗体显示颜色，默认为白色
    /// </summary>
    private Color rectangleColor = Color.White;
    /// <summary>
    /// Set by the combo-box handler to the selected device's id, or to "9" when the port has no
    /// listed product.
    /// </summary>
    public string? ProductId { get; set; }

    #region Event
    public MainForm()
    {
        InitializeComponent();
        InitializeForm();
        DoubleBuffered = true;
        // The title comes from the "ditherPrintApp" value in EPDProductInfo; for example, a value
        // of "X" gives "ditherPrint(X)".
        GlobalSettings.appName = "ditherPrint(" + (string)JObject.Parse(EPDProductInfo)["ditherPrintApp"]! + ")";
        // Handlers are created last, because they hold this form and use controls that
        // InitializeForm has just built.
        InitializeHandler();
    }
    private void Form1_Load(object sender, EventArgs e)
    {
        USBHubHelper USBHubHelper = new();
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Icon = GlobalSettings.formIcon;
        Text = GlobalSettings.appName;
        // The port list is filled before CustmerLoad, because CustmerLoad checks the item count to
        // decide whether to show "No device found".
        USBHubHelper.GetUSBComName(this);
        CustmerLoad();
        // Events are wired here, not in the constructor. The ! operators rely on InitializeHandler
        // having already set the handler fields.
        this.ConnectButton.Click += new System.EventHandler(_buttonClickHandler!.ConnectButton_Click);
        this.refreshCOMButton.Click += new System.EventHandler(_buttonClickHandler.refreshCOMButton_Click);
        this.PasswordButton.Click += new System.EventHandler(_buttonClickHandler.ShowPassword_Click);
        this.deviceComboBox.SelectedIndexChanged += new System.EventHandler(_selectedIndexChangedHandlers!.ComboBox_SelectedIndexChanged);
        this.PasswordTextBox.TextChanged += new System.EventHandler(_textChangedHandlers!.PasswordTextBox_TextChanged);
        this.PasswordTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(_keyPressHandler!.PasswordTextBox_KeyPress);
    }
    #endregion

    #region Inital Components

    /// <summary>
    /// Field initializer: the file is read from the working directory when MainForm is constructed,
    /// before the constructor body runs, so a missing file throws during construction.
    /// </summary>
    internal string EPDProductInfo = System.IO.File.ReadAllText("EPDProductInfo.json");
    /// <summary>
    /// Creates the connect-screen controls that InitializeComponent does not. Their positions and
    /// parent panel are set later by CustmerLoad, which needs these instances to exist.
    /// </summary>
    internal void InitializeForm()
    {
        connectDeviceLabel = new System.Windows.Forms.Label();
        comPortLabel = new System.Windows.Forms.Label();
        deviceComboBox = new FormControls.FormComboBox();
        refreshCOMButton = new Controls.CustomImageButton();
        ConnectButton = new FormControls.FillButton();
        Line = new System.Windows.Forms.Panel();
        productIdLabel = new System.Windows.Forms.Label();
        displayLabel = new System.Windows.Forms.Label();
        colorLabel = new System.Windows.Forms.Label();
        PasswordLabel = new System.Windows.Forms.Label();
        PasswordTextBox = new FormTextBox();
        PasswordButton = new System.Windows.Forms.PictureBox();
        errorMessageLabel = new System.Windows.Forms.Label();
        connectDeviceLabel.Text = "Connect Device";
        connectDeviceLabel.AutoSize = true;
        connectDeviceLabel.Font = new System.Drawing.Font("Microsoft JhengHei UI", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
        connectDeviceLabel.ForeColor = System.Drawing.SystemColors.ControlText;
        connectDeviceLabel.Name = "connectDeviceLabel";
        connectDeviceLabel.Size = new System.Drawing.Size(340, 28);
        comPortLabel.Text = "COM Port";
        comPortLabel.AutoSize = true;
        comPortLabel.Font = new System.Drawing.Font("Microsoft JhengHei UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
        comPortLabel.ForeColor = System.Drawing.Color.FromArgb(133, 133, 133);
        comPortLabel.Name = "comPortLabel";
        comPortLabel.Size = new System.Drawing.Size(340, 18);
        deviceComboBox.Font = new System.Drawing.Font("Microsoft JhengHei UI Light", 12F);
        deviceComboBox.Name = "colorComboBox";
        // -1 starts with no item selected, before any port has been loaded.
        deviceComboBox.SelectedIndex = -1;
        deviceComboBox.Size = new System.Drawing.Size(284, 36);
        deviceComboBox.Refresh();
        // Images are loaded from ./images relative to the working directory; a missing file throws
        // here.
        refreshCOMButton.Image = System.Drawing.Image.FromFile("./images/refresh.png");
        refreshCOMButton.BaseImage = System.Drawing.Image.FromFile("./images/refresh.png");
        refreshCOMButton.DisableImage = System.Drawing.Image.FromFile("./images/refresh_disable.png");
        refreshCOMButton.HoverImage = System.Drawing.Image.FromFile("./images/refresh_hover.png");
        refreshCOMButton.Name = "button1";
        refreshCOMButton.Size = new System.Drawing.Size(42, 42);
        refreshCOMButton.TabIndex = 0;
        refreshCOMButton.TabStop = false;
        refreshCOMButton.Text = null;
        ConnectButton.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        ConnectButton.Name = "ConnectBottom";
        ConnectButton.Size = new System.Drawing.Size(113, 40);
        ConnectButton.TabIndex = 0;
        ConnectButton.Text = "Connect";
        // Connect starts disabled, and the password handlers enable it at four characters.
        ConnectButton.Enabled = false;
        Line.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        Line.Size = new System.Drawing.Size(340, 1);
        Line.BackColor = System.Drawing.Color.Gray;
        productIdLabel.AutoSize = true;
        productIdLabel.Font = new System.Drawing.Font("Microsoft JhengHei UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
        productIdLabel.ForeColor = System.Drawing.Color.FromArgb(133, 133, 133);
        productIdLabel.Name = "productIdLabel";
        productIdLabel.Size = new System.Drawing.Size(340, 18);
        displayLabel.AutoSize = true;
        displayLabel.Font = new System.Drawing.Font("Microsoft JhengHei UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
        displayLabel.ForeColor = System.Drawing.Color.FromArgb(133, 133, 133);
        displayLabel.Name = "displayLabel";
        displayLabel.Size = new System.Drawing.Size(340, 18);
        colorLabel.AutoSize = true;
        colorLabel.Font = new System.Drawing.Font("Microsoft JhengHei UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
        colorLabel.ForeColor = System.Drawing.Color.FromArgb(133, 133, 133);
        colorLabel.Name = "colorLabel";
        colorLabel.Size = new System.Drawing.Size(340, 18);
        PasswordLabel.Text = "Password";
        PasswordLabel.AutoSize = true;
        PasswordLabel.Font = new System.Drawing.Font("Microsoft JhengHei UI", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
        PasswordLabel.ForeColor = System.Drawing.SystemColors.ControlDark;
        PasswordLabel.Name = "defaultPasswordLabel";
        PasswordLabel.Size = new System.Drawing.Size(132, 18);
        PasswordTextBox.Name = "PasswordTextBox";
        PasswordTextBox.Size = new System.Drawing.Size(340, 36);
        PasswordTextBox.ForeColor = System.Drawing.Color.Black;
        PasswordTextBox.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
        PasswordTextBox.WaterMarkText = "password";
        // '*' masks input at start; ShowPassword_Click switches between '*' and '\0'.
        PasswordTextBox.PasswordEncode = '*';
        PasswordButton.BackColor = System.Drawing.Color.Transparent;
        PasswordButton.Image = global::DORVANIA.Properties.Resources.eye_slash;
        PasswordButton.Name = "NewPasswordPictureButton";
        PasswordButton.Size = new System.Drawing.Size(17, 17);
        PasswordButton.TabIndex = 12;
        PasswordButton.TabStop = false;
        errorMessageLabel.ForeColor = System.Drawing.Color.Red;
        errorMessageLabel.Text = "";
        errorMessageLabel.Size = new System.Drawing.Size(400, 16);
        errorMessageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        errorMessageLabel.Font = new System.Drawing.Font("微软雅黑", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
    }
    #endregion

    /// <summary>
    /// Handlers Instance
    /// </summary>
    private ButtonClickHandlers? _buttonClickHandler;
    private SelectedIndexChangedHandlers? _selectedIndexChangedHandlers;
    private TextChangedHandlers? _textChangedHandlers;
    private KeyPressHandlers? _keyPressHandler;

    internal void InitializeHandler()
    {
        // Each handler object is built from this form. KeyPressHandlers therefore has only the
        // MainForm set, which is what its password method needs.
        _buttonClickHandler = new ButtonClickHandlers(this);
        _selectedIndexChangedHandlers = new SelectedIndexChangedHandlers(this);
        _textChangedHandlers = new TextChangedHandlers(this);
        _keyPressHandler = new KeyPressHandlers(this);
    }
    #region Index Form

    internal void CustmerLoad()
    {
        // The "No device found" label is built anew on each call, so the old one is released.
        briviLorIndexPanel.Controls["noDevice"]?.Dispose();
        // Clearing detaches every control. The controls kept as fields are added back below for
        // the current layout, so any control a layout leaves out is not shown.
        briviLorIndexPanel.Controls.Clear();
        ComponentResourceManager resources = new(typeof(MainForm));
        if (LoadCondition == Enum.FormLoadConditionEnum.Index)
        {
            if (deviceComboBox.Items.Count == 0)
            {
                Label noDevice = new();
                noDevice.Name = "noDevice";
                noDevice.Text = "No device found";
                noDevice.Font = new Font("Microsoft JhengHei UI", 8F, FontStyle.Bold, GraphicsUnit.Point);
                noDevice.ForeColor = System.Drawing.Color.Red;
                noDevice.Size = new Size(109, 17);
                noDevice.Location = new Point(265, 306);
                briviLorIndexPanel.Controls.Add(noDevice);
            }
            // For example, ComboBoxItem 0 with two ports shows the first port's text; with no
            // ports the text is empty.
            var selectedItem = ComboBoxItem >= 0 && ComboBoxItem < deviceComboBox.Items.Count
                ? deviceComboBox.Items[ComboBoxItem]?.ToString() ?? ""
                : "";
            this.deviceComboBox.Text = selectedItem;
            this.connectDeviceLabel.Location = new System.Drawing.Point(40, 178);
            this.comPortLabel.Location = new System.Drawing.Point(40, 226);
            this.deviceComboBox.Location = new System.Drawing.Point(40, 246);
            this.refreshCOMButton.Location = new System.Drawing.Point(336, 246);
            briviLorIndexPanel.Controls.Add(this.connectDeviceLabel);
            briviLorIndexPanel.Controls.Add(this.comPortLabel);
            briviLorIndexPanel.Controls.Add(this.deviceComboBox);
            briviLorIndexPanel.Controls.Add(this.refreshCOMButton);
        }
        // The two layouts are checked separately, so a LoadCondition other than Index or General
        // leaves the panel empty.
        if (LoadCondition == Enum.FormLoadConditionEnum.General)
        {
            this.PasswordLabel.Location = new System.Drawing.Point(40, 299);
            this.PasswordTextBox.Location = new System.Drawing.Point(40, 319);
            this.PasswordButton.Location = new System.Drawing.Point(390, 329);
            this.connectDeviceLabel.Location = new System.Drawing.Point(40, 87);
            this.comPortLabel.Location = new System.Drawing.Point(40, 135);
            this.deviceComboBox.Location = new System.Drawing.Point(40, 155);
            this.refreshCOMButton.Location = new System.Drawing.Point(336, 155);
            this.productIdLabel.Location = new System.Drawing.Point(56, 203);
            this.displayLabel.Location = new System.Drawing.Point(56, 217);
            this.colorLabel.Location = new System.Drawing.Point(56, 231);
            this.Line.Location = new System.Drawing.Point(40, 275);
            this.ConnectButton.Location = new System.Drawing.Point(267, 374);
            briviLorIndexPanel.Controls.Add(this.connectDeviceLabel);
            briviLorIndexPanel.Controls.Add(this.comPortLabel);
            briviLorIndexPanel.Controls.Add(this.deviceComboBox);
            briviLorIndexPanel.Controls.Add(this.refreshCOMButton);
            briviLorIndexPanel.Controls.Add(this.productIdLabel);
            briviLorIndexPanel.Controls.Add(this.displayLabel);
            briviLorIndexPanel.Controls.Add(this.colorLabel);
            briviLorIndexPanel.Controls.Add(this.Line);
            briviLorIndexPanel.Controls.Add(this.PasswordLabel);
            briviLorIndexPanel.Controls.Add(this.PasswordTextBox);
            briviLorIndexPanel.Controls.Add(this.PasswordButton);
            briviLorIndexPanel.Controls.Add(this.ConnectButton);
            // Rebuilding the layout does not run the password handlers, so the four-character rule
            // is applied again here; a short password keeps Connect disabled.
            if (this.PasswordTextBox.Text.Length < 4)
            {
                this.ConnectButton.Enabled = false;
            }
        }
    }
    #endregion

    #region WinForm

    [DllImport("user32", EntryPoint = "GetWindowDC")]
    private static extern nint GetWindowDC(nint hwnd);
    #endregion
}
