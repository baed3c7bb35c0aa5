/*
 * Image button that shows a different image depending on its state: the base image normally, the
 * hover image while the pointer is over it, and the disable image while HasDisable is set. Mouse
 * enter and leave switch HasHover and invalidate the control. Each paint then reassigns Image,
 * with the disable image winning over hover and hover winning over base. Every paint also forces a
 * flat, borderless look.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DORVANIA.Controls
{
    public class CustomImageButton : Button
    {
        /// <summary>
        /// Setting any of the three images invalidates the button, so the next paint chooses again
        /// which image to show.
        /// </summary>
        public Image BaseImage
        {
            get { return baseImage; }
            set
            {
                baseImage = value;
                this.Invalidate();
            }
        }
        public Image HoverImage
        {
            get { return hoverImage; }
            set
            {
                hoverImage = value;
                this.Invalidate();
            }
        }
        public Image DisableImage
        {
            get { return disableImage; }
            set
            {
                disableImage = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// HasHover is set by mouse enter and leave; HasDisable is only read here, so callers set
        /// it to show the disable image.
        /// </summary>
        public bool HasHover { get; set; } = false;
        public bool HasDisable { get; set; } = false;
        private Image disableImage;
        private Image hoverImage;
        private Image baseImage;

        public CustomImageButton()
        {
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            this.DoubleBuffered = true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (baseImage != null)
                this.Image = baseImage;
            else
                this.Image = this.Image;

            // These checks run in order, so a later match overwrites an earlier one and the
            // disable image wins when both flags are set.
            if (HasHover && hoverImage != null)
            {
                this.Image = hoverImage;
            }

            if (HasDisable && disableImage != null)
            {
                this.Image = disableImage;
            }

            // Making both state colors equal to BackColor stops the flat style from tinting the
            // button on hover or press, so only the image change shows the state.
            FlatAppearance.MouseDownBackColor = this.BackColor;
            FlatAppearance.MouseOverBackColor = this.BackColor;
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);

            // Repaints after a click so the image choice is evaluated again.
            this.Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            HasHover = true;
            this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            HasHover = false;
            this.Invalidate();
        }
    }
}
