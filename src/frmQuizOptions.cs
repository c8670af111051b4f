/*
 * Builds a fixed-layout quiz options dialog in code and, when the form loads, fills it from the
 * quiz's spreadsheet through the connection and quiz object the caller supplies. The category list
 * is bound to a table the caller provides. Difficulties are the distinct values read from the data
 * sheet. The info label lists the info sheet's first row. After the dialog closes, the SQL methods
 * turn the checked boxes into OR-joined filter text for the caller.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Windows.Forms;

namespace TorbeTro
{
	/// <summary>
	/// The dialog for choosing the categories, difficulties, number of questions and total points
	/// of a quiz
	/// </summary>
	public class frmQuizOptions : Form
	{
		/// <summary>
		/// The caller must set dtCategories, conn and quiz before the form loads, because the Load
		/// handler reads all three.
		/// </summary>
		public DataTable dtCategories;
		public OleDbConnection conn;
		public Quiz quiz;

		/// <summary>
		/// The values of the info sheet's first row (title, banner, ...)
		/// </summary>
		public ArrayList InformationArray;

		public Label lblInfo = new Label();
		public CheckedListBox clbCategories = new CheckedListBox();
		public CheckedListBox clbDifficulty = new CheckedListBox();
		public TextBox txtTotalQuestions = new TextBox();
		public TextBox txtTotalPoints = new TextBox();
		public Button btnOK = new Button();
		public Button btnCancel = new Button();

		public frmQuizOptions()
		{
			this.Text = "Quiz Options";
			this.ClientSize = new Size(400, 300);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			lblInfo.SetBounds(10, 10, 380, 40);
			AddLabel("Categories:", 10, 55);
			clbCategories.SetBounds(10, 75, 185, 120);
			clbCategories.CheckOnClick = true;
			AddLabel("Difficulties:", 205, 55);
			clbDifficulty.SetBounds(205, 75, 185, 120);
			clbDifficulty.CheckOnClick = true;
			AddLabel("Questions:", 10, 213);
			txtTotalQuestions.SetBounds(95, 210, 60, 20);
			txtTotalQuestions.Text = "10";
			AddLabel("Points:", 205, 213);
			txtTotalPoints.SetBounds(290, 210, 60, 20);
			txtTotalPoints.Text = "100";
			btnOK.Text = "OK";
			// With DialogResult set, either button closes a dialog shown with ShowDialog and
			// returns that result.
			btnOK.DialogResult = DialogResult.OK;
			btnOK.SetBounds(230, 260, 75, 25);
			btnCancel.Text = "Cancel";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.SetBounds(315, 260, 75, 25);
			this.AcceptButton = btnOK;
			this.CancelButton = btnCancel;
			this.Controls.AddRange(new Control[] {lblInfo, clbCategories, clbDifficulty, txtTotalQuestions, txtTotalPoints, btnOK, btnCancel});
			// The lists are filled on Load rather than here, so fields assigned after construction
			// are used.
			this.Load += new EventHandler(this.frmQuizOptions_Load);
		}
		private void AddLabel(string text, int x, int y)
		{
			Label lbl = new Label();
			lbl.Text = text;
			lbl.SetBounds(x, y, 85, 20);
			this.Controls.Add(lbl);
		}

		/// <summary>
		/// Lists the categories and the difficulties the data sheet has, and shows the quiz's info
		/// </summary>
		private void frmQuizOptions_Load(object sender, EventArgs e)
		{
			clbCategories.DataSource = dtCategories;
			clbCategories.DisplayMember = "Category_Name";
			DataView dv = quiz.GetTable("SELECT * FROM [data$]", conn).DefaultView;
			dv.Sort = "Difficulty";
			// ToTable(true, ...) keeps one row per value in sorted order, so difficulties 2, 1, 2,
			// 3 are listed as 1, 2, 3.
			foreach(DataRow dr in dv.ToTable(true, "Difficulty").Rows)
				clbDifficulty.Items.Add(dr["Difficulty"]);
			// An array the caller assigned beforehand is kept, and the info sheet is then not
			// queried.
			if(InformationArray == null)
				InformationArray = new ArrayList(quiz.GetTable("SELECT * FROM [info$]", conn).Rows[0].ItemArray);
			foreach(object info in InformationArray)
				lblInfo.Text += info + "\n";
		}

		/// <summary>
		/// Returns the checked items as "Category = 1 OR Category = 3", or "" when none is checked
		/// </summary>
		private string SQLChecked(CheckedListBox clb, string column)
		{
			string sql = "";
			foreach(object item in clb.CheckedItems)
			{
				// Category items are DataRowViews because that list is bound to a DataTable, while
				// difficulty items are the raw values added on Load.
				object value = item is DataRowView ? ((DataRowView)item)[column] : item;
				if(sql != "")
					sql += " OR ";
				// A checked difficulty of 2 alone gives "Difficulty = 2", with no OR.
				sql += column + " = " + Convert.ToInt16(value);
			}
			return sql;
		}
		public string SQLCategory()
		{
			return SQLChecked(clbCategories, "Category");
		}
		public string SQLDifficulty()
		{
			return SQLChecked(clbDifficulty, "Difficulty");
		}
		public ArrayList GetInformationArray()
		{
			// This stays null until Load has run, unless the caller assigned it.
			return InformationArray;
		}
	}
}
