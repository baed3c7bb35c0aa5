namespace DORVANIA.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Windows.Forms;

    [System.ComponentModel.DefaultProperty("Items")]
    public class CustomComboBox: CustomControl
    {
	#region Members
	public CustomDropControl customDropDown;
	/// <summary>
	/// Selection state lives in customDropDown, and this control only forwards to it.
	/// </summary>
	public			 int		 SelectedIndex {
		get { return customDropDown.SelectedIndex; }
		set { customDropDown.SelectedIndex = value; }
	}


	public string SelectedText {
		get { return customDropDown.SelectedText; }
		set { customDropDown.SelectedText = value; }
	}

	public ToolStripItemCollection Items {
		get { return customDropDown.Items; }
	}


	/// <summary>
	/// This hides Control.ForeColor, so a setter called through a Control reference changes the
	/// base colour, not this field.
	/// </summary>
	public Color ForeColor {
		get { return this.foreColor; }
		set {
			this.foreColor = value;
			this.Invalidate();
		}
	}
	public Color FillColor {
		get { return this.fillColor; }
		set {
			fillColor = value;
			this.Invalidate();
		}
	}

	/// <summary>
	/// Gets or Sets the drop down  list background color when part of the menu is in hover state.
	/// </summary>
	public Color HoverDropDownFillColor {
		get { return customDropDown.hoverdropdownfillColor; }
		set {
			customDropDown.hoverdropdownfillColor = value;
			this.Invalidate();
		}
	}
	/// <summary>
	/// Gets or Sets the drop down  list foreground color when part of the menu is in hover state.
	/// </summary>
	public Color HoverDropDownForeColor {
		get { return customDropDown.hoverdropdownforeColor; }
		set {
			customDropDown.hoverdropdownforeColor = value;
			this.Invalidate();
		}
	}
	/// <summary>
	/// Gets or Sets the drop down list background color when the menu as been selected.
	/// </summary>
	public Color SelectedDropDownFillColor {
		get { return customDropDown.selecteddropdownfillColor; }
		set {
			customDropDown.selecteddropdownfillColor = value;
			this.Invalidate();
		}
	}
	/// <summary>
	/// Gets or Sets the drop dowm list foreground color when the drop donw menu has been selected.
	/// </summary>
	public Color SelectedDropDownForeColor {
		get { return customDropDown.selecteddropdownforeColor; }
		set {
			customDropDown.selecteddropdownforeColor = value;
			this.Invalidate();
		}
	}


	#region Events
	public event EventHandler SelectedIndexChanged;

	public new delegate void ItemSelectedEventHandler(object sender, string selectedItem);
	public event ItemSelectedEventHandler ItemSelected;
	#endregion

	public object SelectedItem {
		get { return customDropDown.SelectedItem; }
		set { customDropDown.SelectedItem = value; }

	}


	private System.Drawing.Point parentFormLocation;


	private Color rectangleColor = Color.Red;
	private System.Windows.Forms.Cursor editCursor;


	public bool isDropDownOpen = false;
	private bool isMouseDown = false;

	public Color foreColor = Color.Black;
	public Color hoverdropdownfillColor = Color.Empty;
	public Color hoverdropdownforeColor = Color.Empty;
	public Color selecteddropdownfillColor = Color.Empty;
	public Color selecteddropdownforeColor = Color.Empty;


	public Color fillColor = Color.White;


	private System.ComponentModel.IContainer components = null;
	#endregion

	public CustomComboBox()
	{
		this.InitializeComponent();
		SetStyleFlags(true, true, false);

		this.editCursor = System.Windows.Forms.Cursors.Hand;

		customDropDown = new CustomDropControl(this);
		customDropDown.Renderer = new CustomToolStripRenderer(customDropDown);
		customDropDown.ItemSelected += new CustomDropControl.ItemSelectedEventHandler(CustomDropDown_ItemSelected);
		customDropDown.SelectedIndexChanged += new EventHandler(Box_SelectedIndexChanged);
		customDropDown.Closing += new ToolStripDropDownClosingEventHandler(CustomComboBox_Closing);
		this.customDropDown.Invalidate();
	}

	private void CustomDropDown_ItemSelected(object sender, object selectedItem)
	{

	}

	private void CustomComboBox_Closing(object sender, object selectedItem)
	{
		// Closing fires for every close, including an item pick, so the flag stays in step and the
		// next click opens the list again.
		isDropDownOpen = false;
	}

	/// <summary>
	/// Adds an Item to the drop down menu
	/// </summary>
	/// <param name="itemText">The item text</param>
	public void AddItem(string itemText)
	{
		customDropDown.AddItem(itemText);
	}

	/// <summary>
	/// Fires when the control is clicked, shows the drop down menu
	/// </summary>
	/// <param name="e"></param>
	protected override void OnClick(EventArgs e)
	{
		base.OnClick(e);
		// A click toggles the list: it opens when closed and closes when open.
		if (!isDropDownOpen)
		{
			isDropDownOpen = true;

			// Opens the list just below the box, one pixel in from its left edge.
			customDropDown.Show(this, 1, this.Height);
		}
		else
		{
			isDropDownOpen = false;
			customDropDown.Close();

		}
	}

	/// <summary>
	/// Fires when the control loses focus. Closes the drop down menu.
	/// </summary>
	/// <param name="e"></param>
	protected override void OnLostFocus(EventArgs e)
	{
		base.OnLostFocus(e);
		if (this.isDropDownOpen)
		{
			this.isDropDownOpen = false;
			customDropDown.Close();

		}
	}

	protected override void OnCursorChanged(EventArgs e)
	  {
		base.OnCursorChanged(e);
		// Every cursor change is replaced with the hand cursor, so the IBeam set in
		// InitializeComponent does not stay.
		this.Cursor = Cursors.Hand;
	   }

	/// <summary>
	/// Overrides the default OnPait method. 
	/// Draws a drop down menu at the far right of the control.
	/// </summary>
	/// <param name="e"></param>
	protected override void OnPaint(PaintEventArgs e)
	{

		base.OnPaint(e);

		// The relative path is resolved against the process's current directory. The image is
		// released after the paint, so the file is not held open.
		using Image image = System.Drawing.Image.FromFile("images\\dropdown.png");
		if (image != null)
		{
			Rectangle rect = this.ClientRectangle;
			int cellHeight = 30;
			// For the default 250x39 client area this gives a 30-wide cell at x 219, y (39 - 30) /
			// 2 - 3 = 1, height 37.
			Rectangle myRect = new Rectangle(rect.Right - cellHeight-1,
				(rect.Height - cellHeight) / 2 - 3, cellHeight, this.Height - 2);
			Color r = rectangleColor;

			using (Brush brush = new SolidBrush(Color.Transparent))
			{
				e.Graphics.FillRectangle(brush, myRect);
			}
			int x, y;
			// With the default 250-wide control and cellHeight 30, x is 250 - 16 - 30 + 3 plus the
			// system scroll-bar width, so a 17-pixel width gives 224. y centres the 16x16 icon:
			// (39 - 16) / 2 = 11, rounded down.
			x = this.Width - 16 - cellHeight + SystemInformation.VerticalScrollBarWidth + 3;
			y = (this.Height - 16) / 2;
			e.Graphics.DrawImage(image, x, y, 16, 16);
		}
	}

	private void CustomDropDown_LocationChanged(object sender, EventArgs e)
	{
		parentFormLocation = this.ParentForm.Location;
		int x = this.Location.X - parentFormLocation.X;
		int y = this.Location.Y - parentFormLocation.Y + this.Height;

		customDropDown.Location = new Point(x, y);
	}


	/// <summary>
	/// Fires when the selection is changed. 
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void Box_SelectedIndexChanged(object sender, EventArgs e)
	{
		// Text is updated before the event is raised, so handlers read the new text. SelectedItem
		// must not be null when the index changes.
		this.Text = this.customDropDown.SelectedItem.ToString();
		if (SelectedIndexChanged != null)
		{
			SelectedIndexChanged(this, e);
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		// The drop-down is a window of its own, not a child control, so it is released here.
		if (disposing)
		{
			customDropDown.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.SuspendLayout();
		this.Cursor = System.Windows.Forms.Cursors.IBeam;
		this.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
		this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
		this.Size = new System.Drawing.Size(250, 39);
		this.ResumeLayout(false);

	}
}
}
