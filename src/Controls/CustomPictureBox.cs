/*
 * Picture box that draws a one-pixel border in BorderColor and, while HasFocus is set, a second
 * border in FocusColor with width FocusSize on top of it. Clicking it, directly or through
 * PerformClick, sets HasFocus and repaints. ClearSelection clears HasFocus and repaints, so the
 * highlight stays until a caller removes it. Changing any border property invalidates the control,
 * so the next paint uses the new value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DORVANIA.Controls
{
    public class CustomPictureBox : PictureBox
    {
        public bool IsClickable { get; set; } = false;
        public Color BorderColor
        {
            get { return borderColor; }
            set
            {
                borderColor = value;
                this.Invalidate();
            }
        }
        public Color FocusColor
        {
            get { return focusColor; }
            set
            {
                focusColor = value;
                this.Invalidate();
            }
        }
        public int FocusSize
        {
            get { return focusSize; }
            set
            {
                focusSize = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Field initializers run before this body, so the border starts light grey instead of the
        /// black field default.
        /// </summary>
        public CustomPictureBox()
        {
            BorderColor = Color.FromArgb(235, 235, 235);
        }
        private Color borderColor = Color.Black;
        private Color focusColor = Color.Black;
        private int focusSize = 1;
        /// <summary>
        /// This setter does not invalidate, so code that sets HasFocus directly must repaint the
        /// control itself.
        /// </summary>
        public bool HasFocus { get; set; } = false;

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);

            // Draw the normal border
            ControlPaint.DrawBorder(pe.Graphics,
                this.ClientRectangle,
                this.borderColor, 1, ButtonBorderStyle.Solid, // left
                this.borderColor, 1, ButtonBorderStyle.Solid, // top
                this.borderColor, 1, ButtonBorderStyle.Solid, // right
                this.borderColor, 1, ButtonBorderStyle.Solid); // bottom
            // Draw a customized border if the focus mode is set
            if (HasFocus)
            {
                // This is drawn after the normal border, so with FocusSize 1 it covers that border
                // exactly; larger sizes make it thicker inside the client rectangle.
                ControlPaint.DrawBorder(pe.Graphics,
                    this.ClientRectangle,
                    this.focusColor, FocusSize, ButtonBorderStyle.Solid,    // Left
                    this.focusColor, FocusSize, ButtonBorderStyle.Solid,    // Top
                    this.focusColor, FocusSize, ButtonBorderStyle.Solid,    // Right
                    this.focusColor, FocusSize, ButtonBorderStyle.Solid);   // Bottom
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            HasFocus = true;
            Invalidate();
        }

        /// <summary>
        /// Goes through OnClick so Click handlers run and the focus border appears just as for a
        /// real click.
        /// </summary>
        public void PerformClick()
        {
            OnClick(EventArgs.Empty);
        }

        /// <summary>
        /// Removes the focus highlight without raising any event.
        /// </summary>
        public void ClearSelection()
        { 
            HasFocus = false;
            Invalidate();
        }
    }
}
