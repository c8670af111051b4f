using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace TorbeTro
{
	/// <summary>
	/// The main window: opens a quiz, shows its questions one at a time and keeps the score
	/// </summary>
	public class QuizHolder : Form
	{
		public Quiz quiz;
		public Label lblTitle = new Label();
		public Label lblQuestion = new Label();
		public RadioButton[] rbAnswers = new RadioButton[4];
		public Label lblScore = new Label();
		public Button btnNext = new Button();
		public MenuItem menuRestart, menuPrint;
		public StatusBar statusBar = new StatusBar();

		/// <summary>
		/// One printer for the window's life, so its page handler is hooked once
		/// </summary>
		public QuizPrinter printer = new QuizPrinter();

		public QuizHolder()
		{
			this.Text = "Quiz";
			this.ClientSize = new Size(500, 330);
			// At 10 points Mono draws the strike-out of a wrong answer; at its default 8.25 it does not
			this.Font = new Font(this.Font.FontFamily, 10);
			MenuItem menuFile = new MenuItem("&File");
			menuFile.MenuItems.Add("&Open Quiz...", new EventHandler(this.menuOpen_Click));
			menuRestart = menuFile.MenuItems.Add("&Restart Quiz", new EventHandler(this.menuRestart_Click));
			menuFile.MenuItems.Add("Page Set&up...", new EventHandler(this.menuPageSetup_Click));
			menuPrint = menuFile.MenuItems.Add("&Print Results...", new EventHandler(this.menuPrint_Click));
			menuRestart.Enabled = menuPrint.Enabled = false;
			menuFile.MenuItems.Add("E&xit", new EventHandler(this.menuExit_Click));
			this.Menu = new MainMenu(new MenuItem[] {menuFile});

			lblTitle.SetBounds(10, 10, 480, 30);
			lblTitle.Font = new Font(this.Font.FontFamily, 14, FontStyle.Bold);
			lblQuestion.SetBounds(10, 50, 480, 45);
			lblScore.SetBounds(10, 230, 380, 45);
			btnNext.Text = "Next";
			btnNext.SetBounds(400, 230, 90, 28);
			btnNext.Enabled = false;
			btnNext.Click += new EventHandler(this.btnNext_Click);
			statusBar.Text = "Printer: " + printer.getPrinterName();
			this.Controls.AddRange(new Control[] {lblTitle, lblQuestion, lblScore, btnNext, statusBar});
			for(int i = 0; i < rbAnswers.Length; i++)
			{
				rbAnswers[i] = new RadioButton();
				rbAnswers[i].SetBounds(20, 100 + i * 30, 460, 25);
				rbAnswers[i].Visible = false;
				rbAnswers[i].Click += new EventHandler(this.rbAnswer_Click);
				this.Controls.Add(rbAnswers[i]);
			}
		}

		[STAThread]
		static void Main()
		{
			Application.Run(new QuizHolder());
		}

		/// <summary>
		/// Shows a loaded quiz from its first question
		/// </summary>
		public void LoadQuiz(Quiz q)
		{
			this.quiz = q;
			q.progress = 0;
			q.completed = false;
			this.Text = q.title;
			lblTitle.Text = q.title;
			menuRestart.Enabled = menuPrint.Enabled = true;
			btnNext.Enabled = true;
			ShowQuestion();
		}

		/// <summary>
		/// Draws the current question, its answers and the score so far
		/// </summary>
		public void ShowQuestion()
		{
			Question q = (Question)quiz.questions[quiz.progress];
			lblQuestion.Text = (quiz.progress + 1) + ". " + q.question;
			for(int i = 0; i < rbAnswers.Length; i++)
			{
				// SetRadioButton shows only the answers the question has
				rbAnswers[i].Visible = false;
				q.SetRadioButton(rbAnswers[i], i);
			}
			double[] score = quiz.GetScore();
			lblScore.Text = "Score: " + Math.Round(score[0], 1) + " of " + score[1];
		}

		/// <summary>
		/// Returns the rank of the highest Score not above the percentage, or "" below them all.
		/// The empty entries of blank rank rows are skipped.
		/// </summary>
		private string GetRank(double percent)
		{
			string rank = "";
			double best = double.MinValue;
			foreach(ArrayList rankitem in quiz.Ranks)
			{
				if(rankitem.Count == 0)
					continue;
				double score = Convert.ToDouble(rankitem[0]);
				if(score <= percent && score >= best)
				{
					best = score;
					rank = rankitem[1].ToString();
				}
			}
			return rank;
		}

		/// <summary>
		/// A wrong answer counts as a try; the right one answers the question
		/// </summary>
		private void rbAnswer_Click(object sender, EventArgs e)
		{
			Question q = (Question)quiz.questions[quiz.progress];
			if(q.IsAnswered())
				return;
			int index = Array.IndexOf(rbAnswers, sender);
			Answer a = (Answer)q.answers[index];
			if(index + 1 == q.correct)
			{
				a.status = 2;
				q.UpdateStats();
			}
			else
				a.status = 1;
			ShowQuestion();
		}

		/// <summary>
		/// Goes to the next question, or after the last one shows the final score and the rank
		/// </summary>
		private void btnNext_Click(object sender, EventArgs e)
		{
			quiz.progress++;
			if(quiz.progress < quiz.questions.Count)
			{
				ShowQuestion();
				return;
			}
			quiz.completed = true;
			btnNext.Enabled = false;
			foreach(RadioButton rb in rbAnswers)
				rb.Visible = false;
			double[] score = quiz.GetScore();
			// The rank goes by the score as shown, so thirds that add up to 49.999... count as 50
			double shown = Math.Round(score[0], 1);
			lblQuestion.Text = "Quiz completed. Final score: " + shown + " of " + score[1];
			lblScore.Text = "Rank: " + GetRank(shown * 100 / score[1]);
		}

		private void menuOpen_Click(object sender, EventArgs e)
		{
			new Quiz().Load(this);
		}
		private void menuRestart_Click(object sender, EventArgs e)
		{
			quiz.restarted = true;
			quiz.ReloadQuiz(this);
		}
		private void menuPageSetup_Click(object sender, EventArgs e)
		{
			printer.Settings();
		}
		private void menuPrint_Click(object sender, EventArgs e)
		{
			printer.PrintQuiz(quiz);
			statusBar.Text = "Printer: " + printer.getPrinterName();
		}
		private void menuExit_Click(object sender, EventArgs e)
		{
			this.Close();
		}
	}
}
