using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DORVANIA.Controls
{
    /// <summary>
    /// The inner TextBox of CustomTextBox. While it holds no text, a panel carrying the hint text
    /// lies over it; the panel is removed once text is entered.
    /// </summary>
    public class CustomTextBoxControl : TextBox
    {
        private string waterMarkText = "";
        private Font waterMarkFont;
        private Color waterMarkColor;
        private Panel waterMarkContainer;

        public CustomTextBoxControl()
        {
            // The text is still empty here, so the hint panel exists from the start.
            DrawWaterMark();
            TextChanged += HasTextChanged;
        }

        /// <summary>
        /// Hint text shown while the box is empty. An empty hint hides the panel.
        /// </summary>
        [DefaultValue(null)]
        public string WaterMarkText
        {
            get => waterMarkText;
            set
            {
                waterMarkText = value;
                if (waterMarkContainer != null)
                {
                    waterMarkContainer.Visible = !string.IsNullOrEmpty(waterMarkText);
                    waterMarkContainer.Invalidate();
                }
            }
        }

        /// <summary>
        /// Font of the hint text; null uses the box's Font.
        /// </summary>
        public Font WaterMarkFont { get => waterMarkFont; set { waterMarkFont = value; waterMarkContainer?.Invalidate(); } }

        /// <summary>
        /// Colour of the hint text; Color.Empty draws it in gray.
        /// </summary>
        public Color WaterMarkColor { get => waterMarkColor; set { waterMarkColor = value; waterMarkContainer?.Invalidate(); } }

        /// <summary>
        /// Lays the hint panel over the box when none exists and the text is empty.
        /// </summary>
        private void DrawWaterMark()
        {
            if (waterMarkContainer == null && TextLength <= 0)
            {
                waterMarkContainer = new Panel();
                waterMarkContainer.Dock = DockStyle.Fill;
                waterMarkContainer.Visible = !string.IsNullOrEmpty(waterMarkText);
                waterMarkContainer.Paint += OnPaintWaterMark;
                waterMarkContainer.Click += ClickWaterMark;
                waterMarkContainer.DoubleClick += DoubleClickWaterMark;
                waterMarkContainer.MouseEnter += MouseEnterWaterMark;
                waterMarkContainer.MouseLeave += MouseLeaveWaterMark;
                Controls.Add(waterMarkContainer);
            }
        }

        private void RemoveWaterMark()
        {
            if (waterMarkContainer != null)
            {
                Controls.Remove(waterMarkContainer);
                waterMarkContainer.Dispose();
                // Cleared so that the next DrawWaterMark call can build a fresh panel.
                waterMarkContainer = null;
            }
        }

        /// <summary>
        /// The panel covers the box, so its clicks and pointer moves are passed on as the box's own.
        /// </summary>
        private void ClickWaterMark(object sender, EventArgs e)
        {
            Focus();
            OnClick(EventArgs.Empty);
        }

        private void DoubleClickWaterMark(object sender, EventArgs e)
        {
            Focus();
            OnDoubleClick(EventArgs.Empty);
        }

        private void MouseEnterWaterMark(object sender, EventArgs e)
        {
            OnMouseEnter(e);
        }

        private void MouseLeaveWaterMark(object sender, EventArgs e)
        {
            OnMouseLeave(e);
        }

        /// <summary>
        /// Keeps the hint in step with the text: removed as soon as there is text, restored when it
        /// is cleared.
        /// </summary>
        private void HasTextChanged(object sender, EventArgs e)
        {
            if (TextLength > 0)
            {
                RemoveWaterMark();
            }
            else
            {
                DrawWaterMark();
            }
        }

        /// <summary>
        /// Draws the hint at the left, centred vertically.
        /// </summary>
        private void OnPaintWaterMark(object sender, PaintEventArgs e)
        {
            if (!string.IsNullOrEmpty(waterMarkText))
            {
                Font font = waterMarkFont ?? Font;
                Color color = waterMarkColor == Color.Empty ? Color.Gray : waterMarkColor;
                int h = TextRenderer.MeasureText(waterMarkText, font).Height;
                int y = (waterMarkContainer.Height - h) / 2;
                TextRenderer.DrawText(e.Graphics, waterMarkText, font, new Point(2, y), color);
            }
        }
    }
}
