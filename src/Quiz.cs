/*
 * Loads a quiz from an Excel workbook through the Jet OLE DB provider and scores it. LoadFromExcel
 * reads the categories and ranks sheets and shows frmQuizOptions to collect the category and
 * difficulty filters, question count and point total; when restarted is set it skips the dialog
 * and reuses the values from the earlier load. It then reads the title from the info sheet and the
 * questions from the data sheet, shuffles them and keeps the first numQuestions as Question
 * objects. Load and ReloadQuiz give the quiz to a QuizHolder only when loading succeeds. Scores
 * come from each Answer's status, read through Attempts, Score and GetScore.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Collections;
using System.IO;

namespace TorbeTro
{
	public class Quiz
	{
		/// <summary>
		/// Taken from the Quiz_Title cell of the info sheet's first row; QuizPrinter prints it as
		/// the page heading.
		/// </summary>
		public string title;

        /// <summary>
        /// Opened by LoadFromExcel and also handed to the options dialog; closed and disposed
        /// before a successful or cancelled load returns.
        /// </summary>
        public OleDbConnection conn;

		/// <summary>
		/// Contains the dialog for choosing your options
		/// </summary>
		public frmQuizOptions dlgOptions = new frmQuizOptions();

		/// <summary>
		/// Opens the file dialog and such
		/// </summary>
		public OpenFileDialog openFile = new OpenFileDialog();

        /// <summary>
        /// Set at the start of every LoadFromExcel call, even one that later fails, and reopened by
        /// ReloadQuiz.
        /// </summary>
        public string QuizFilename;
        public int progress;
        public bool completed;

		/// <summary>
		/// Holds all the questions for the quiz
		/// </summary>
		public ArrayList questions = new ArrayList();

		/// <summary>
		/// Stores the ranks of the quiz
		/// </summary>
		public ArrayList Ranks = new ArrayList();

		/// <summary>
		/// Stores the information of the quiz (Banner, image, etc)
		/// </summary>
		public ArrayList InfoArray = new ArrayList();

        /// <summary>
        /// SQL condition fragments from the options dialog, placed in the WHERE clause of the data
        /// sheet query; an empty string adds no filter.
        /// </summary>
        public string sqlCategories;
        public string sqlDifficulty;
        /// <summary>
        /// Requested count: values of zero or less become 10, and the count is capped at the rows
        /// the filters return.
        /// </summary>
        public int numQuestions;
        /// <summary>
        /// Total points split evenly across the questions; zero or less becomes 100.
        /// </summary>
        public int maxPoints;
        /// <summary>
        /// When true, LoadFromExcel treats the options as accepted without showing the dialog and
        /// keeps the filters, counts and InfoArray from the previous load.
        /// </summary>
        public bool restarted;

		public Quiz()
		{
		}

		/// <summary>
		/// Loads a quiz 
		/// </summary>
		public void Load(QuizHolder quiz)
		{
			openFile.Filter = "Excel Quiz file|*.xls";
			DialogResult dr = openFile.ShowDialog();
			if(dr == DialogResult.OK && openFile.CheckFileExists)
			{
				if(LoadFromExcel(openFile.FileName, null))
					quiz.LoadQuiz(this);
			}
		}
        /// <summary>
        /// Loads the same file again; with restarted set no dialog appears, so the same filters
        /// give a freshly shuffled set of questions.
        /// </summary>
        public void ReloadQuiz(QuizHolder qh)
        {
            if (this.LoadFromExcel(QuizFilename, null))
                qh.LoadQuiz(this);
        }

		/// <summary>
		/// Loads the quiz questions, ranks and info from an Excel file
		/// </summary>
		/// <param name="filename"></param>
		/// <param name="infoarray"></param>
		/// <returns></returns>
		public bool LoadFromExcel(string filename, ArrayList infoarray)
		{
            
			try 
			{
				bool ret = false;
                this.QuizFilename = filename;
                // HDR=Yes makes each sheet's first row the column names (Question, Answer1,
                // Rank...), and IMEX=1 reads mixed-type columns as text; sheets are then queried
                // by name as [name$].
                string connStr = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + filename + @";Extended Properties=""Excel 8.0;HDR=Yes;IMEX=1;""";
                this.conn = new OleDbConnection(connStr);
                this.conn.Open();

				// Get the Categories
				DataTable dt_categories = GetTable("SELECT * FROM [categories$]", conn);
				// Read now but turned into Ranks only after the options are accepted.
				DataTable dt_ranks = GetTable("SELECT * FROM [ranks$]", conn);

				//Prepare the options dialog and get the categories
				dlgOptions.dtCategories = dt_categories;
                dlgOptions.conn = this.conn;
                dlgOptions.quiz = this;

                if (infoarray != null)
                    dlgOptions.InformationArray = infoarray;
                else
                    dlgOptions.InformationArray = null;

                DialogResult drOptions = DialogResult.None;
                // A restart skips the dialog, so the fields below keep their values from the last
                // accepted dialog.
                if (this.restarted)
                {
                    drOptions = DialogResult.OK;
                }
                else
                {
                    drOptions = dlgOptions.ShowDialog();                  
                    
                    if (drOptions == DialogResult.OK)
                    {
                        sqlCategories = dlgOptions.SQLCategory();
                        sqlDifficulty = dlgOptions.SQLDifficulty();
                        // Convert.ToInt16 throws on non-numeric or out-of-range text; the catch
                        // below then shows the error and the load returns false.
                        numQuestions = Convert.ToInt16(dlgOptions.txtTotalQuestions.Text);
                        maxPoints = Convert.ToInt16(dlgOptions.txtTotalPoints.Text);
                        InfoArray = dlgOptions.GetInformationArray();
                    }
                }
				if(drOptions == DialogResult.OK)
				{

					this.Ranks = this.LoadRanks(dt_ranks);
					

					DataTable dt_info = GetTable("SELECT * FROM [info$]", conn);
                    title = dt_info.Rows[0]["Quiz_Title"].ToString();

					// With category fragment A and difficulty fragment B this gives " WHERE (A)
					// AND (B)"; with only B it gives " WHERE B".
					string sqlWhere = "";

					if(sqlCategories != "")
					{
						sqlWhere = " WHERE (" + sqlCategories + ")";
					}
					if(sqlDifficulty != "")
					{
						if(sqlWhere  == "")
							sqlWhere = " WHERE " + sqlDifficulty;
						else
							sqlWhere += " AND (" + sqlDifficulty + ")";
					}
					if(numQuestions <= 0)
						numQuestions = 10;
					if(maxPoints <= 0)
						maxPoints = 100;

					DataTable dt_data = GetTable("SELECT * FROM [data$]" + sqlWhere, conn);
					// Shuffling before taking the first numQuestions rows picks a random subset;
					// an empty result throws during the shuffle and ends in the catch.
					dt_data = shuffleTable(dt_data);
					// For example 10 requested but only 7 matching rows gives 7 questions.
					if(dt_data.Rows.Count < numQuestions)
						numQuestions = dt_data.Rows.Count;

                    // 2 questions minimal
                    if (numQuestions < 2)
                    {
                        // Fewer than two questions ends the load with false, so no holder receives
                        // the quiz.
                        System.Windows.Forms.MessageBox.Show("Sorry, the quiz must have more than one question.  Please load the quiz again", "Not enough questions for full quiz", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        conn.Close();
                        return false;
                    }

					// A second load into this quiz replaces the questions of the first.
					questions.Clear();
					for(int i = 0; i < numQuestions; i++)
					{
						DataRow dr = dt_data.Rows[i];
						// A blank Question cell skips the row but still uses one of the
						// numQuestions slots, so 10 rows with one blank yield 9 questions.
						if(dr["Question"].ToString() != "")
						{
							Question q = new Question();
							q.category = Convert.ToInt16(dr["Category"]);
							q.difficulty = Convert.ToInt16(dr["Difficulty"]);
							q.question = dr["Question"].ToString();
							// Blank answer cells are skipped, so later answers move up a position;
							// correct is read as a 1-based position in this compacted list.
							if(dr["Answer1"].ToString() != "")
							{
								Answer a = new Answer(dr["Answer1"].ToString());
								q.answers.Add(a);
							}
							if(dr["Answer2"].ToString() != "")
							{
								Answer a = new Answer(dr["Answer2"].ToString());
								q.answers.Add(a);
							}
							if(dr["Answer3"].ToString() != "")
							{
								Answer a = new Answer(dr["Answer3"].ToString());
								q.answers.Add(a);
							}
							if(dr["Answer4"].ToString() != "")
							{
								Answer a = new Answer(dr["Answer4"].ToString());
								q.answers.Add(a);
							}
							q.correct = Convert.ToInt16(dr["CorrectAnswer"]);
							// Integer division: 100 points over 7 questions gives 14 each, 98 in
							// total.
							q.maxscore = maxPoints / numQuestions;

							questions.Add(q.Copy());
						}
					}
					ret = true;
                        

				}
                // Reached both after loading and after a cancelled dialog; in the cancelled case
                // ret is still false.
                conn.Close();
                conn.Dispose();	

				return ret;

			}
			catch (Exception ex)
            {
                MessageBox.Show("Error opening the Excel quiz file.  Please make sure this file is in the proper format for the QuizMaster" + ex.ToString(), "Error Opening Excel File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (this.conn != null)
                    this.conn.Close();
                return false;
            }
		}

        /// <summary>
        /// Runs the query on the given open connection and returns its rows in a new DataTable.
        /// </summary>
        public DataTable GetTable(String sql, OleDbConnection c)
        {
            OleDbDataAdapter da = new OleDbDataAdapter(sql, c);
            DataTable dtbl = new DataTable();
            da.Fill(dtbl);
            return dtbl;
        }
		public  void WriteResults()
		{
		}

		/// <summary>
		/// Returns {earned, possible}, counting only questions with a wrong try or a correct
		/// answer. Example: maxscore 14 and 4 answers, one wrong try then correct gives 14 - 14/3 ≈
		/// 9.33; an untouched second question adds nothing, so the result is {9.33, 14}.
		/// </summary>
		public double[] GetScore()
		{
			//return the score
			double totalscore = 0;
			double questionscore = 0;
			for(int i = 0; i < questions.Count; i++)
			{
				Question q = (Question)questions[i];

				// Only count scored answers
				if(q.Attempts() != 0 || q.IsAnswered())
				{
					totalscore += q.maxscore;
					questionscore += q.Score();
				}


			}
			double[] scores = new double[2];
			scores[0] = questionscore;
			scores[1] = totalscore;
			return scores;
		}

        /// <summary>
        /// Shuffles a given DataTable
        /// </summary>
        /// <param name="inputTable">DataTable to shuffle</param>
        /// <returns>Shuffled DataTable</returns>
        public static DataTable shuffleTable(DataTable inputTable)
        {
            // Three moves per row, so 10 rows get 30 random moves.
            return shuffleTable(inputTable, inputTable.Rows.Count * 3);
        }

        /// <summary>
        /// Shuffles a given DataTable
        /// </summary>
        /// <param name="inputTable">DataTable to shuffle</param>
        /// <returns>Shuffled DataTable</returns>
        public static DataTable shuffleTable(DataTable inputTable, int shuffleIterations)
        {
            System.Random r = new System.Random();
            int remove;
            for (int i = 0; i < shuffleIterations; i++)
            {
                // Any row, the last one too. An empty table has no row to move, which throws.
                remove = r.Next(0, inputTable.Rows.Count);
                // Appends a copy of a random row and deletes the original, so the row count is
                // unchanged; picking the last row leaves the order as it was.
                inputTable.Rows.Add(inputTable.Rows[remove].ItemArray);
                inputTable.Rows.RemoveAt(remove);
            }
            return inputTable;
        }
		/// <summary>
		/// Each entry is an ArrayList of the raw Score and Rank cell values, in sheet order.
		/// </summary>
		public ArrayList LoadRanks(DataTable dt)
		{
			ArrayList rankholder = new ArrayList();
			for(int i = 0; i < dt.Rows.Count; i++)
			{
				ArrayList rankitem = new ArrayList();
				DataRow dr = dt.Rows[i];
				// Every row adds one entry, empty when the Rank cell is blank, so the result always
				// has as many entries as the sheet has rows.
				if(dr["Rank"].ToString() != "")
				{
					rankitem.Add(dr["Score"]);
					rankitem.Add(dr["Rank"]);
				}
				rankholder.Add(rankitem);
			}
			return rankholder;
		}
	}

	/// <summary>
	/// status is read as 0 untried, 1 a wrong try and 2 the correct answer chosen; Attempts,
	/// IsAnswered and SetRadioButton all depend on these values.
	/// </summary>
	internal class Answer
	{
		public string answer;
		public int status;
		public Answer(string text)
		{
			this.answer = text;
		}
	}

	#region Question class
	/// <summary>
	/// Question holding class
	/// </summary>
	public class Question
	{
		public string question;
		/// <summary>
		/// 1-based position of the right answer in answers.
		/// </summary>
		public int correct;
        public int category;
        public int difficulty;
		/// <summary>
		/// Defaults to 10 and is replaced by maxPoints / numQuestions during loading.
		/// </summary>
		public double maxscore;
		public ArrayList answers = new ArrayList();

        /// <summary>
        /// Running count of times taken and mean tries per take, maintained by UpdateStats.
        /// </summary>
        public double total_taken, average_tries;
		public Question()
		{
			this.maxscore = 10;
		}
		/// <summary>
		/// The answers list is cloned shallowly, so the copy has its own list but shares the Answer
		/// objects.
		/// </summary>
		public Question Copy()
		{
			Question q = new Question();
			q.question = this.question;			
			q.answers = (ArrayList)this.answers.Clone();
			q.correct = this.correct;
		    q.category = this.category;
            q.difficulty = this.difficulty;
            q.total_taken = this.total_taken;
            q.maxscore = this.maxscore;
            q.average_tries = this.average_tries;			
            return q;
		}
        /// <summary>
        /// Keeps a running mean of tries, counting the final correct pick as one. Example: average
        /// 2 over 3 takes (sum 6) plus a take with one wrong try adds 2, giving 8 / 4 = 2.
        /// </summary>
        public void UpdateStats()
        {
            double dtmp = this.average_tries * this.total_taken;
            this.total_taken += 1;
            this.average_tries = (dtmp + (this.Attempts() + 1)) / this.total_taken;            
        }
		/// <summary>
		/// True once any answer has status 2.
		/// </summary>
		public bool IsAnswered()
		{
			for(int i = 0; i < this.answers.Count; i++)
			{
				Answer a = (Answer) this.answers[i];				
				if(a.status == 2)
					return true;
			}
			return false;
		}
		/// <summary>
		/// Counts wrong tries, the answers with status 1.
		/// </summary>
		public int Attempts()
		{
			// Return the number of tries
			int tries = 0;
			for(int i = 0; i < this.answers.Count; i++)
			{
				Answer a = (Answer)this.answers[i];
				if(a.status == 1)
					tries++;
			}
			return tries;
		}
		/// <summary>
		/// Each wrong try costs an equal share, so trying every wrong answer scores 0. Example:
		/// maxscore 14 and 4 answers cost 14/3 per try; 3 wrong tries give 0.
		/// </summary>
		public double Score()
		{
			//Get the amount per wrong answer
			double per_question = this.maxscore / (this.answers.Count - 1);
			return this.maxscore - (this.Attempts()*per_question);
		}
		/// <summary>
		/// Shows answer index on the button with colour and style by status; an index past the
		/// answer list throws and the catch leaves the button untouched.
		/// </summary>
		public void SetRadioButton(RadioButton rb, int index)
		{
			try
			{
				Answer a = (Answer)this.answers[index];
				rb.Text = a.answer;
				rb.Checked = false;

				switch(a.status)
				{
					case 0:
						rb.ForeColor = System.Drawing.Color.Black;
						rb.Font = new System.Drawing.Font(rb.Font, System.Drawing.FontStyle.Regular);
						break;
					case 1:
						rb.ForeColor = System.Drawing.Color.Red;
						rb.Font = new System.Drawing.Font(rb.Font, System.Drawing.FontStyle.Strikeout);
						break;
					case 2:
						rb.ForeColor = System.Drawing.Color.Green;
						rb.Font = new System.Drawing.Font(rb.Font, System.Drawing.FontStyle.Regular);
						rb.Checked = true;
						break;
				}
				rb.Visible = true;
				rb.Enabled = true;   
				// Once the question is answered, every button except the correct one is disabled.
				if(this.IsAnswered() && ((index+1) != this.correct))
				{
					rb.Enabled = false;
				}			
			}
			catch 
			{
							
			}
		}
	}
	#endregion
}
