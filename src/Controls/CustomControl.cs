using System;
using System.Drawing;
using System.Windows.Forms;

namespace DORVANIA.Controls
{
    /// <summary>
    /// Base of the bordered input controls. It keeps a fill, fore and border colour for each state
    /// (disabled, pressed, hover, selected, normal) and paints its fill and border by the current
    /// state. A state colour of Color.Empty means the state has no colour of its own and the normal
    /// colour is used.
    /// </summary>
    public class CustomControl : UserControl
    {
        #region 字段

        /// <summary>
        /// Normal fill colour. Derived controls that hide FillColor store into it directly.
        /// </summary>
        protected Color ct = Color.White;

        /// <summary>
        /// Normal fore colour. Derived controls that hide ForeColor store into it directly.
        /// </summary>
        protected Color cs = Color.Black;

        private bool showBorder = true;
        private bool showText = true;
        private bool isSelected;
        private bool isHover;
        private bool isPress;

        private Color borderColor = Color.Empty;
        private Color hoverBorderColor = Color.Empty;
        private Color hoverFillColor = Color.Empty;
        private Color hoverForeColor = Color.Empty;
        private Color pressBorderColor = Color.Empty;
        private Color pressFillColor = Color.Empty;
        private Color pressForeColor = Color.Empty;
        private Color selectedBorderColor = Color.Empty;
        private Color selectedFillColor = Color.Empty;
        private Color selectedForeColor = Color.Empty;
        private Color disableBorderColor = Color.Empty;
        private Color disableFillColor = Color.Empty;
        private Color disableForeColor = Color.Empty;

        #endregion

        #region 外观属性

        /// <summary>
        /// Whether OnPaint draws the one-pixel frame in the state's border colour.
        /// </summary>
        public bool ShowBorder { get => showBorder; set { showBorder = value; Invalidate(); } }

        /// <summary>
        /// Whether OnPaint draws Text in the state's fore colour. The text boxes turn it off, as
        /// their inner box shows the text.
        /// </summary>
        public bool ShowText { get => showText; set { showText = value; Invalidate(); } }

        /// <summary>
        /// Whether the pointer over the control gives the hover colours.
        /// </summary>
        public bool hasHover { get; set; } = true;

        /// <summary>
        /// A number the owner may keep with the control. It is not drawn.
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// True while the control has the focus: the selected colours apply. NotifyFocus sets it
        /// and losing the focus clears it.
        /// </summary>
        public bool IsSelected { get => isSelected; set { isSelected = value; Invalidate(); } }

        /// <summary>
        /// Normal fill colour.
        /// </summary>
        public Color FillColor
        {
            get { return ct; }
            set
            {
                ct = value;
                AfterSetFillColor(value);
                Invalidate();
            }
        }

        /// <summary>
        /// Normal border colour. Color.Empty draws no border.
        /// </summary>
        public Color BorderColor { get => borderColor; set { borderColor = value; Invalidate(); } }

        /// <summary>
        /// Border colour while the pointer is over the control; Color.Empty uses the normal one.
        /// </summary>
        public Color HoverBorderColor { get => hoverBorderColor; set { hoverBorderColor = value; Invalidate(); } }

        /// <summary>
        /// Fill colour while the pointer is over the control; Color.Empty uses the normal one.
        /// </summary>
        public Color HoverFillColor { get => hoverFillColor; set { hoverFillColor = value; Invalidate(); } }

        /// <summary>
        /// Fore colour while the pointer is over the control; Color.Empty uses the normal one.
        /// </summary>
        public Color HoverForeColor { get => hoverForeColor; set { hoverForeColor = value; Invalidate(); } }

        /// <summary>
        /// Border colour while the mouse button is held down; Color.Empty uses the normal one.
        /// </summary>
        public Color PressBorderColor { get => pressBorderColor; set { pressBorderColor = value; Invalidate(); } }

        /// <summary>
        /// Fill colour while the mouse button is held down; Color.Empty uses the normal one.
        /// </summary>
        public Color PressFillColor { get => pressFillColor; set { pressFillColor = value; Invalidate(); } }

        /// <summary>
        /// Fore colour while the mouse button is held down; Color.Empty uses the normal one.
        /// </summary>
        public Color PressForeColor { get => pressForeColor; set { pressForeColor = value; Invalidate(); } }

        /// <summary>
        /// Border colour while the control has the focus; Color.Empty uses the normal one.
        /// </summary>
        public Color SelectedBorderColor { get => selectedBorderColor; set { selectedBorderColor = value; Invalidate(); } }

        /// <summary>
        /// Fill colour while the control has the focus; Color.Empty uses the normal one.
        /// </summary>
        public Color SelectedFillColor { get => selectedFillColor; set { selectedFillColor = value; Invalidate(); } }

        /// <summary>
        /// Fore colour while the control has the focus; Color.Empty uses the normal one.
        /// </summary>
        public Color SelectedForeColor { get => selectedForeColor; set { selectedForeColor = value; Invalidate(); } }

        /// <summary>
        /// Border colour while the control is disabled; Color.Empty uses the normal one.
        /// </summary>
        public Color DisableBorderColor { get => disableBorderColor; set { disableBorderColor = value; Invalidate(); } }

        /// <summary>
        /// Fill colour while the control is disabled; Color.Empty uses the normal one.
        /// </summary>
        public Color DisableFillColor { get => disableFillColor; set { disableFillColor = value; Invalidate(); } }

        /// <summary>
        /// Fore colour while the control is disabled; Color.Empty uses the normal one.
        /// </summary>
        public Color DisableForeColor { get => disableForeColor; set { disableForeColor = value; Invalidate(); } }

        #endregion

        #region 状态颜色

        /// <summary>
        /// Fill colour for the current state: disabled, pressed, hover, selected, else normal.
        /// </summary>
        public Color GetFillColor()
        {
            return ByState(disableFillColor, pressFillColor, hoverFillColor, selectedFillColor, ct);
        }

        /// <summary>
        /// Fore colour for the current state: disabled, pressed, hover, selected, else normal.
        /// </summary>
        public Color GetForeColor()
        {
            return ByState(disableForeColor, pressForeColor, hoverForeColor, selectedForeColor, cs);
        }

        /// <summary>
        /// Border colour for the current state: disabled, pressed, hover, selected, else normal.
        /// </summary>
        protected Color GetBorderColor()
        {
            return ByState(disableBorderColor, pressBorderColor, hoverBorderColor, selectedBorderColor, borderColor);
        }

        /// <summary>
        /// Picks the colour of the first state that holds; a state colour of Color.Empty falls back
        /// to the normal one.
        /// </summary>
        private Color ByState(Color disable, Color press, Color hover, Color selected, Color normal)
        {
            Color color;
            if (!Enabled)
                color = disable;
            else if (isPress)
                color = press;
            else if (hasHover && isHover)
                color = hover;
            else if (isSelected)
                color = selected;
            else
                color = normal;
            return color == Color.Empty ? normal : color;
        }

        #endregion

        #region 方法

        /// <summary>
        /// Sets the control styles: userPaint for painting here with double buffering and a
        /// repaint on resize, selectable for taking the focus, supportTransparent for a
        /// transparent BackColor.
        /// </summary>
        protected void SetStyleFlags(bool userPaint, bool selectable, bool supportTransparent)
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, userPaint);
            SetStyle(ControlStyles.Selectable, selectable);
            SetStyle(ControlStyles.SupportsTransparentBackColor, supportTransparent);
            UpdateStyles();
        }

        /// <summary>
        /// Tells the control that its inner box got the focus: it shows the selected colours.
        /// </summary>
        public void NotifyFocus()
        {
            IsSelected = true;
        }

        /// <summary>
        /// Raises MouseEnter as if the pointer entered this control, for a child that covers it.
        /// </summary>
        public void TriggerMouseEnter(EventArgs e)
        {
            OnMouseEnter(e);
        }

        /// <summary>
        /// Raises MouseLeave as if the pointer left this control, for a child that covers it.
        /// </summary>
        public void TriggerMouseLeave(EventArgs e)
        {
            OnMouseLeave(e);
        }

        /// <summary>
        /// Called after FillColor is set, for derived controls to pass the colour on.
        /// </summary>
        protected virtual void AfterSetFillColor(Color color)
        {
        }

        /// <summary>
        /// Called after a derived control sets its fore colour, to pass the colour on.
        /// </summary>
        protected virtual void AfterSetForeColor(Color color)
        {
        }

        #endregion

        #region 重写父类方法

        protected override void OnMouseEnter(EventArgs e)
        {
            isHover = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            isHover = false;
            isPress = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            isPress = true;
            Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            isPress = false;
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            isSelected = false;
            Invalidate();
            base.OnLostFocus(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            Invalidate();
            base.OnEnabledChanged(e);
        }

        /// <summary>
        /// Fills the client area with the state's fill colour, then draws the text (ShowText) and
        /// the frame (ShowBorder) in the state's colours.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle rect = ClientRectangle;
            Color fill = GetFillColor();
            if (fill != Color.Empty)
            {
                using (SolidBrush brush = new SolidBrush(fill))
                {
                    e.Graphics.FillRectangle(brush, rect);
                }
            }

            base.OnPaint(e);

            if (ShowText && !string.IsNullOrEmpty(Text))
            {
                Rectangle textRect = new Rectangle(rect.X + 4, rect.Y, Math.Max(0, rect.Width - 8), rect.Height);
                TextRenderer.DrawText(e.Graphics, Text, Font, textRect, GetForeColor(),
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
            }

            Color border = GetBorderColor();
            if (ShowBorder && border != Color.Empty)
            {
                using (Pen pen = new Pen(border))
                {
                    e.Graphics.DrawRectangle(pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                }
            }
        }

        #endregion
    }
}
