/*
 * Sets the look of the app's text inputs on top of CustomTextBox: a light fill and border, dark
 * text, greyed colours while disabled, another border on hover, and a separate border with a white
 * fill when selected. A grey watermark in a smaller font shows while the box is empty. Enter and
 * Leave are hooked to the base class's OnEnter and OnLeave.
 */
using System.Drawing;
using System.Windows.Forms;
using DORVANIA.Controls;

namespace DORVANIA.FormControls
{
    public partial class FormTextBox : CustomTextBox
    {
        public FormTextBox()
        {
            BorderColor = Color.FromArgb(245, 245, 245);
            DisableBorderColor = Color.FromArgb(245, 245, 245);
            DisableFillColor = Color.FromArgb(173, 173, 173);
            DisableForeColor = Color.FromArgb(245, 245, 245);
            FillColor = Color.FromArgb(245, 245, 245);
            ForeColor = Color.FromArgb(51, 51, 51);
            Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point);
            hasHover = false;
            HoverBorderColor = Color.FromArgb(236, 243, 244);
            HoverFillColor = Color.Empty;
            HoverForeColor = Color.Empty;
            Margin = new Padding(4, 5, 4, 5);
            MinimumSize = new Size(1, 16);
            Padding = new Padding(5);
            PressBorderColor = Color.Empty;
            PressFillColor = Color.Empty;
            PressForeColor = Color.Empty;
            SelectedBorderColor = Color.FromArgb(206, 223, 198);
            SelectedFillColor = Color.FromArgb(255, 255, 255);
            SelectedForeColor = Color.Empty;
            Size = new Size(150, 29);
            TabIndex = 0;
            // Value starts at 0, and _waterText starts empty until a caller such as MainForm sets
            // WaterMarkText.
            Value = 0;
            WaterMarkColor = Color.FromArgb(133, 133, 133);
            WaterMarkFont = new Font("微软雅黑", 10F, FontStyle.Regular, GraphicsUnit.Point);
            _borderColor = Color.Gray;
            _waterText = "";
            BorderStyle = BorderStyle.FixedSingle;
            // The handlers are inherited from CustomTextBox.
            Enter += new System.EventHandler(this.OnEnter);
            Leave += new System.EventHandler(this.OnLeave);
        }
    }

}
