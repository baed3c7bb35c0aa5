namespace DORVANIA
{
partial class MainForm
{
/// <summary>
/// Required designer variable.
/// </summary>
private System.ComponentModel.IContainer components = null;

/// <summary>
/// Clean up any resources being used.
/// </summary>
/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
protected override void Dispose(bool disposing)
{
if (disposing && (components != null))
{
components.Dispose();
}
base.Dispose(disposing);
}

#region Windows Form Designer generated code

/// <summary>
/// Required method for Designer support - do not modify
/// the contents of this method with the code editor.
/// </summary>
private void InitializeComponent()
{
System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
this.label9 = new System.Windows.Forms.Label();
this.panel1 = new System.Windows.Forms.Panel();
this.briviLorIndexPanel = new System.Windows.Forms.Panel();
this.iEipictureBox = new System.Windows.Forms.PictureBox();
this.panel1.SuspendLayout();
((System.ComponentModel.ISupportInitialize)(this.iEipictureBox)).BeginInit();
this.SuspendLayout();
// 
// label9
// 
this.label9.AutoSize = true;
this.label9.Location = new System.Drawing.Point(412, 275);
this.label9.Name = "label9";
this.label9.Size = new System.Drawing.Size(0, 15);
this.label9.TabIndex = 20;
// 
// panel1
// 
this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
| System.Windows.Forms.AnchorStyles.Left)));
this.panel1.AutoSize = true;
this.panel1.Controls.Add(this.briviLorIndexPanel);
this.panel1.Controls.Add(this.iEipictureBox);
this.panel1.Location = new System.Drawing.Point(0, 0);
this.panel1.Name = "panel1";
this.panel1.Size = new System.Drawing.Size(677, 502);
this.panel1.TabIndex = 22;
// 
// briviLorIndexPanel
// 
this.briviLorIndexPanel.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
this.briviLorIndexPanel.Location = new System.Drawing.Point(265, 0);
this.briviLorIndexPanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
this.briviLorIndexPanel.MinimumSize = new System.Drawing.Size(1, 1);
this.briviLorIndexPanel.Name = "briviLorIndexPanel";
this.briviLorIndexPanel.Size = new System.Drawing.Size(408, 463);
this.briviLorIndexPanel.TabIndex = 0;
// 
// iEipictureBox
// 
this.iEipictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
this.iEipictureBox.Image = ((System.Drawing.Image)(resources.GetObject("iEipictureBox.Image")));
this.iEipictureBox.Location = new System.Drawing.Point(0, 0);
this.iEipictureBox.Name = "iEipictureBox";
this.iEipictureBox.Size = new System.Drawing.Size(677, 502);
this.iEipictureBox.TabIndex = 0;
this.iEipictureBox.TabStop = false;
// 
// MainForm
// 
this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
this.AutoSize = true;
this.BackColor = System.Drawing.SystemColors.ControlLightLight;
this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
this.ClientSize = new System.Drawing.Size(671, 463);
this.Controls.Add(this.panel1);
this.Controls.Add(this.label9);
this.MaximizeBox = false;
this.MinimizeBox = false;
this.MinimumSize = new System.Drawing.Size(687, 502);
this.Name = "MainForm";
this.Load += new System.EventHandler(this.Form1_Load);
this.panel1.ResumeLayout(false);
((System.ComponentModel.ISupportInitialize)(this.iEipictureBox)).EndInit();
this.ResumeLayout(false);
this.PerformLayout();

}

#endregion
internal System.Windows.Forms.Label label9;
internal System.Windows.Forms.Label connectDeviceLabel;
internal System.Windows.Forms.Label comPortLabel;
internal FormControls.FormComboBox deviceComboBox;
internal Controls.CustomImageButton refreshCOMButton;
internal System.Windows.Forms.Label productIdLabel;
internal System.Windows.Forms.Label displayLabel;
internal System.Windows.Forms.Label colorLabel;
internal System.Windows.Forms.Label PasswordLabel;
internal System.Windows.Forms.PictureBox PasswordButton;
internal FormControls.FormTextBox PasswordTextBox;
internal System.Windows.Forms.Label errorMessageLabel;
internal FormControls.FillButton ConnectButton;
internal System.Windows.Forms.Panel Line;
internal System.Windows.Forms.Panel panel1;
internal System.Windows.Forms.PictureBox iEipictureBox;
internal System.Windows.Forms.Panel briviLorIndexPanel;
internal System.Windows.Forms.Label label1;
}
}
