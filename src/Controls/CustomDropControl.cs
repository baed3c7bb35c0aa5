using System;
using System.Drawing;
using System.Windows.Forms;

namespace DORVANIA.Controls
{
    /// <summary>
    /// The list that CustomComboBox opens under itself. Each item is a line of text; clicking one
    /// selects it, raises ItemSelected and SelectedIndexChanged, and closes the list.
    /// </summary>
    public class CustomDropControl : ToolStripDropDown
    {
        /// <summary>
        /// Raised when the user clicks an item; selectedItem is the item's text.
        /// </summary>
        public delegate void ItemSelectedEventHandler(object sender, object selectedItem);

        public event ItemSelectedEventHandler ItemSelected;

        /// <summary>
        /// Raised when the selection moves to another item, by a click or through SelectedIndex,
        /// SelectedText or SelectedItem. Never raised with no item selected.
        /// </summary>
        public event EventHandler SelectedIndexChanged;

        /// <summary>
        /// Item colours that CustomToolStripRenderer draws with; Color.Empty keeps the renderer's
        /// own colour.
        /// </summary>
        public Color hoverdropdownfillColor = Color.Empty;
        public Color hoverdropdownforeColor = Color.Empty;
        public Color selecteddropdownfillColor = Color.Empty;
        public Color selecteddropdownforeColor = Color.Empty;

        private readonly Control owner;
        private int selectedIndex = -1;

        /// <summary>
        /// Builds the list for the combo box it opens under; the list takes its width and font.
        /// </summary>
        public CustomDropControl(Control owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Index of the selected item, -1 for none.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (selectedIndex == value)
                    return;
                selectedIndex = value;
                Invalidate();
                if (selectedIndex >= 0 && selectedIndex < Items.Count)
                    SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Text of the selected item, or null with none. Setting it selects the first item with
        /// that text.
        /// </summary>
        public object SelectedItem
        {
            get { return selectedIndex >= 0 && selectedIndex < Items.Count ? Items[selectedIndex].Text : null; }
            set { SelectedIndex = IndexOf(value?.ToString()); }
        }

        /// <summary>
        /// Text of the selected item, or "" with none. Setting it selects the first item with that
        /// text.
        /// </summary>
        public string SelectedText
        {
            get { return (string)SelectedItem ?? ""; }
            set { SelectedIndex = IndexOf(value); }
        }

        /// <summary>
        /// Adds an item with the given text at the end of the list. Items are left-aligned buttons,
        /// which draw their text from the left edge.
        /// </summary>
        public void AddItem(string itemText)
        {
            ToolStripButton item = new ToolStripButton(itemText);
            item.TextAlign = ContentAlignment.MiddleLeft;
            item.Click += Item_Click;
            Items.Add(item);
        }

        private int IndexOf(string text)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].Text == text)
                    return i;
            }
            return -1;
        }

        private void Item_Click(object sender, EventArgs e)
        {
            SelectedIndex = Items.IndexOf((ToolStripItem)sender);
            ItemSelected?.Invoke(this, SelectedItem);
            Close();
        }

        /// <summary>
        /// Gives the list and its items the combo box's font and width each time it opens.
        /// </summary>
        protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
        {
            Font = owner.Font;
            int width = Math.Max(0, owner.Width - 2 - Padding.Horizontal);
            foreach (ToolStripItem item in Items)
            {
                // The height is measured with AutoSize on, as a fixed-size item reports its own size.
                item.AutoSize = true;
                int height = item.GetPreferredSize(Size.Empty).Height;
                item.AutoSize = false;
                item.Size = new Size(width, height);
            }
            base.OnOpening(e);
        }
    }
}
