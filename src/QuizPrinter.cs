/*
 * Prints the quiz's questions, each with its correct answer, through a PrintDocument. PrintQuiz
 * resets the starting question and shows the print dialog; Print then calls printDoc_PrintPage
 * once per page, which draws a green title band, the title, the date and the questions from
 * nextQuestion until the bottom margin is near, setting HasMorePages to continue. Write, NextY and
 * Box share the cursor fields, the current PrintPageEventArgs and the font settings, so they work
 * only inside a page event. Settings edits the same page and printer objects the document uses.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

namespace TorbeTro
{
	public class QuizPrinter
    {

        private PageSettings pgSettings = new PageSettings();
        private PrintDocument printDoc = new PrintDocument();
        private PrinterSettings printSettings = new PrinterSettings();

        private string job;
        /// <summary>
        /// Drawing cursor in page units; curYInc is the step NextY takes per line.
        /// </summary>
        public float curY;
        /// <summary>
        /// Left edge used after each line break; 0 means the left margin.
        /// </summary>
        public float curXIndent;
        public float curX, curYInc;
        /// <summary>
        /// Set at the start of each page and read by Write, NextY and Box.
        /// </summary>
        private PrintPageEventArgs pe;
        /// <summary>
        /// pStyle "b" is bold, "u" underline, anything else regular, and is cleared after each
        /// Write; pColor "blue" selects blue, anything else black; pSize zero or less becomes 12.
        /// </summary>
        private string pColor, pStyle;
        private float pSize;

        public Quiz theQuiz;

        /// <summary>
        /// The question that the next page starts with
        /// </summary>
        private int nextQuestion;

        public QuizPrinter()
		{

			this.printDoc.PrintPage += new PrintPageEventHandler(this.printDoc_PrintPage);
            // Replaced by 26 at the start of each page.
            this.curYInc = 25;
            this.pgSettings.Margins.Top = 50;
            this.pgSettings.Margins.Bottom = 50;
            this.pgSettings.Margins.Left = 50;
            this.pgSettings.Margins.Right = 50;
            // The same PageSettings and PrinterSettings objects that Settings() hands to the dialog,
            // so the margins and the printer chosen there apply to printing.
            this.printDoc.DefaultPageSettings = pgSettings;
            this.printDoc.PrinterSettings = printSettings;
		}
		public string getPrinterName()
        {
            return this.printDoc.PrinterSettings.PrinterName;
        }
        /// <summary>
        /// The dialog edits pgSettings and printSettings themselves, which the document also holds.
        /// </summary>
        public void Settings()
        {
            PageSetupDialog pgDialog = new PageSetupDialog();
            pgDialog.PageSettings = this.pgSettings;
            pgDialog.PrinterSettings = this.printSettings;
            pgDialog.AllowOrientation = true;
            pgDialog.AllowMargins = true;
            pgDialog.ShowDialog();
        }
		/// <summary>
		/// Returns true whether the dialog is cancelled or printing fails; a failure only shows a
		/// warning.
		/// </summary>
		public bool PrintQuiz(Quiz q)
        {
            this.theQuiz = q;
            this.nextQuestion = 0;
            PrintDialog pDialog = new PrintDialog();
            pDialog.Document = this.printDoc;
            if (pDialog.ShowDialog() == DialogResult.OK)
            {

                try
                {
                    this.printDoc.Print();
                }catch
                {
                    MessageBox.Show("There was an error while trying to print.  Please make sure the correct printer is selected and available.", "Printing problem", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }


			return true;
		}

        /// <summary>
        /// Moves down one step and returns x to curXIndent, or to the left margin when it is 0.
        /// </summary>
        private void NextY()
        {
            this.curY += this.curYInc;
            if(this.curXIndent == 0)
                this.curX = this.pe.MarginBounds.X;
            else
                this.curX = this.curXIndent;
        }
        /// <summary>
        /// Draws text wrapped to the width left before the right margin, then advances curX by the
        /// drawn width.
        /// </summary>
        private void Write(string text)
        {
            if (this.pSize <= 0)
                this.pSize = 12;
            Font theFont;

            switch (this.pStyle)
            {
                case "b":
                    theFont = new Font("Arial", this.pSize, FontStyle.Bold);
                    break;
                case "u":
                    theFont = new Font("Arial", this.pSize, FontStyle.Underline);
                    break;
                default:
                    theFont = new Font("Arial", this.pSize);
                    break;
            }

            Brush theBrush;
            switch (this.pColor)
            {
                case "blue":
                    theBrush = Brushes.Blue;
                    break;

                default:
                    theBrush = Brushes.Black;
                    break;
            }

            // From the cursor to the right margin, e.g. right 800 and curX 140 give 660.
            int maxWidth = this.pe.MarginBounds.Right - Convert.ToInt16(this.curX);
            SizeF measure = pe.Graphics.MeasureString(text, theFont, maxWidth);

            PointF textLoc;
            RectangleF Rect;
            textLoc = new PointF(this.curX, this.curY);
            Rect = new RectangleF(textLoc, measure);

            pe.Graphics.DrawString(text, theFont, theBrush, Rect);
            this.curX += measure.Width;

            // Wrapped text is taller than its one-line height, so the cursor moves down; NextY is
            // called once however many lines the wrap used.
            if (measure.Height > pe.Graphics.MeasureString(text, theFont).Height)
                this.NextY();

            pStyle = "";
            theFont.Dispose();
        }
        /// <summary>
        /// Fills a band pSize + 5 tall from the cursor to the right margin, 19 units for the
        /// 14-point title, drawn before the title so the text sits on it.
        /// </summary>
        private void Box(Brush theBrush)
        {
            this.pe.Graphics.FillRectangle(theBrush, this.curX, this.curY, this.pe.MarginBounds.Right - this.curX, this.pSize + 5);
        }
        /// <summary>
        /// Draws one page: the title, the date and the questions from nextQuestion on that fit.
        /// HasMorePages asks for another page for the rest.
        /// </summary>
        public void printDoc_PrintPage(object sender, PrintPageEventArgs e)
        {
            try
            {

                this.pe = e;
                this.curY = this.pe.MarginBounds.Y;
                this.curX = this.pe.MarginBounds.X;

                Graphics g = pe.Graphics;
                // Mono places and sizes text on a printer in points, while shapes follow the page unit
                // (hundredths of an inch): in points scaled to hundredths of an inch both agree. Each
                // page gets the previous page's Graphics, so the scale is set afresh.
                if (sender is PrintDocument && Type.GetType("Mono.Runtime") != null)
                {
                    g.PageUnit = GraphicsUnit.Point;
                    g.ResetTransform();
                    g.ScaleTransform(0.72f, 0.72f);
                }
                this.pSize = 14;
                this.pStyle = "b";
                this.curYInc = 26;

                this.Box(Brushes.LightGreen);
                this.Write(this.theQuiz.title);


                this.NextY();
                this.Write("Here are your quiz results from " + DateTime.Now.ToString("M/d/yyyy"));
                this.NextY();
                for (int i = this.nextQuestion; i < this.theQuiz.questions.Count; i++)
                {
                    Question q = (Question)this.theQuiz.questions[i];
                    // correct is 1-based, hence the - 1.
                    Answer a = (Answer)q.answers[q.correct - 1];
                    this.Write("#" + (i + 1));
                    // Labels sit 40 units past the margin and text 30 further, so wrapped lines
                    // continue under the text after NextY.
                    this.curXIndent = this.pe.MarginBounds.X + 40;

                    this.Write("Q:");
                    this.curXIndent += 30;
                    this.Write(q.question);

                    this.curXIndent = this.pe.MarginBounds.X + 40;
                    NextY();
                    this.Write("A:");
                    this.curXIndent += 30;
                    this.Write(a.answer);

                    // Back to 0 so the next "#n" starts at the left margin.
                    this.curXIndent = 0;

                    this.NextY();
                    this.NextY();

                    // The next question starts a new page when its line and its answer's would
                    // pass the bottom margin.
                    if (i + 1 < this.theQuiz.questions.Count && this.curY + 2 * this.curYInc > this.pe.MarginBounds.Bottom)
                    {
                        this.nextQuestion = i + 1;
                        e.HasMorePages = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Appends the exception and time to a text file on the C: drive; the page ends
                // without setting HasMorePages.
                StreamWriter sw = new StreamWriter("c:\\kansched_error.txt", true);
                sw.WriteLine(ex.ToString() + DateTime.Now.ToString());
                sw.Close();
            }

        }


	}
}
