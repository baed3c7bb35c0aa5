using System;
using System.Drawing;
using System.Windows.Forms;

namespace DORVANIA.Controls
{
    /// <summary>
    /// Button that paints itself by state (disabled, pressed, hover, focused, normal): BackColor as
    /// background, the text in the state's fore colour and the frame in the state's border colour.
    /// A state colour of Color.Empty falls back to the normal one (ForeColor, BorderColor); an
    /// empty BorderColor draws no frame.
    /// </summary>
    public class CustomButton : Button
    {
        #region 字段

        private Color borderColor = Color.Empty;
        private Color hoverBorderColor = Color.Empty;
        private Color hoverForeColor = Color.Empty;
        private Color pressBorderColor = Color.Empty;
        private Color pressForeColor = Color.Empty;
        private Color focusBorderColor = Color.Empty;
        private Color focusForeColor = Color.Empty;
        private Color disableBorderColor = Color.Empty;
        private Color disableForeColor = Color.Empty;
        private int hoverSize = 1;
        private int focusSize = 1;
        private bool hasHover;
        private bool hasPress;
        private bool hasFocus;
        private bool hasDisable;

        #endregion

        #region 颜色属性

        /// <summary>
        /// The background the button rests on. Kept for owners that restore BackColor after a
        /// state change; painting uses BackColor.
        /// </summary>
        public Color BaseBackColor { get; set; } = Color.Empty;

        /// <summary>
        /// Colour for an error state. Kept with the other colours; no state uses it.
        /// </summary>
        public Color ErrorColor { get; set; } = Color.Empty;

        /// <summary>
        /// Text colour kept with the other colours; the text is drawn in ForeColor or the state's
        /// fore colour.
        /// </summary>
        public Color FontColor { get; set; } = Color.Empty;

        /// <summary>
        /// Normal border colour. Color.Empty draws no border.
        /// </summary>
        public Color BorderColor { get => borderColor; set { borderColor = value; Invalidate(); } }

        /// <summary>
        /// Border colour while the pointer is over the button; Color.Empty uses the normal one.
        /// </summary>
        public Color HoverBorderColor { get => hoverBorderColor; set { hoverBorderColor = value; Invalidate(); } }

        /// <summary>
        /// Text colour while the pointer is over the button; Color.Empty uses the normal one.
        /// </summary>
        public Color HoverForeColor { get => hoverForeColor; set { hoverForeColor = value; Invalidate(); } }

        /// <summary>
        /// Border colour while the mouse button is held down; Color.Empty uses the normal one.
        /// </summary>
        public Color PressBorderColor { get => pressBorderColor; set { pressBorderColor = value; Invalidate(); } }

        /// <summary>
        /// Text colour while the mouse button is held down; Color.Empty uses the normal one.
        /// </summary>
        public Color PressForeColor { get => pressForeColor; set { pressForeColor = value; Invalidate(); } }

        /// <summary>
        /// Border colour while the button has the focus; Color.Empty uses the normal one.
        /// </summary>
        public Color FocusBorderColor { get => focusBorderColor; set { focusBorderColor = value; Invalidate(); } }

        /// <summary>
        /// Text colour while the button has the focus; Color.Empty uses the normal one.
        /// </summary>
        public Color FocusForeColor { get => focusForeColor; set { focusForeColor = value; Invalidate(); } }

        /// <summary>
        /// Border colour while the button is disabled; Color.Empty uses the normal one.
        /// </summary>
        public Color DisableBorderColor { get => disableBorderColor; set { disableBorderColor = value; Invalidate(); } }

        /// <summary>
        /// Text colour while the button is disabled; Color.Empty uses the normal one.
        /// </summary>
        public Color DisableForeColor { get => disableForeColor; set { disableForeColor = value; Invalidate(); } }

        /// <summary>
        /// Border width in pixels while the pointer is over the button.
        /// </summary>
        public int HoverSize { get => hoverSize; set { hoverSize = value; Invalidate(); } }

        /// <summary>
        /// Border width in pixels while the button has the focus.
        /// </summary>
        public int FocusSize { get => focusSize; set { focusSize = value; Invalidate(); } }

        #endregion

        #region 状态属性

        /// <summary>
        /// True while the pointer is over the button.
        /// </summary>
        public bool HasHover { get => hasHover; set { hasHover = value; Invalidate(); } }

        /// <summary>
        /// True while the mouse button is held down on the button.
        /// </summary>
        public bool HasPress { get => hasPress; set { hasPress = value; Invalidate(); } }

        /// <summary>
        /// True while the button has the focus.
        /// </summary>
        public bool HasFocus { get => hasFocus; set { hasFocus = value; Invalidate(); } }

        /// <summary>
        /// True while the button is disabled; set it to show the disabled look on an enabled
        /// button.
        /// </summary>
        public bool HasDisable { get => hasDisable; set { hasDisable = value; Invalidate(); } }

        #endregion

        #region 重写父类方法

        protected override void OnMouseEnter(EventArgs e)
        {
            hasHover = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            hasHover = false;
            hasPress = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                hasPress = true;
                Invalidate();
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            hasPress = false;
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            hasFocus = true;
            Invalidate();
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            hasFocus = false;
            Invalidate();
            base.OnLostFocus(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            hasDisable = !Enabled;
            Invalidate();
            base.OnEnabledChanged(e);
        }

        /// <summary>
        /// Draws the whole button here, not the system look: BackColor, then the text centred in
        /// the state's fore colour, then the frame in the state's border colour and width.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle rect = ClientRectangle;
            using (SolidBrush brush = new SolidBrush(BackColor))
            {
                e.Graphics.FillRectangle(brush, rect);
            }

            Color fore;
            Color border;
            int size = 1;
            if (hasDisable || !Enabled)
            {
                fore = disableForeColor;
                border = disableBorderColor;
            }
            else if (hasPress)
            {
                fore = pressForeColor;
                border = pressBorderColor;
            }
            else if (hasHover)
            {
                fore = hoverForeColor;
                border = hoverBorderColor;
                size = hoverSize;
            }
            else if (hasFocus)
            {
                fore = focusForeColor;
                border = focusBorderColor;
                size = focusSize;
            }
            else
            {
                fore = ForeColor;
                border = borderColor;
            }
            if (fore == Color.Empty)
                fore = ForeColor;
            if (border == Color.Empty)
                border = borderColor;

            TextRenderer.DrawText(e.Graphics, Text, Font, rect, fore,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);

            if (border != Color.Empty && size > 0)
            {
                ControlPaint.DrawBorder(e.Graphics, rect,
                    border, size, ButtonBorderStyle.Solid,
                    border, size, ButtonBorderStyle.Solid,
                    border, size, ButtonBorderStyle.Solid,
                    border, size, ButtonBorderStyle.Solid);
            }
        }

        #endregion
    }
}
