// Stand-in for the Jet OLE DB provider, which exists only on Windows. It holds just the members
// that Quiz calls, reads every sheet of an .xls workbook through ExcelDataReader, and answers
// "SELECT * FROM [sheet$]" with an optional " WHERE expression", evaluated by DataTable.Select.
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using ExcelDataReader;

namespace System.Data.OleDb
{
	/// <summary>
	/// Opens a workbook: each sheet becomes a table whose first row gives the column names
	/// (HDR=Yes) and whose cells are read as text (IMEX=1), empty cells as DBNull.
	/// </summary>
	public class OleDbConnection : IDisposable
	{
		private string filename;
		public DataSet sheets;

		public OleDbConnection(string connectionString)
		{
			this.filename = Regex.Match(connectionString, "Data Source=([^;]*)").Groups[1].Value;
		}
		public void Open()
		{
			this.sheets = new DataSet();
			using(FileStream fs = File.OpenRead(this.filename))
			using(IExcelDataReader reader = ExcelReaderFactory.CreateBinaryReader(fs))
			{
				do
				{
					DataTable dt = this.sheets.Tables.Add(reader.Name);
					while(reader.Read())
					{
						if(dt.Columns.Count == 0)
						{
							for(int i = 0; i < reader.FieldCount; i++)
								dt.Columns.Add(Convert.ToString(reader.GetValue(i)));
							continue;
						}
						DataRow dr = dt.NewRow();
						for(int i = 0; i < dt.Columns.Count; i++)
						{
							object value = reader.GetValue(i);
							dr[i] = value == null ? DBNull.Value : (object)Convert.ToString(value, CultureInfo.InvariantCulture);
						}
						dt.Rows.Add(dr);
					}
				} while(reader.NextResult());
			}
		}
		public void Close()
		{
		}
		public void Dispose()
		{
		}
	}

	/// <summary>
	/// Fills a table with the rows of one sheet that match the query's WHERE expression
	/// </summary>
	public class OleDbDataAdapter
	{
		private string sql;
		private OleDbConnection conn;

		public OleDbDataAdapter(string sql, OleDbConnection c)
		{
			this.sql = sql;
			this.conn = c;
		}
		public int Fill(DataTable dt)
		{
			Match m = Regex.Match(this.sql, @"^SELECT \* FROM \[(.+)\$\](?: WHERE (.+))?$");
			if(!m.Success)
				throw new ArgumentException("Unsupported query: " + this.sql);
			DataTable sheet = this.conn.sheets.Tables[m.Groups[1].Value];
			dt.Merge(sheet.Clone());
			DataRow[] rows = sheet.Select(m.Groups[2].Value);
			foreach(DataRow dr in rows)
				dt.ImportRow(dr);
			return rows.Length;
		}
	}
}
