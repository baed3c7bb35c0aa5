/*
 * Subclasses CustomButton, and its constructor sets up flicker-free self-painting and presets
 * inherited colors: a white background, green text, and a green border that is the same in the
 * normal, hover, pressed and disabled states.
 */
using System.Drawing;
using System.Windows.Forms;
using DORVANIA.Controls;

namespace DORVANIA.FormControls
{
    public class LineButton : CustomButton
    {
        public LineButton()
        {
            // With UserPaint and AllPaintingInWmPaint, WinForms skips the separate background
            // erase and the control draws everything in OnPaint; together with DoubleBuffered this
            // cuts flicker on redraw.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            DoubleBuffered = true;
            ForeColor = Color.FromArgb(59, 128, 28);
            BackColor = Color.White;
            BaseBackColor = Color.White;
            BorderColor = Color.FromArgb(59, 128, 28);
            HoverForeColor = Color.FromArgb(235, 242, 232);
            HoverBorderColor = Color.FromArgb(59, 128, 28);
            PressForeColor = Color.FromArgb(206, 223, 198);
            PressBorderColor = Color.FromArgb(59, 128, 28);
            DisableForeColor = Color.FromArgb(214, 214, 214);
            DisableBorderColor = Color.FromArgb(59, 128, 28);
        }
    }
}
