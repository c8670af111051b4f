using System;
using System.Drawing;
using System.Windows.Forms;

namespace TorbeTro
{
	/// <summary>
	/// The main window: opens a quiz and shows its questions one at a time
	/// </summary>
	public class QuizHolder : Form
	{
		public Quiz quiz;
		public Label lblTitle = new Label();
		public Label lblQuestion = new Label();
		public RadioButton[] rbAnswers = new RadioButton[4];

		public QuizHolder()
		{
			this.Text = "Quiz";
			this.ClientSize = new Size(500, 330);
			MenuItem menuFile = new MenuItem("&File");
			menuFile.MenuItems.Add("&Open Quiz...", new EventHandler(this.menuOpen_Click));
			menuFile.MenuItems.Add("E&xit", new EventHandler(this.menuExit_Click));
			this.Menu = new MainMenu(new MenuItem[] {menuFile});

			lblTitle.SetBounds(10, 10, 480, 30);
			lblTitle.Font = new Font(this.Font.FontFamily, 14, FontStyle.Bold);
			lblQuestion.SetBounds(10, 50, 480, 45);
			this.Controls.AddRange(new Control[] {lblTitle, lblQuestion});
			for(int i = 0; i < rbAnswers.Length; i++)
			{
				rbAnswers[i] = new RadioButton();
				rbAnswers[i].SetBounds(20, 100 + i * 30, 460, 25);
				rbAnswers[i].Visible = false;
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
			this.Text = q.title;
			lblTitle.Text = q.title;
			ShowQuestion();
		}

		/// <summary>
		/// Draws the current question and its answers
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
		}

		private void menuOpen_Click(object sender, EventArgs e)
		{
			new Quiz().Load(this);
		}
		private void menuExit_Click(object sender, EventArgs e)
		{
			this.Close();
		}
	}
}
