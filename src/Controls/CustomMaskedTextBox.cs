/*
 * Builds a composite masked input field: an outer CustomControl hosts a borderless
 * CustomMaskedTextBoxControl (a MaskedTextBox preset to the digit mask "00:00:00") and a hidden
 * button. The outer control re-raises the inner box's input, focus and validation events with
 * itself as sender. Its colour, text, mask, password and watermark properties forward to the inner
 * box, and each size change reruns TextBoxSize to keep the box inset inside the border. The inner
 * box shows its placeholder on a child PanelEx, which it creates while no edit position is filled
 * and removes once the user types. Its Enter, Leave and TextChanged handlers keep that panel in
 * step. Both classes nest a PanelEx that can turn touch pointer messages into left-button
 * messages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DORVANIA.Controls
{
    /// <summary>
    /// The inner box covers nearly the whole control, so most interaction reaches it through the
    /// box handlers below and is re-raised from here.
    /// </summary>
    public class CustomMaskedTextBox : CustomControl
    {
        #region 选中颜色相关属性

        /// <summary>
        /// Holds the cursor read at the end of the constructor, which is the IBeam that
        /// InitializeComponent set; Box_MouseEnter restores it on each hover.
        /// </summary>
        private Cursor editCursor;

        /// <summary>
        /// Outer copies of the watermark settings; each setter also pushes its value to the box,
        /// which does the drawing itself.
        /// </summary>
        private Color waterMarkColor;
        private Font waterMarkFont;
        /// <summary>
        /// Stays null until this class's DrawWaterMark creates the panel.
        /// </summary>
        private PanelEx waterMarkContainer;

        /// <summary>
        /// The order matters: designer defaults first, then size overrides, then box setup and
        /// handler wiring, and TextBoxSize last so the final layout uses the final Width and
        /// Height.
        /// </summary>
        public CustomMaskedTextBox()
        {
            ShowBorder = true;
            InitializeComponent();
            SetStyleFlags(true, true, true);

            ShowText = false;
            MinimumSize = new Size(1, 16);
            // Overrides the 250-pixel width that InitializeComponent set. With the height of 29,
            // TextBoxSize at the end produces a 146x23 box.
            Width = 150;
            Height = 29;

            box.AutoSize = false;
            // Provisional centring only; TextBoxSize at the end of the constructor replaces Top,
            // Left, Width and Height.
            box.Top = (Height - box.Height) / 2;
            box.Left = 4;

            

            // In a MaskedTextBox each 0 is a required digit and the colons are literals, so all
            // six digits must be typed before MaskCompleted turns true.
            box.Mask = "00:00:00";
            // Colours come from GetForeColor and GetFillColor so the box matches the painted
            // background; the mouse and focus handlers below reapply them.
            box.ForeColor = GetForeColor();
            box.BackColor = GetFillColor();
            box.Text = string.Empty;
            box.BorderStyle = BorderStyle.None;
            // Each box event is routed to a handler that raises the matching event on this
            // control, with this control as sender.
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


            // The button is parented but stays hidden, and TextBoxSize hides it again on every
            // resize, so ButtonClick fires only if something else makes it visible.
            btn.Parent = this;
            btn.Visible = false;
            btn.Text = "";
            
            btn.Top = 1;
            btn.BackColor = Color.Transparent;
            
            btn.Click += Btn_Click;


            box.Invalidate();
            Controls.Add(box);

            editCursor = Cursor;

            // Lays the box out against the 150x29 size set above.
            TextBoxSize();
        }

        /// <summary>
        /// True only when every required mask position is filled; with "00:00:00", the input
        /// "12:34:5" still gives false.
        /// </summary>
        public bool MaskCompleted { get { return box.MaskCompleted; } }
        /// <summary>
        /// Changing the mask changes which characters the box accepts and what counts as complete.
        /// </summary>
        public string Mask { get { return box.Mask; } set { box.Mask = value; } }






        #endregion

        #region 封装触发事件

        /// <summary>
        ///     鼠标按下
        /// </summary>
        public new event MouseEventHandler MouseDown;

        /// <summary>
        ///     鼠标弹起
        /// </summary>
        public new event MouseEventHandler MouseUp;

        /// <summary>
        ///     鼠标移动
        /// </summary>
        public new event MouseEventHandler MouseMove;

        /// <summary>
        ///     鼠标移开
        /// </summary>
        public new event EventHandler MouseLeave;

        /// <summary>
        ///     鼠标进入
        /// </summary>
        public event EventHandler MouseEntered;

        /// <summary>
        ///     失去焦点
        /// </summary>
        public new event EventHandler LostFocus;

        /// <summary>
        ///     获得焦点
        /// </summary>
        public new event EventHandler GotFocus;

        /// <summary>
        ///     验证中
        /// </summary>
        public new event CancelEventHandler Validating;

        /// <summary>
        ///     验证完成
        /// </summary>
        public new event EventHandler Validated;

        /// <summary>
        ///     离开控件
        /// </summary>
        public new event EventHandler Leave;


        /// <summary>
        ///     鼠标点击
        /// </summary>
        public new event EventHandler MouseClick;

        /// <summary>
        ///     鼠标双击
        /// </summary>
        public new event EventHandler MouseDoubleClick;

        /// <summary>
        ///     鼠标双击
        /// </summary>
        public new event EventHandler DoubleClick;

        /// <summary>
        ///     鼠标点击
        /// </summary>
        public new event EventHandler Click;

        /// <summary>
        ///     文本变化
        /// </summary>
        [Browsable(true)]
        public new event EventHandler TextChanged;

        /// <summary>
        ///     按钮按下
        /// </summary>
        public new event KeyEventHandler KeyDown;
        /// <summary>
        ///     按钮弹起
        /// </summary>
        public new event KeyEventHandler KeyUp;
        /// <summary>
        ///     按钮输入
        /// </summary>
        public new event KeyPressEventHandler KeyPress;
        /// <summary>
        ///     回车键
        /// </summary>
        public event EventHandler DoEnter;
        /// <summary>
        ///     按钮按下
        /// </summary>
        public event EventHandler ButtonClick;

        
        /// <summary>
        /// Passes the button's click on as ButtonClick, with this control as sender.
        /// </summary>
        private void Btn_Click(object sender, EventArgs e)
        {
            ButtonClick?.Invoke(this, e);
        }
        


        /// <summary>
        /// After the base handles the change, the box background is refreshed from GetFillColor and
        /// Enabled is mirrored onto the box, so input is blocked together with the outer control.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);

            box.BackColor = GetFillColor();

            box.Enabled = Enabled;
        }

        /// <summary>
        ///     光标改变
        /// </summary>
        /// <param name="e"></param>
        protected override void OnCursorChanged(EventArgs e)
        {
            base.OnCursorChanged(e);
            // Copies the cursor to the box, because the box covers almost all of this control.
            box.Cursor = Cursor;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A press on the border strip outside the box moves keyboard focus into the box.
            ActiveControl = box;
        }


        private void Box_MouseDown(object sender, MouseEventArgs e)
        {
            // Colours are reapplied on press and release so the box keeps matching whatever the
            // base now reports.
            box.BackColor = GetFillColor();
            box.ForeColor = GetForeColor();

            MouseDown?.Invoke(this, e);
        }

        private void Box_MouseUp(object sender, MouseEventArgs e)
        {
            box.BackColor = GetFillColor();
            box.ForeColor = GetForeColor();

            MouseUp?.Invoke(this, e);
        }

        private void Box_MouseMove(object sender, MouseEventArgs e)
        {
            MouseMove?.Invoke(this, e);
        }

        private void Box_MouseLeave(object sender, EventArgs e)
        {

            // Runs this control's own mouse-leave handling first, as if the pointer had left it,
            // then raises the public MouseLeave.
            OnMouseLeave(e);

            MouseLeave?.Invoke(this, e);
        }

        private void Box_LostFocus(object sender, EventArgs e)
        {
            // The base lost-focus handling runs before the recolouring, and subscribers are
            // notified last.
            OnLostFocus(e);

            box.BackColor = GetFillColor();
            box.ForeColor = GetForeColor();

            LostFocus?.Invoke(this, e);
        }

        private void Box_GotFocus(object sender, EventArgs e)
        {
            // NotifyFocus runs before the colours are reapplied and before subscribers see
            // GotFocus.
            NotifyFocus();

            box.BackColor = GetFillColor();
            box.ForeColor = GetForeColor();

            GotFocus?.Invoke(this, e);
        }

        /// <summary>
        /// Subscribers get the box's own CancelEventArgs, so setting Cancel to true keeps focus in
        /// the box.
        /// </summary>
        private void Box_Validating(object sender, CancelEventArgs e)
        {
            Validating?.Invoke(this, e);
        }

        private void Box_Validated(object sender, EventArgs e)
        {
            Validated?.Invoke(this, e);
        }

        private void Box_Leave(object sender, EventArgs e)
        {
            Leave?.Invoke(this, e);
        }

        private void Box_MouseClick(object sender, MouseEventArgs e)
        {
            // MouseClick is declared as EventHandler, so subscribers receive the MouseEventArgs
            // typed as EventArgs and must cast it to read the button or position.
            MouseClick?.Invoke(this, e);
        }
        private void Box_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            MouseDoubleClick?.Invoke(this, e);
        }

        private void Box_DoubleClick(object sender, EventArgs e)
        {
            DoubleClick?.Invoke(this, e);
        }

        /// <summary>
        /// After Click is raised, the sender (the box) takes focus, so a click leaves the caret in
        /// the box.
        /// </summary>
        private void Box_Click(object sender, EventArgs e)
        {
            Click?.Invoke(this, e);

            Control c = (Control)sender;
            c.Focus();
        }

        private void Box_TextChanged(object sender, EventArgs e)
        {
            TextChanged?.Invoke(this, e);
        }
        /// <summary>
        /// For Enter, DoEnter fires first, then the base key-down handling, then KeyDown, so
        /// DoEnter subscribers run before KeyDown subscribers.
        /// </summary>
        private void Box_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                DoEnter?.Invoke(this, e);
            }
            base.OnKeyDown(e);
            KeyDown?.Invoke(this, e);
        }
        private void Box_OnKeyPress(object sender, KeyPressEventArgs e)
        {
            KeyPress?.Invoke(this, e);
        }
        /// <summary>
        /// Here the order is reversed: public KeyUp subscribers run before the base OnKeyUp.
        /// </summary>
        private void Box_OnKeyUp(object sender, KeyEventArgs e)
        {
            KeyUp?.Invoke(this, e);
            OnKeyUp(e);
        }


        /// <summary>
        /// Hovering focuses the box without a click, which also triggers Box_GotFocus, and resets
        /// the cursor to editCursor.
        /// </summary>
        private void Box_MouseEnter(object sender, EventArgs e)
        {
            Cursor = editCursor;
            box.Focus();
            OnMouseEnter(e);

            box.BackColor = GetFillColor();
            box.ForeColor = GetForeColor();

            MouseEntered?.Invoke(this, e);
        }



        #endregion

        #region 封装设置属性

        /// <summary>
        /// The setter stores the text, hands it to the box (which draws it) and repaints this
        /// control.
        /// </summary>
        [DefaultValue(null)]
        public string WaterMarkText { get => waterMarkText; set { waterMarkText = value; box.WaterMarkText = value; Invalidate(); } }

        public Color WaterMarkColor { get => waterMarkColor; set { waterMarkColor = value; box.WaterMarkColor = value; Invalidate(); } }

        public Font WaterMarkFont { get => waterMarkFont; set { waterMarkFont = value; box.WaterMarkFont = value; Invalidate(); } }

        /// <summary>
        /// '\0' shows typed characters as they are; any other character is displayed in place of
        /// each character.
        /// </summary>
        [DefaultValue('\0')]
        public char PasswordEncode { get { return box.PasswordChar; } set { box.PasswordChar = value; } }
        [Browsable(true)]
        [DefaultValue("")]
        public override string Text
        {
            get
            {
                return box.Text;
            }
            set
            {
                box.Text = value;
            }
        }

        

        /// <summary>
        /// The setter stores the value, then AfterSetFillColor pushes the GetFillColor result to
        /// the box before the repaint.
        /// </summary>
        public Color FillColor
        {
            get
            {
                return ct;
            }
            set
            {
                ct = value;
                AfterSetFillColor(value);
                Invalidate();
            }
        }
        /// <summary>
        /// Same flow as FillColor: store, push GetForeColor to the box through AfterSetForeColor,
        /// then repaint.
        /// </summary>
        public Color ForeColor
        {
            get
            {
                return cs;
            }
            set
            {
                cs = value;
                AfterSetForeColor(value);
                Invalidate();
            }
        }

        /// <summary>
        /// Created by the field initializer, so the box already exists when the constructor body
        /// configures it.
        /// </summary>
        private readonly CustomMaskedTextBoxControl box = new CustomMaskedTextBoxControl();

        private readonly Button btn = new Button();

        #endregion



        private string waterMarkText = "";

        /// <summary>
        /// Nothing assigns this container, so it stays null unless set elsewhere; Dispose checks
        /// for null.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Builds the outer watermark panel once, only while Text is empty, and hooks its paint and
        /// click handlers; calling it while a panel exists does nothing.
        /// </summary>
        private void DrawWaterMark()
        {
            if (waterMarkContainer == null && !(Text.Length > 0))
            {
                waterMarkContainer = new PanelEx();
                waterMarkContainer.Paint += OnPaintWaterMark;
                waterMarkContainer.Invalidate();
                waterMarkContainer.Click += ClickWaterMark;
                waterMarkContainer.DoubleClick += DoubleClickWaterMark;
                Controls.Add(waterMarkContainer);
            }
        }

        /// <summary>
        /// A click that lands on the panel focuses this control and is replayed as this control's
        /// own DoubleClick or Click.
        /// </summary>
        private void DoubleClickWaterMark(object sender, EventArgs e)
        {
            Focus();
            OnDoubleClick(EventArgs.Empty);
        }

        private void ClickWaterMark(object sender, EventArgs e)
        {
            Focus();
            OnClick(EventArgs.Empty);
        }

        /// <summary>
        /// Each paint lays the panel out again: hidden when there is no watermark text, placed at
        /// x=4, full height, width reduced by 4, anchored to stretch. The text uses this control's
        /// Font at (4,0), in gray when no colour is set.
        /// </summary>
        protected void OnPaintWaterMark(object sender, PaintEventArgs e)
        {
            waterMarkContainer.Visible = !string.IsNullOrEmpty(WaterMarkText);
            waterMarkContainer.Location = new Point(4, 0);
            waterMarkContainer.Height = Height;
            waterMarkContainer.Width = Width-4;
            waterMarkContainer.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            if (!string.IsNullOrEmpty(waterMarkText))
            {
                Color color = waterMarkColor == Color.Empty ? Color.Gray : waterMarkColor;
                TextRenderer.DrawText(e.Graphics, waterMarkText, Font, new Point(4, 0), color);
            }
        }


        #region 重写父类方法

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Reruns TextBoxSize so the box follows every resize.
            base.OnSizeChanged(e);

            TextBoxSize();
        }

        /// <summary>
        ///     设置前景色后
        /// </summary>
        /// <param name="color"></param>
        protected override void AfterSetForeColor(Color color)
        {
            // Ignores the argument and reads the colour back through GetForeColor, so any
            // adjustment made there reaches the box.
            box.ForeColor = GetForeColor();
        }

        /// <summary>
        ///     设置填充色后
        /// </summary>
        /// <param name="color"></param>
        protected override void AfterSetFillColor(Color color)
        {
            box.BackColor = GetFillColor();
        }

        #endregion

       

        /// <summary>
        ///     编辑box大小
        /// </summary>
        public void TextBoxSize()
        {
            // Keeps a 2-pixel margin on the left and right and 3 pixels on the top and bottom. For
            // 150x29 the box sits at (2,3) and is 146x23. Math.Max clamps sizes smaller than the
            // margins: a width of 3 gives 3-4, which becomes 0.
            btn.Visible = false;
            box.Top = 3;
            box.Height = Height-6;
            box.Left = 2;
            box.Width = Math.Max(0, Width - box.Left * 2);
            box.Height = Math.Max(0, Height - box.Top * 2);
        }

        #region 子类封装

        /// <summary>
        /// When TouchPressClick is true, WM_POINTERDOWN and WM_POINTERUP are swallowed and
        /// WM_LBUTTONDOWN and WM_LBUTTONUP are posted instead, so touch presses reach the mouse and
        /// click handlers. Every other message goes to the base.
        /// </summary>
        internal class PanelEx : Panel
        {
            private const int WM_POINTERDOWN = 0x0246;
            private const int WM_POINTERUP = 0x0247;
            private const int WM_LBUTTONDOWN = 0x0201;
            private const int WM_LBUTTONUP = 0x0202;
            private const int MK_LBUTTON = 0x0001;

            [DefaultValue(false)]
            public bool TouchPressClick { get; set; } = false;

            [DllImport("user32.dll")]
            public static extern int PostMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);

            protected override void WndProc(ref Message m)
            {
                if (TouchPressClick)
                {
                    switch (m.Msg)
                    {
                        case WM_POINTERDOWN:
                        case WM_POINTERUP:
                            // Pointer messages carry screen coordinates and pointer flags, the
                            // button messages take client coordinates and key flags.
                            Point point = PointToClient(new Point((short)(long)m.LParam, (short)((long)m.LParam >> 16)));
                            // Packs Y into the high word and X into the low word. X is masked so
                            // that a negative X cannot spill into Y. Example: (10, 20) gives
                            // 20*65536 + 10 = 1310730.
                            int lParam = (point.Y << 16) | (point.X & 0xFFFF);
                            switch (m.Msg)
                            {
                                case WM_POINTERDOWN:
                                    // PostMessage queues the button message, so it is handled
                                    // after this WndProc returns; the pointer message itself never
                                    // reaches the base.
                                    PostMessage(m.HWnd, WM_LBUTTONDOWN, MK_LBUTTON, lParam);
                                    break;
                                case WM_POINTERUP:
                                    PostMessage(m.HWnd, WM_LBUTTONUP, 0, lParam);
                                    break;
                            }
                            break;

                        default:
                            base.WndProc(ref m);
                            break;
                    }
                }
                else
                {
                    base.WndProc(ref m);
                }
            }
        }

        #endregion

        #region 继承基类要求的


        /// <summary>
        ///     清理正在使用的所有资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only when managed resources are being released and a
            // container exists.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        ///     设计器支持所需的方法 - 不要修改
        ///     使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // CustomTextBox
            // 
            AutoScaleMode = AutoScaleMode.None;
            Cursor = Cursors.IBeam;
            DoubleBuffered = true;
            Font = new Font("微软雅黑", 12F);
            Margin = new Padding(4, 5, 4, 5);
            Name = "CustomTextBox";
            Padding = new Padding(5);
            Size = new Size(250, 29);
            ResumeLayout(false);
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// The MaskedTextBox that the outer control hosts; it manages its own watermark panel and
    /// reports focus and hover to a private CustomControl.
    /// </summary>
    public class CustomMaskedTextBoxControl : MaskedTextBox
    {
        /// <summary>
        /// A private CustomControl instance; focus changes set its IsSelected and panel hover calls
        /// its TriggerMouseEnter and TriggerMouseLeave.
        /// </summary>
        private readonly CustomControl control = new CustomControl();
        private string waterMarkText = "";
        private Font waterMarkFont;
        private Color waterMarkColor;
        private PanelEx waterMarkContainer;
        private IContainer components = null;

        /// <summary>
        /// The box is empty at construction, so the panel is created here; the three handlers then
        /// keep it in step with focus and text.
        /// </summary>
        public CustomMaskedTextBoxControl()
        {
            DrawWaterMark();

            Enter += HasFocus;
            Leave += HasFocusLeave;
            TextChanged += HasTextChanged;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }
        public void ChangeBackgroundColor(Color color)
        {
            BackColor = color;
        }
        [DefaultValue(null)]
        public string WaterMarkText { get => waterMarkText; set { waterMarkText = value; Invalidate(); } }
        public Font WaterMarkFont { get => waterMarkFont; set { waterMarkFont = value; Invalidate(); } }
        public Color WaterMarkColor { get => waterMarkColor; set { waterMarkColor = value; Invalidate(); } }

        [DefaultValue('\0')]
        public char PasswordEncode { get { return PasswordChar; } set { PasswordChar = value; } }

        /// <summary>
        /// True once a character is typed. With a mask, Text and TextLength also count the mask's
        /// literals (and under Mono its empty positions), so the typed positions are counted.
        /// </summary>
        private bool HasText => (MaskedTextProvider?.AssignedEditPositionCount ?? TextLength) > 0;

        /// <summary>
        /// Creates the panel only when none exists and no edit position is filled, so repeated
        /// calls cannot stack panels.
        /// </summary>
        private void DrawWaterMark()
        {
            if (waterMarkContainer == null && !HasText)
            {
                waterMarkContainer = new PanelEx();
                waterMarkContainer.Paint += OnPaintWaterMark;
                waterMarkContainer.Invalidate();
                waterMarkContainer.Click += ClickWaterMark;
                waterMarkContainer.DoubleClick += DoubleClickWaterMark;
                // The panel covers most of the box, so hover and clicks land on it; these handlers
                // pass them on to the box and to the private control.
                waterMarkContainer.MouseEnter += MouseEnterWaterMark;
                waterMarkContainer.MouseLeave += MouseLeaveWaterMark;
                Controls.Add(waterMarkContainer);
            }
        }

        private void DoubleClickWaterMark(object sender, EventArgs e)
        {
            Focus();
            OnDoubleClick(EventArgs.Empty);
        }

        private void ClickWaterMark(object sender, EventArgs e)
        {
            Focus();
            OnClick(EventArgs.Empty);
        }

        /// <summary>
        /// Setting the field to null afterwards lets DrawWaterMark build a fresh panel later.
        /// </summary>
        private void RemoveWaterMark()
        {
            if (waterMarkContainer != null)
            {
                Controls.Remove(waterMarkContainer);
                waterMarkContainer.Dispose();
                waterMarkContainer = null;
            }
        }
        
        private void MouseEnterWaterMark(object sender, EventArgs e)
        {
            control.TriggerMouseEnter(e);
        }

        private void MouseLeaveWaterMark(object sender, EventArgs e)
        {
            control.TriggerMouseLeave(e);
        }

        /// <summary>
        /// If the box is empty on entry, the panel is disposed and rebuilt; either way the private
        /// control is focused and marked selected.
        /// </summary>
        private void HasFocus(object sender, EventArgs e)
        {
            if (!HasText)
            {
                RemoveWaterMark();
                DrawWaterMark();
            }

            control.Focus();
            control.IsSelected = true;
        }

        /// <summary>
        /// On leaving, a filled box drops its panel and an empty one is repainted; the private
        /// control is then marked unselected.
        /// </summary>
        private void HasFocusLeave(object sender, EventArgs e)
        {
            if (HasText)
            {
                RemoveWaterMark();
            }
            else
            {
                Invalidate();
            }

            control.Focus();
            control.IsSelected = false;
        }

        /// <summary>
        /// The first typed character removes the panel, and clearing every edit position recreates
        /// it.
        /// </summary>
        private void HasTextChanged(object sender, EventArgs e)
        {
            if (HasText)
            {
                RemoveWaterMark();
            }
            else
            {
                DrawWaterMark();
            }
        }

        /// <summary>
        /// Lays the panel out on each paint, like the outer version but 2 pixels narrower than the
        /// box. The text is drawn in WaterMarkFont at x=2, in gray when no colour is set.
        /// </summary>
        protected void OnPaintWaterMark(object sender, PaintEventArgs e)
        {
            waterMarkContainer.Visible = !string.IsNullOrEmpty(WaterMarkText);
            waterMarkContainer.Location = new Point(4, 0);
            waterMarkContainer.Height = Height;
            waterMarkContainer.Width = Width-2;
            waterMarkContainer.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            if (!string.IsNullOrEmpty(waterMarkText))
            {
                Color color = waterMarkColor == Color.Empty ? Color.Gray : waterMarkColor;
                int h = TextRenderer.MeasureText(waterMarkText, waterMarkFont).Height;
                // Centres the text vertically: with Height 23 and a measured height of 17, y =
                // (23-17)/2 = 3.
                int y = (Height - h) / 2;
                TextRenderer.DrawText(e.Graphics, waterMarkText, waterMarkFont, new Point(2, y), color);
            }
        }

        /// <summary>
        /// Performs the same touch-to-mouse translation as the outer PanelEx; this is the copy the
        /// box's watermark panel uses.
        /// </summary>
        internal class PanelEx : Panel
        {
            private const int WM_POINTERDOWN = 0x0246;
            private const int WM_POINTERUP = 0x0247;
            private const int WM_LBUTTONDOWN = 0x0201;
            private const int WM_LBUTTONUP = 0x0202;
            private const int MK_LBUTTON = 0x0001;

            [DefaultValue(false)]
            public bool TouchPressClick { get; set; } = false;

            [DllImport("user32.dll")]
            public static extern int PostMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);

            protected override void WndProc(ref Message m)
            {
                if (TouchPressClick)
                {
                    switch (m.Msg)
                    {
                        case WM_POINTERDOWN:
                        case WM_POINTERUP:
                            // Pointer messages carry screen coordinates and pointer flags, the
                            // button messages take client coordinates and key flags.
                            Point point = PointToClient(new Point((short)(long)m.LParam, (short)((long)m.LParam >> 16)));
                            // Packs the client point the same way: Y in the high word, X masked
                            // into the low word.
                            int lParam = (point.Y << 16) | (point.X & 0xFFFF);
                            switch (m.Msg)
                            {
                                case WM_POINTERDOWN:
                                    PostMessage(m.HWnd, WM_LBUTTONDOWN, MK_LBUTTON, lParam);
                                    break;
                                case WM_POINTERUP:
                                    PostMessage(m.HWnd, WM_LBUTTONUP, 0, lParam);
                                    break;
                            }
                            break;

                        default:
                            base.WndProc(ref m);
                            break;
                    }
                }
                else
                {
                    base.WndProc(ref m);
                }
            }
        }

        #region 继承基类要求的


        /// <summary>
        ///     清理正在使用的所有资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the container only when releasing managed resources and one exists, then
            // lets the MaskedTextBox clean up.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        ///     设计器支持所需的方法 - 不要修改
        ///     使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // CustomTextBox
            // 
            Cursor = Cursors.IBeam;
            DoubleBuffered = true;
            Font = new Font("微软雅黑", 12F);
            Margin = new Padding(4, 5, 4, 5);
            Name = "CustomTextBox";
            Padding = new Padding(5);
            Size = new Size(250, 29);
            ResumeLayout(false);
        }

        #endregion

        #endregion
    }


}
