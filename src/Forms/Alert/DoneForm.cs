/*
 * A borderless white 200 by 110 box with a 32-pixel check icon centred above a bold "Done" label,
 * kept off the taskbar.
 */
namespace DORVANIA.Forms.Alert
{
    /// <summary>
    /// The short "Done" notice that ChildFormHelper.AlertDone shows over the mask for 2 seconds.
    /// </summary>
    public class DoneForm : Form
    {
        private PictureBox donePictureBox;
        private Label doneLabel;

        public DoneForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.donePictureBox = new PictureBox();
            this.doneLabel = new Label();
            this.SuspendLayout();
            // 
            // donePictureBox
            // 
            this.donePictureBox.BackColor = Color.Transparent;
            this.donePictureBox.Image = global::DORVANIA.Properties.Resources.check_circle_fill;
            this.donePictureBox.Location = new Point(84, 20);
            this.donePictureBox.Name = "donePictureBox";
            this.donePictureBox.Size = new Size(32, 32);
            this.donePictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            this.donePictureBox.TabStop = false;
            // 
            // doneLabel
            // 
            this.doneLabel.Font = new Font("Microsoft JhengHei UI", 18F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.doneLabel.ForeColor = Color.FromArgb(51, 51, 51);
            this.doneLabel.Location = new Point(0, 60);
            this.doneLabel.Name = "doneLabel";
            this.doneLabel.Size = new Size(200, 30);
            this.doneLabel.Text = "Done";
            this.doneLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // DoneForm
            // 
            this.BackColor = Color.White;
            this.ClientSize = new Size(200, 110);
            this.Controls.Add(this.doneLabel);
            this.Controls.Add(this.donePictureBox);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "DoneForm";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
    }
}
