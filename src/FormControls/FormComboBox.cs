/*
 * A combo box that only allows picking from its list. It draws each item's text itself in a fixed
 * font and paints a grey frame around the control.
 */
namespace DORVANIA.FormControls
{
    public class FormComboBox : ComboBox
    {
        public FormComboBox()
        {
            // OwnerDrawVariable makes WinForms call OnDrawItem for each item, where the text is
            // drawn.
            DrawMode = DrawMode.OwnerDrawVariable;
            DropDownStyle = ComboBoxStyle.DropDownList;
            SuspendLayout();
            ResumeLayout();
        }
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            // The background is painted before the index check, so an Index of -1 (no item) still
            // clears its area.
            if (e.Index < 0 || e.Index >= Items.Count)
            {
                return;
            }
            string itemText = GetItemText(Items[e.Index]);
            using (SolidBrush brush = new(ForeColor))
            using (Font font = new Font("Microsoft JhengHei UI Light", 12))
            {
                // The text starts at the item's top edge, so it stays inside the item.
                e.Graphics.DrawString(itemText, font, brush, e.Bounds.Left, e.Bounds.Top);
                e.Graphics.Flush();
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle borderRect = new(0, 0, Width - 1, Height - 1);
            using Pen pen = new Pen(Color.Gray);
            // The frame is one pixel smaller than the control on each axis, so its right and
            // bottom edges stay visible.
            e.Graphics.DrawRectangle(pen, borderRect);
            e.Graphics.Flush();
        }
    }
}
