/*
 * A flat, borderless button that switches among three background colours: normal while enabled, a
 * hover colour while the pointer rests on it, and a dark disabled colour shown with the No cursor.
 * EnabledChanged, hover, leave and mouse-up events drive the colour. Leaving or releasing the
 * mouse sets the normal colour again, even when the button is disabled; the two flags only record
 * the mouse state.
 */
using DORVANIA.Controls;

namespace DORVANIA.FormControls
{
    public class FillButton : CustomButton
    {
        private readonly Color[] colors = new Color[3]
            {
            Color.FromArgb(0, 112, 255),//Enabled
            Color.FromArgb(0, 87, 198), //Hover
            Color.FromArgb(77, 77, 77) //Disabled
            };

        private bool _isMouseOver = false;
        private bool _isMouseDown = false;
        public FillButton()
        {
            BackColor = colors[0];
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            Size = new Size(96, 32);
            Cursor = Cursors.Hand;
            // The width is capped at 113 and the height at 40, the size MainForm gives
            // ConnectButton.
            MaximumSize = new Size(113, 40);
            EnabledChanged += OnEnabledChanged;
            // MouseHover fires only after the pointer has rested on the control, so the hover
            // colour appears after a short pause rather than on entry.
            MouseHover += OnMouseHover;
            MouseLeave += OnMouseLeave;
            MouseDown += OnMouseDown;
            MouseUp += OnMouseUp;
            ForeColor = Color.White;
            Font = new Font("微軟正黑體", 12);
        }
        private void OnEnabledChanged(object sender, EventArgs e)
        {
            if (Enabled)
            {
                BackColor = colors[0];
                Cursor = Cursors.Hand;
            }
            else
            {
                BackColor = colors[2];
                Cursor = Cursors.No;
            }
        }
        private void OnMouseHover(object sender, EventArgs e)
        {
            if (Enabled)
            {
                _isMouseOver = true;
                BackColor = colors[1];
            }
            else
            {
                BackColor = colors[2];
                Cursor = Cursors.No;
            }

        }
        private void OnMouseLeave(object sender, EventArgs e)
        {
            _isMouseOver = false;
            _isMouseDown = false;
            BackColor = colors[0];
        }
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            _isMouseDown = true;
        }
        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            _isMouseDown = false;
            BackColor = colors[0];
        }

    }
}
