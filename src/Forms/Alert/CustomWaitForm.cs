/*
 * Builds a borderless white notice of 200 by 136 in code, with a zoomed loading animation centred
 * above two centred captions.
 */
namespace DORVANIA.Forms.Alert
{
    /// <summary>
    /// The loading notice that ChildFormHelper.AlertLoading shows over the mask while the device
    /// or the converter works.
    /// </summary>
    public class CustomWaitForm : Form
    {
        private PictureBox loadingPictureBox;
        private Label loadingLabel;
        private Label waitLabel;

        public CustomWaitForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.loadingPictureBox = new PictureBox();
            this.loadingLabel = new Label();
            this.waitLabel = new Label();
            this.SuspendLayout();
            // 
            // loadingPictureBox
            // 
            this.loadingPictureBox.BackColor = Color.Transparent;
            this.loadingPictureBox.Image = global::DORVANIA.Properties.Resources.LoadingAnimationGif;
            this.loadingPictureBox.Location = new Point(76, 16);
            this.loadingPictureBox.Name = "loadingPictureBox";
            this.loadingPictureBox.Size = new Size(48, 48);
            this.loadingPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            this.loadingPictureBox.TabStop = false;
            // 
            // loadingLabel
            // 
            this.loadingLabel.Font = new Font("Microsoft JhengHei UI", 18F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.loadingLabel.ForeColor = Color.FromArgb(51, 51, 51);
            this.loadingLabel.Location = new Point(0, 72);
            this.loadingLabel.Name = "loadingLabel";
            this.loadingLabel.Size = new Size(200, 26);
            this.loadingLabel.Text = "Loading...";
            this.loadingLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // waitLabel
            // 
            this.waitLabel.Font = new Font("微软雅黑", 10F, FontStyle.Regular, GraphicsUnit.Point);
            this.waitLabel.ForeColor = Color.FromArgb(51, 51, 51);
            this.waitLabel.Location = new Point(0, 100);
            this.waitLabel.Name = "waitLabel";
            this.waitLabel.Size = new Size(200, 22);
            this.waitLabel.Text = "Please wait";
            this.waitLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // CustomWaitForm
            // 
            this.BackColor = Color.White;
            this.ClientSize = new Size(200, 136);
            this.Controls.Add(this.waitLabel);
            this.Controls.Add(this.loadingLabel);
            this.Controls.Add(this.loadingPictureBox);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "CustomWaitForm";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
    }
}
