using System;
using System.IO;
using TorbeTro;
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

		[Fact]
		public void OpensTheChosenCategoryIntoTheWindow()
		{
			Quiz quiz = Open(1, -1, "3", "100");
			QuizHolder holder = new QuizHolder();
			holder.LoadQuiz(quiz);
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
	}
}
