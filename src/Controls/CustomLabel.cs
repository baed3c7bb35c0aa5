/*
 * Label that draws its own text with wrapping at single characters, up to seven lines, ending with
 * an ellipsis. It grows a substring one character at a time and measures both that substring and
 * the substring plus the next character against the width. When either is too wide, it draws the
 * part that fits and starts the next line one character back. Each new line is placed lower by the
 * line's measured height plus LineSpacing, minus 4 pixels.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace DORVANIA.Controls
{
    public class CustomLabel: Label
    {
        /// <summary>
        /// Once this many lines are full, wrapping stops and the text is cut with an ellipsis.
        /// </summary>
        private const int MaxLines = 7;
        public float LineSpacing { get; set; } = 2f;

        protected override void OnPaint(PaintEventArgs e)
        {
            int line = 1;
            int start = 0;
            int yPos = 0;

            using (Graphics g = this.CreateGraphics())
            {

                for (int i = 1; i <= this.Text.Length; i++)
                {

                    string substr = this.Text.Substring(start, i - start);
                    SizeF size = g.MeasureString(substr, this.Font);

                    bool nextCharOverflows = false;

                    if (i < this.Text.Length)
                    {
                        String s = substr + this.Text[i].ToString();
                        SizeF nextSize = g.MeasureString(s, this.Font);

                        if (nextSize.Width > this.Width)
                            nextCharOverflows = true;
                    }

                    // Example: if Width fits "abc" but not "abcd", at i=3 the look-ahead
                    // overflows, "ab" is drawn and the next line starts at "c".
                    if (size.Width > this.Width | nextCharOverflows)
                    {

                        if (line == MaxLines)
                        {

                            // On the last allowed line the final three characters become "..." and
                            // painting stops, so any later text is never drawn.
                            substr = substr.Substring(0, substr.Length - 3) + "...";
                            TextRenderer.DrawText(e.Graphics, substr, this.Font, new Point(0, yPos), this.ForeColor);
                            return;
                        }

                        TextRenderer.DrawText(e.Graphics, substr.Substring(0, substr.Length - 1), this.Font, new Point(0, yPos), this.ForeColor);
                        start = i - 1;
                        line++;
                        // With a measured height of 15 and the default spacing of 2, the next line
                        // moves down 15+2-4 = 13 pixels.
                        yPos += (int)size.Height + (int)LineSpacing - 4;
                    }

                    // At the end of the text, the substring still pending is drawn at the current
                    // yPos.
                    if (i == this.Text.Length)
                    {
                        TextRenderer.DrawText(e.Graphics, substr, this.Font, new Point(0, yPos), this.ForeColor);

                    }
                }
            }
        }
    }
}
