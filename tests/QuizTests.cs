using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using Xunit;

namespace TorbeTro.Tests
{
	public class QuizTests
	{
		/// <summary>
		/// Loads samples/quiz.xls, answering the options dialog through its own controls
		/// </summary>
		public static Quiz Open(int category, int difficulty, string questions, string points)
		{
			Quiz quiz = new Quiz();
			frmQuizOptions dlg = quiz.dlgOptions;
			dlg.Shown += delegate
			{
				dlg.clbCategories.SetItemChecked(category, true);
				if(difficulty >= 0)
					dlg.clbDifficulty.SetItemChecked(difficulty, true);
				dlg.txtTotalQuestions.Text = questions;
				dlg.txtTotalPoints.Text = points;
				dlg.btnOK.PerformClick();
			};
			Assert.True(quiz.LoadFromExcel(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "quiz.xls"), null));
			return quiz;
		}

		/// <summary>
		/// Shows the main window with the quiz loaded, as File > Open Quiz... does
		/// </summary>
		public static QuizHolder Show(Quiz quiz)
		{
			QuizHolder holder = new QuizHolder();
			holder.Show();
			holder.LoadQuiz(quiz);
			return holder;
		}

		[Fact]
		public void OpensTheChosenCategoryIntoTheWindow()
		{
			Quiz quiz = Open(1, -1, "3", "100");
			QuizHolder holder = Show(quiz);
			Assert.Equal("General Knowledge Quiz", holder.lblTitle.Text);
			Assert.Equal(3, quiz.questions.Count);
			foreach(Question q in quiz.questions)
				Assert.Equal(2, q.category);
			Question first = (Question)quiz.questions[0];
			Assert.Contains(first.question, holder.lblQuestion.Text);
		}

		[Fact]
		public void CategoryAndDifficultyTogetherCapTheCount()
		{
			Quiz quiz = Open(0, 0, "10", "100");
			Assert.Equal(2, quiz.questions.Count);
			foreach(Question q in quiz.questions)
				Assert.True(q.category == 1 && q.difficulty == 1);
		}

		[Fact]
		public void AWrongTryCostsPointsAndTheRightOneAnswers()
		{
			QuizHolder holder = Show(Open(0, -1, "2", "120"));
			Question q = (Question)holder.quiz.questions[0];
			int wrong = q.correct == 1 ? 1 : 0;
			holder.rbAnswers[wrong].PerformClick();
			Assert.Equal(1, q.Attempts());
			Assert.False(q.IsAnswered());
			holder.rbAnswers[q.correct - 1].PerformClick();
			holder.rbAnswers[wrong].PerformClick();
			Assert.True(q.IsAnswered());
			Assert.Equal(1, q.Attempts());
			Assert.Equal(2, q.average_tries);
			// 60 points, less a third of them (or all of them with two answers) for the wrong try
			double earned = q.answers.Count == 2 ? 0 : 40;
			Assert.Equal(new double[] {earned, 60}, holder.quiz.GetScore());
			Assert.Equal("Score: " + earned + " of 60", holder.lblScore.Text);
		}

		[Fact]
		public void FinishingShowsTheRankOfTheScoreReached()
		{
			QuizHolder holder = Show(Open(2, -1, "2", "100"));
			// Two wrong tries leave a third of the first question's 50 points, and one wrong try two
			// thirds of the second's
			for(int n = 0; n < 2; n++)
			{
				Question q = (Question)holder.quiz.questions[n];
				Assert.False(holder.quiz.completed);
				for(int i = 2 - n; i >= 0; i--)
					holder.rbAnswers[(q.correct - 1 + i) % 4].PerformClick();
				holder.btnNext.PerformClick();
			}
			Assert.True(holder.quiz.completed);
			Assert.False(holder.btnNext.Enabled);
			Assert.Contains("50 of 100", holder.lblQuestion.Text);
			// 50% is exactly the Score of Apprentice, between Beginner's 0 and Master's 80
			Assert.Equal("Rank: Apprentice", holder.lblScore.Text);
		}

		[Fact]
		public void RestartReloadsTheSameChoicesWithoutTheDialog()
		{
			Quiz quiz = Open(1, -1, "3", "100");
			int shown = 0;
			quiz.dlgOptions.VisibleChanged += delegate
			{
				if(quiz.dlgOptions.Visible)
				{
					shown++;
					quiz.dlgOptions.btnOK.PerformClick();
				}
			};
			QuizHolder holder = Show(quiz);
			holder.rbAnswers[((Question)quiz.questions[0]).correct - 1].PerformClick();
			holder.btnNext.PerformClick();
			holder.menuRestart.PerformClick();
			Assert.Equal(0, shown);
			Assert.Equal(3, quiz.questions.Count);
			Assert.Equal(0, quiz.progress);
			Assert.Equal(new double[] {0, 0}, quiz.GetScore());
			foreach(Question q in quiz.questions)
				Assert.Equal(2, q.category);
		}

		/// <summary>
		/// Prints the next page onto a white bitmap and counts the lines of dark text on it, from
		/// top to bottom
		/// </summary>
		public static int PrintPage(QuizPrinter printer, int height, out bool hasMorePages)
		{
			Bitmap page = new Bitmap(700, height);
			Graphics g = Graphics.FromImage(page);
			g.Clear(Color.White);
			PrintPageEventArgs e = new PrintPageEventArgs(g, new Rectangle(25, 25, 650, height - 50), new Rectangle(0, 0, 700, height), new PageSettings());
			printer.printDoc_PrintPage(printer, e);
			hasMorePages = e.HasMorePages;
			int lines = 0;
			bool inLine = false;
			for(int y = 0; y < page.Height; y++)
			{
				bool ink = false;
				for(int x = 0; x < page.Width && !ink; x++)
					ink = page.GetPixel(x, y).GetBrightness() < 0.3;
				if(ink && !inLine)
					lines++;
				inLine = ink;
			}
			return lines;
		}

		[Fact]
		public void PrintsTheTitleTheDateAndEachQuestionWithItsAnswer()
		{
			QuizPrinter printer = new QuizPrinter();
			printer.theQuiz = Open(1, -1, "3", "100");
			((Question)printer.theQuiz.questions[0]).question = "Which of these, all of them known to most people from their school days, is the right answer to this question?";
			string errorLog = "c:\\kansched_error.txt";
			File.Delete(errorLog);
			bool more;
			// The title, the date, then a question and its answer for each of the three questions,
			// the first question wrapped onto a second line above its answer
			Assert.Equal(9, PrintPage(printer, 450, out more));
			Assert.False(more);
			Assert.False(File.Exists(errorLog));
		}

		[Fact]
		public void QuestionsPastTheBottomMarginGoOnTheNextPage()
		{
			QuizPrinter printer = new QuizPrinter();
			printer.theQuiz = Open(1, -1, "3", "100");
			bool more;
			// Each page has the title and the date; two questions fit on the first, the third goes on
			// the second
			Assert.Equal(6, PrintPage(printer, 280, out more));
			Assert.True(more);
			Assert.Equal(4, PrintPage(printer, 280, out more));
			Assert.False(more);
		}
	}
}
