using System.Drawing;
using System.Windows.Forms;

namespace DORVANIA.Controls
{
    /// <summary>
    /// Draws the items of a CustomDropControl in its hover and selected colours. A colour left
    /// Color.Empty keeps the professional renderer's look.
    /// </summary>
    public class CustomToolStripRenderer : ToolStripProfessionalRenderer
    {
        private readonly CustomDropControl dropControl;

        public CustomToolStripRenderer(CustomDropControl dropControl)
        {
            this.dropControl = dropControl;
        }

        /// <summary>
        /// Hover wins over selection, so the item under the pointer always shows the hover fill.
        /// </summary>
        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            Color fill = Color.Empty;
            if (e.Item.Selected)
                fill = dropControl.hoverdropdownfillColor;
            else if (IsSelectedItem(e.Item))
                fill = dropControl.selecteddropdownfillColor;

            if (fill == Color.Empty)
            {
                base.OnRenderButtonBackground(e);
                return;
            }
            using (SolidBrush brush = new SolidBrush(fill))
            {
                e.Graphics.FillRectangle(brush, new Rectangle(Point.Empty, e.Item.Size));
            }
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            Color fore = Color.Empty;
            if (e.Item.Selected)
                fore = dropControl.hoverdropdownforeColor;
            else if (IsSelectedItem(e.Item))
                fore = dropControl.selecteddropdownforeColor;

            if (fore != Color.Empty)
                e.TextColor = fore;
            base.OnRenderItemText(e);
        }

        private bool IsSelectedItem(ToolStripItem item)
        {
            int index = dropControl.Items.IndexOf(item);
            return index >= 0 && index == dropControl.SelectedIndex;
        }
    }
}
