/*
 * Shows a grey hint by putting the hint itself into Text; entering the box clears the hint, and
 * leaving the box empty puts the hint back.
 */
using DORVANIA.Controls;

namespace DORVANIA.FormControls
{
    public partial class FormTextBox : CustomTextBox
    {
        public Color _borderColor;
        public string _waterText;

        #region TextView
        public string WaterMarkText
        {
            get { return _waterText; }
            set
            {
                // Setting the hint replaces whatever the box held and greys it at once.
                _waterText = value; 
                this.Text = _waterText;
                ForeColor = Color.Gray;
            }
        }
        #endregion
        #region EventHandler
        private void OnEnter(object sender, EventArgs e)
        {
            Console.WriteLine("WaterText" + WaterMarkText);
            // Any text equal to the hint counts as the hint, so typing the exact hint text is also
            // cleared on entry.
            if (this.Text == WaterMarkText)
            {
                this.Text = "";
                ForeColor = Color.Black;
            }
        }
        private void OnLeave(object sender, EventArgs e)
        {
            if (this.Text == "")
            {
                this.Text = WaterMarkText;
                ForeColor = Color.Gray;
                PasswordEncode = '\0';
            }
        }

        #endregion
    }
}
