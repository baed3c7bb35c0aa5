/*
 * Wraps a borderless inner edit control (`box`) in a bordered panel and presents it as one text
 * box. The constructor subscribes to every input, focus and validation event of `box`. Each
 * handler re-raises the event through a `new` event of the same name, with this control as sender,
 * and most of them first re-apply `GetFillColor` and `GetForeColor` to `box`. Text, selection,
 * password and watermark properties store their value and push it straight into `box`.
 * `TextBoxSize` keeps `box` inset inside the border on every resize. The nested `PanelEx` can turn
 * touch pointer messages into left-button messages.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;

namespace DORVANIA.Controls
{
    /// <summary>
    /// 输入框
    /// </summary>
    public class CustomTextBox : CustomControl
    {
        #region MouseDown 事件

        /// <summary>
        /// Hides the inherited event with `new`, so only code holding a `CustomTextBox` reference
        /// sees it; code holding a `Control` reference subscribes to the base event instead. The
        /// other re-declared events below work the same way.
        /// </summary>
        public new event MouseEventHandler MouseDown;

        #endregion

        #region MouseUp 事件

        public new event MouseEventHandler MouseUp;

        #endregion

        #region MouseMove 事件

        public new event MouseEventHandler MouseMove;

        #endregion

        #region MouseLeave 事件

        public new event EventHandler MouseLeave;

        #endregion

        #region MouseEnter 事件

        /// <summary>
        /// Raised from `Box_MouseEnter` under a different name from the inherited `MouseEnter`,
        /// which this class does not hide.
        /// </summary>
        public new event EventHandler MouseEntered;

        #endregion

        #region LostFocus 事件

        public new event EventHandler LostFocus;

        #endregion

        #region GotFocus 事件

        public new event EventHandler GotFocus;

        #endregion

        #region Validating 事件

        public new event CancelEventHandler Validating;

        #endregion

        #region Validated 事件

        public new event EventHandler Validated;

        #endregion

        #region Leave 事件

        public new event EventHandler Leave;

        #endregion

        #region MouseClick 事件

        public new event EventHandler MouseClick;

        #endregion

        #region MouseDoubleClick 事件

        public new event EventHandler MouseDoubleClick;

        #endregion

        #region DoubleClick 事件

        public new event EventHandler DoubleClick;

        #endregion

        #region Click 事件

        public new event EventHandler Click;

        #endregion

        #region TextChanged 事件

        [System.ComponentModel.Browsable(true)]
        public new event EventHandler TextChanged;

        #endregion

        #region KeyDown 事件

        public new event KeyEventHandler KeyDown;

        #endregion

        #region KeyUp 事件

        public new event KeyEventHandler KeyUp;

        #endregion

        #region KeyPress 事件

        public new event KeyPressEventHandler KeyPress;

        #endregion

        #region OnMouseClick 事件

        /// <summary>
        /// Raised from `Box_OnKeyDown` when Enter is pressed in `box`, before the key-down events.
        /// </summary>
        public event EventHandler DoEnter;

        #endregion

        #region OnClick 事件

        /// <summary>
        /// Do not use
        /// </summary>
        public event EventHandler ButtonClick;

        #endregion

        #region 字段

        /// <summary>
        /// The inner edit control that holds the real text; `Text`, `TextContent`, `SelectedText`
        /// and `PasswordEncode` read and write it directly.
        /// </summary>
        private readonly CustomTextBoxControl box = new CustomTextBoxControl();
        /// <summary>
        /// Parented to this control but kept hidden; `TextBoxSize` sets it invisible again on every
        /// resize.
        /// </summary>
        private readonly Button btn = new Button();
        private string waterMarkText = "";
        private Color waterMarkColor;
        private Font waterMarkFont;
        /// <summary>
        /// Only disposed when non-null; `InitializeComponent` here never assigns it.
        /// </summary>
        private IContainer components = null;

        #endregion

        #region Btn 事件

        /// <summary>
        /// Re-raises the inner button's click as `ButtonClick`, with this control as sender.
        /// </summary>
        private void Btn_Click(object sender, EventArgs e)
        {
            ButtonClick?.Invoke(this, e);
        }

        #endregion

        #region 构造方法

        /// <summary>
        /// 文本编辑框
        /// </summary>
        public CustomTextBox()
        {
            // `InitializeComponent` runs after this line and sets `Cursor` to IBeam and `Size` to
            // 250×29. The `Width` and `Height` assignments below then override that size to
            // 150×29.
            ShowBorder = true;
            InitializeComponent();
            SetStyleFlags(true, true, true);
            ShowText = false;
            MinimumSize = new Size(1, 16);
            Width = 150;
            Height = 29;
            box.AutoSize = false;
            // This vertical centring is provisional; `TextBoxSize` at the end of the constructor
            // moves `box` to Top 3, Left 2.
            box.Top = (Height - box.Height) / 2;
            box.Left = 4;
            box.ForeColor = GetForeColor();
            box.BackColor = GetFillColor();
            box.TextChanged += Box_TextChanged;
            box.KeyDown += Box_OnKeyDown;
            box.KeyUp += Box_OnKeyUp;
            box.KeyPress += Box_OnKeyPress;
            box.MouseEnter += Box_MouseEnter;
            box.Click += Box_Click;
            box.DoubleClick += Box_DoubleClick;
            box.Leave += Box_Leave;
            box.Validated += Box_Validated;
            box.Validating += Box_Validating;
            box.GotFocus += Box_GotFocus;
            box.LostFocus += Box_LostFocus;
            box.MouseLeave += Box_MouseLeave;
            box.MouseDown += Box_MouseDown;
            box.MouseUp += Box_MouseUp;
            box.MouseMove += Box_MouseMove;
            box.MouseClick += Box_MouseClick;
            box.MouseDoubleClick += Box_MouseDoubleClick;
            // Copies the cached field into `box`. The field is still 0 at this point.
            box.SelectionStart = selectionStart;
            box.Text = string.Empty;
            box.BorderStyle = BorderStyle.None;
            btn.Parent = this;
            btn.Visible = false;
            btn.Text = "";
            btn.Top = 1;
            btn.BackColor = Color.Transparent;
            btn.Click += Btn_Click;
            box.Invalidate();
            Controls.Add(box);
            // Saves the IBeam cursor set by `InitializeComponent`, so `Box_MouseEnter` can restore
            // it later.
            editCursor = Cursor;
            TextBoxSize();
        }
        #endregion

        #region OnEnabledChanged 事件

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // The fill colour is recomputed because `GetFillColor` may depend on the enabled
            // state. The new state is also mirrored to `box`, so it stops taking input.
            box.BackColor = GetFillColor();
            box.Enabled = Enabled;
        }

        #endregion

        #region OnCursorChanged 事件

        protected override void OnCursorChanged(EventArgs e)
        {
            base.OnCursorChanged(e);
            // Keeps the cursor over `box` in step with the cursor over the surrounding panel.
            box.Cursor = Cursor;
        }

        #endregion

        #region OnMouseDown 事件

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A press on the padding or border around `box` moves focus into `box`. The override
            // does not call the base handler.
            ActiveControl = box;
        }

        private void Box_MouseDown(object sender, MouseEventArgs e)
        {
            box.BackColor = GetFillColor();
            box.ForeColor = GetForeColor();
            MouseDown?.Invoke(this, e);
        }

        #endregion

        #region MouseUp 事件

        private void Box_MouseUp(object sender, MouseEventArgs e)
        {
            box.BackColor = GetFillColor();
            box.ForeColor = GetForeColor();
            MouseUp?.Invoke(this, e);
        }

        #endregion

        #region MouseMove 事件

        private void Box_MouseMove(object sender, MouseEventArgs e)
        {
            MouseMove?.Invoke(this, e);
        }

        #endregion

        #region MouseLeave 事件

        private void Box_MouseLeave(object sender, EventArgs e)
        {
            // Runs this control's own leave handling before raising the hidden `MouseLeave` event.
            OnMouseLeave(e);
            MouseLeave?.Invoke(this, e);
        }

        #endregion

        #region LostFocus 事件

        private void Box_LostFocus(object sender, EventArgs e)
        {
            // Calls this control's `OnLostFocus` before the colours are refreshed and the hidden
            // event is raised.
            OnLostFocus(e);
            box.BackColor = GetFillColor();
            box.ForeColor = GetForeColor();
            LostFocus?.Invoke(this, e);
        }

        #endregion

        #region GotFocus 事件

        private void Box_GotFocus(object sender, EventArgs e)
        {
            // Lets the base class react to focus arriving in `box` before the colours are
            // refreshed.
            NotifyFocus();
            box.BackColor = GetFillColor();
            box.ForeColor = GetForeColor();
            GotFocus?.Invoke(this, e);
        }

        #endregion

        #region Validating 事件

        private void Box_Validating(object sender, CancelEventArgs e)
        {
            // Passes the same `CancelEventArgs` on, so a subscriber that sets `Cancel` cancels the
            // validation of `box` itself.
            Validating?.Invoke(this, e);
        }

        #endregion

        #region Validated 事件

        private void Box_Validated(object sender, EventArgs e)
        {
            Validated?.Invoke(this, e);
        }

        #endregion

        #region Leave 事件

        private void Box_Leave(object sender, EventArgs e)
        {
            Leave?.Invoke(this, e);
        }

        #endregion

        #region MouseClick 事件

        private void Box_MouseClick(object sender, MouseEventArgs e)
        {
            MouseClick?.Invoke(this, e);
        }

        #endregion

        #region MouseDoubleClick 事件

        private void Box_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            MouseDoubleClick?.Invoke(this, e);
        }

        #endregion

        #region DoubleClick 事件

        private void Box_DoubleClick(object sender, EventArgs e)
        {
            DoubleClick?.Invoke(this, e);
        }

        #endregion

        #region Click 事件

        private void Box_Click(object sender, EventArgs e)
        {
            Click?.Invoke(this, e);
            // Focus is moved after subscribers run, so a handler cannot leave focus elsewhere
            // after a click.
            var c = (Control)sender;
            c.Focus();
        }

        #endregion

        #region TextChanged 事件

        private void Box_TextChanged(object sender, EventArgs e)
        {
            TextChanged?.Invoke(this, e);
        }

        #endregion

        #region KeyDown 事件

        private void Box_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Enter raises `DoEnter` first. `base.OnKeyDown` then raises the inherited `KeyDown`
            // event for `Control`-typed subscribers, and the hidden `KeyDown` event fires last,
            // all with the same `KeyEventArgs`.
            if (e.KeyCode == Keys.Enter) DoEnter?.Invoke(this, e);
            base.OnKeyDown(e);
            KeyDown?.Invoke(this, e);
        }

        #endregion

        #region KeyPress 事件

        private void Box_OnKeyPress(object sender, KeyPressEventArgs e)
        {
            KeyPress?.Invoke(this, e);
        }

        #endregion

        #region KeyUp 事件

        private void Box_OnKeyUp(object sender, KeyEventArgs e)
        {
            // The order is reversed from key-down: the hidden event fires before `OnKeyUp` raises
            // the inherited one.
            KeyUp?.Invoke(this, e);
            OnKeyUp(e);
        }

        #endregion

        #region MouseEnter 事件

        private void Box_MouseEnter(object sender, EventArgs e)
        {
            // Hovering over `box` restores the saved edit cursor and takes focus, so focus follows
            // the mouse without a click.
            Cursor = editCursor;
            box.Focus();
            OnMouseEnter(e);
            box.BackColor = GetFillColor();
            box.ForeColor = GetForeColor();
            MouseEntered?.Invoke(this, e);
        }

        #endregion

        #region SelectionStart 属性

        /// <summary>
        /// Cached value. The getter returns the last value assigned through the property, not the
        /// caret position `box` holds after typing.
        /// </summary>
        private int selectionStart;

        public int SelectionStart
        {
            get { return selectionStart; }
            set
            {
                selectionStart = value;
                box.SelectionStart = value;
                Invalidate();
            }
        }

        #endregion

        #region WaterMarkText 属性

        /// <summary>
        /// The field starts as an empty string. `box` only receives a watermark once this property
        /// is set.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        /// <summary>
        /// 水印文本
        /// </summary>
        public string WaterMarkText
        {
            get => waterMarkText; set
            {
                waterMarkText = value;
                // `box` draws its own watermark from this value. `OnPaintWaterMark` reads the
                // field for the overlay panel.
                box.WaterMarkText = value;
                Invalidate();
            }
        }

        #endregion

        #region WaterMarkColor 属性

        /// <summary>
        /// 水印文本的颜色
        /// </summary>
        public Color WaterMarkColor
        {
            get => waterMarkColor; set
            {
                waterMarkColor = value;
                box.WaterMarkColor = value;
                Invalidate();
            }
        }

        #endregion

        #region WaterMarkFont 属性

        /// <summary>
        /// 水印文本的字体
        /// </summary>
        public Font WaterMarkFont
        {
            get => waterMarkFont; set
            {
                waterMarkFont = value;
                box.WaterMarkFont = value;
                Invalidate();
            }
        }

        #endregion

        #region PasswordEncode 属性

        /// <summary>
        /// Forwards to `box.PasswordChar`; `'\0'` shows the text as typed.
        /// </summary>
        [System.ComponentModel.DefaultValue('\0')]
        /// <summary>
        /// 密码加密的字符
        /// </summary>
        public char PasswordEncode { get => box.PasswordChar; set => box.PasswordChar = value; }

        #endregion

        #region Text 属性

        /// <summary>
        /// Reads and writes the text of `box`, so the text the base control holds is not used here.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue("")]
        public override string Text { get => box.Text; set => box.Text = value; }

        #endregion

        #region FillColor 属性

        /// <summary>
        /// 背景颜色
        /// </summary>
        public new Color FillColor
        {
            // `ct` and `cs` are base-class fields. The setter stores the value, then
            // `AfterSetFillColor` pushes the resolved colour into `box`.
            get { return ct; }
            set
            {
                ct = value;
                AfterSetFillColor(value);
                Invalidate();
            }
        }

        #endregion

        #region ForeColor 属性

        public new Color ForeColor
        {
            get { return cs; }
            set
            {
                cs = value;
                AfterSetForeColor(value);
                Invalidate();
            }
        }

        #endregion

        #region 绘制泪光

        PanelEx waterMarkContainer;
        /// <summary>
        /// 绘制水印
        /// </summary>
        private void DrawWaterMark()
        {
            // Builds the overlay panel lazily, only while no text is present. Once created, later
            // calls do nothing, even after the text is cleared again.
            if (waterMarkContainer == null && Text.Length <= 0)
            {
                waterMarkContainer = new PanelEx();
                waterMarkContainer.Paint += new PaintEventHandler(OnPaintWaterMark);
                waterMarkContainer.Invalidate();
                waterMarkContainer.Click += new EventHandler(ClickWaterMark);
                waterMarkContainer.DoubleClick += new EventHandler(DoubleClickWaterMark);
                Controls.Add(waterMarkContainer);
            }
        }

        private void DoubleClickWaterMark(Object sender, EventArgs e)
        {
            // A click on the overlay would otherwise stop at the panel. Focus and the click are
            // forwarded to this control instead.
            Focus();
            OnDoubleClick(EventArgs.Empty);
        }

        private void ClickWaterMark(Object sender, EventArgs e)
        {
            Focus();
            OnClick(EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// Renders the watermark and WindowPos.
        /// </summary> 
        protected void OnPaintWaterMark(Object sender, PaintEventArgs e)
        {
            // Each paint resizes the overlay to the full height, inset 4 pixels from the left. It
            // is hidden whenever `WaterMarkText` is null or empty.
            waterMarkContainer.Visible = !string.IsNullOrEmpty(WaterMarkText);
            waterMarkContainer.Location = new Point(4, 0);
            waterMarkContainer.Height = Height;
            waterMarkContainer.Width = Width - 4;
            waterMarkContainer.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            if (!string.IsNullOrEmpty(waterMarkText))
            {
                // An unset colour (`Color.Empty`) falls back to gray. The text is drawn in this
                // control's `Font`, not in `WaterMarkFont`.
                Color color = waterMarkColor == Color.Empty ? Color.Gray : waterMarkColor;
                TextRenderer.DrawText(e.Graphics, waterMarkText, Font, new Point(4, 0), color);
            }
        }

        #region OnPaint 事件

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        #endregion

        #region OnSizeChanged 事件

        /// <summary>
        /// Makes sure that the TextBox is resized properly
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            // The base resize runs first so `Width` and `Height` are final before `box` is laid
            // out.
            base.OnSizeChanged(e);
            TextBoxSize();
        }

        #endregion

        #region AfterSetForeColor 事件

        protected override void AfterSetForeColor(Color color)
        {
            // `box` gets the resolved colour from `GetForeColor`, not the raw argument.
            box.ForeColor = GetForeColor();
        }

        #endregion

        #region AfterSetFillColor 事件

        protected override void AfterSetFillColor(Color color)
        {
            box.BackColor = GetFillColor();
        }

        #endregion

        #region 设置输入框大小

        /// <summary>
        /// Make sure the Textbox is drawn within the 3d-box   
        /// </summary>  
        public void TextBoxSize()
        {
            // Insets `box` by 2 pixels left and right and 3 pixels top and bottom. For example,
            // 150×29 gives a box at (2,3) sized 146×23. The clamps keep a size of 0 when the
            // control is smaller than the insets; `MinimumSize` height 16 leaves 10 for `box`.
            btn.Visible = false;
            box.Top = 3;
            box.Height = Height - 6;
            box.Left = 2;
            box.Width = Math.Max(0, Width - box.Left * 2);
            box.Height = Math.Max(0, Height - box.Top * 2);
        }

        #endregion

        #region TextContent 属性

        public String TextContent
        {
            get { return box.Text; }
            set { box.Text = value; }
        }

        #endregion

        #region SelectedText 属性

        public new string SelectedText
        {
            get { return box.SelectedText; }
            set { box.SelectedText = value; }
        }

        #endregion

        #region 字段
        /// <summary>
        /// `editCursor` holds the cursor captured at construction and is reapplied on mouse enter.
        /// </summary>
        private TextBox innerTextBox;
        private Cursor editCursor;
        #endregion

        #region 重载dispose

        protected override void Dispose(bool disposing)
        {
            // Only the container is released here; `box` and `btn` are child controls and go
            // through base disposal.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region 组件初始化
        private void InitializeComponent()
        {
            SuspendLayout();
            // CustomTextBox
            AutoScaleMode = AutoScaleMode.None;
            Cursor = Cursors.IBeam;
            DoubleBuffered = true;
            Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point);
            Margin = new Padding(4, 5, 4, 5);
            Name = "CustomTextBox";
            Padding = new Padding(5);
            Size = new Size(250, 29);
            ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// 水印容器面板
        /// </summary>
        internal class PanelEx : Panel
        {
            #region Win32 API
            /// <summary>
            /// Queues a message to the window without waiting for it to be handled.
            /// </summary>
            [DllImport("user32.dll", EntryPoint = "PostMessage")]
            public static extern int PostMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);

            /// <summary>
            /// These are the Windows pointer-down/up and left-button-down/up message ids, plus the
            /// wParam flag for a held left button.
            /// </summary>
            private const int WM_POINTERDOWN = 0x0246;

            private const int WM_POINTERUP = 0x0247;

            private const int WM_LBUTTONDOWN = 513;

            private const int WM_LBUTTONUP = 514;

            private const int MK_LBUTTON = 1;
            #endregion

            /// <summary>
            /// 是否触摸点击
            /// </summary>
            [DefaultValue(false)]
            public bool TouchPressClick { get; set; } = false;

            /// <summary>
            /// With TouchPressClick set, only pointer down and pointer up are intercepted: each is
            /// swallowed and reposted as a left-button message at the same point, in client
            /// coordinates. Every other message still reaches base.WndProc. PostMessage queues the
            /// new message, so the click is handled after this call returns, not inside it.
            /// </summary>
            protected override void WndProc(ref Message m)
            {
                if (TouchPressClick)
                {
                    switch (m.Msg)
                    {
                        // Only pointer down and up fall through to be translated; every other
                        // message goes to `base.WndProc` and returns. The pointer message is not
                        // passed on.
                        case WM_POINTERDOWN: break;
                        case WM_POINTERUP: break;
                        default: base.WndProc(ref m); return;
                    }
                    // Pointer messages carry screen coordinates and pointer flags, the button
                    // messages take client coordinates and key flags.
                    Point point = PointToClient(new Point((short)(long)m.LParam, (short)((long)m.LParam >> 16)));
                    // Packs client coordinates as `y` in the high word and `x` in the low word.
                    // For example, (10, 20) becomes 0x0014000A; the mask stops a negative `x` from
                    // overwriting the high word.
                    int lParam = (point.Y << 16) | (point.X & 0xFFFF);
                    switch (m.Msg)
                    {
                        case WM_POINTERDOWN: PostMessage(m.HWnd, WM_LBUTTONDOWN, MK_LBUTTON, lParam); break;
                        // The button-up message carries wParam 0 because no button is held once it
                        // is released.
                        case WM_POINTERUP: PostMessage(m.HWnd, WM_LBUTTONUP, 0, lParam); break;
                    }
                }
                else
                {
                    base.WndProc(ref m);
                }
            }
        }
    }
}
