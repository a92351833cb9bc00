/*
 * Keeps a name-to-dial table in a Jet database file and mirrors it in a form's list. Select reads
 * the names that match a LIKE filter, stores the filter, and gives the form the list and the
 * counts. Insert, Update and Delete each change one row and then patch the form in place, using
 * SelectRecordNumByName to find a row's position in that same filtered, name-ordered list. The
 * connection is shared through a field: Connect reuses it or opens a new one, and the public
 * database methods close it in finally blocks, so the next call reopens it.
 */
using System;
using System.Data.OleDb;
using System.Data;
using System.IO;
using System.Collections;

namespace Meldaria
{
    public class DialReferenceController
    {
        private DialReferenceForm dialReferenceForm;



        /// <summary>
        /// Filter from the last Select; SelectRecordNumByName reruns the same query with it so
        /// positions match the form's list.
        /// </summary>
        private string searchString;
        /// <summary>
        /// Rows matching the filter and rows in the whole table, cached after Select so edits can
        /// adjust the label by one instead of recounting.
        /// </summary>
        private int matchCount;
        private int allCount;
        /// <summary>
        /// Shared by every query; null until the first Connect.
        /// </summary>
        private OleDbConnection connection = null;

        public string SearchString
        {
            get
            {
                return this.searchString;
            }
            set
            {
                this.searchString = value;
            }
        }

        public DialReferenceController(DialReferenceForm form)
        {
            this.dialReferenceForm = form;
        }

        /// <summary>
        /// Returns the connection if it is open; otherwise it first creates the data file from the
        /// template when the file is missing, then opens a fresh Jet connection to it.
        /// </summary>
        private OleDbConnection Connect()
        {
            Logger.Debug("called");
            if (this.connection == null || (this.connection.State == ConnectionState.Closed))
            {
                if (!File.Exists(Settings.DatFilePath))
                {
                    CopyMdb();
                }

                OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder();
                builder.Provider = "Microsoft.Jet.OLEDB.4.0";
                builder.DataSource = Settings.DatFilePath;
                Logger.Debug("ConnectionString=" + builder.ConnectionString);

                this.connection = new OleDbConnection(builder.ConnectionString);
                this.connection.Open();
                Logger.Debug("open new connection");
            }
            Logger.Debug("return connection.State=" + this.connection.State.ToString());
            return this.connection;
        }

        /// <summary>
        /// Errors here are logged, not thrown, so they cannot replace an exception already leaving
        /// a caller's try block; a connection that was never opened ends up in that catch as well.
        /// </summary>
        private void Disconnect()
        {
            Logger.Debug("called");
            try
            {
                if (this.connection.State != ConnectionState.Closed)
                {
                    this.connection.Close();
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
        }

        public void Select()
        {
            Select("");
        }

        public void Select(string searchString)
        {
            Logger.Debug("search string=" + searchString);
            this.SearchString = searchString;
            try
            {
                // A null or empty filter lists every row; otherwise only names containing the
                // filter text anywhere, sorted by name as SelectRecordNumByName expects.
                string query =
                    string.IsNullOrEmpty(searchString) ?
                        "select name, dial from DialTable order by name" :
                        "select name, dial from DialTable where name like '%" + this.EscapeLike(this.SearchString) + "%' order by name";
                Logger.Debug("query=" + query);

                OleDbCommand command = new OleDbCommand(query, this.Connect());

                OleDbDataReader reader = command.ExecuteReader();
                ArrayList list = new ArrayList();

                int count = 0;
                // Only the name column is read; a dial is fetched one at a time through
                // SelectDialByName.
                while (reader.Read())
                {
                    list.Add(reader.GetString(0));
                    count++;
                }
                this.matchCount = count;
                // The total is queried separately because the filtered count can be smaller.
                this.allCount = this.AllCount();
                this.dialReferenceForm.SetCountLabel(this.matchCount, this.allCount);
                this.dialReferenceForm.RefreshAllItem(list.ToArray());
            }
            finally
            {
                this.Disconnect();
            }
        }

        public void CopyMdb()
        {
            Logger.Debug("called");
            File.Copy(Settings.DatTemplatePath, Settings.DatFilePath, true);
        }

        /// <summary>
        /// Returns the dial of the first row whose name equals the given name, or null when none
        /// does. It closes the connection on return, so callers using it mid-operation rely on
        /// Connect reopening it.
        /// </summary>
        public string SelectDialByName(string name)
        {
            Logger.Debug("name=" + name);
            try
            {
                string query = "select name, dial from DialTable where name='" + EscapeValue(name) + "'";
                Logger.Debug("query=" + query);

                OleDbCommand command = new OleDbCommand(query, this.Connect());
                OleDbDataReader reader = command.ExecuteReader();
                if (!reader.Read())
                {
                    Logger.Debug("data not fournd");
                    return null;
                }
                Logger.Debug("get data (name=," + reader.GetString(0) + ", dial=" + reader.GetString(1));
                return reader.GetString(1);
            }
            finally
            {
                this.Disconnect();
            }
        }

        /// <summary>
        /// Counts every row regardless of the filter and leaves the connection open for its caller
        /// to close.
        /// </summary>
        private int AllCount()
        {
            string query = "select count(*) from DialTable";
            Logger.Debug("query=" + query);

            OleDbCommand command = new OleDbCommand(query, this.Connect());
            OleDbDataReader reader = command.ExecuteReader();
            reader.Read();
            Logger.Debug("count=" + reader.GetInt32(0));
            return reader.GetInt32(0);
        }

        /// <summary>
        /// Returns the zero-based position of name in the list the current filter would show, or -1
        /// when the name is not in it. With names Aoki, Sato, Tanaka and no filter, Sato gives 1;
        /// with filter ka only Tanaka matches, so Tanaka gives 0 and Sato gives -1.
        /// </summary>
        private int SelectRecordNumByName(string name)
        {
            string query =
                string.IsNullOrEmpty(SearchString) ?
                    "select name from DialTable order by name" :
                    "select name from DialTable where name like '%" + EscapeLike(this.SearchString) + "%' order by name";
            Logger.Debug("query=" + query);

            OleDbCommand command = new OleDbCommand(query, this.Connect());

            OleDbDataReader reader = command.ExecuteReader();
            int index = 0;

            bool found = false;
            while (reader.Read())
            {
                if (reader.GetString(0) == name)
                {
                    found = true;
                    break;
                }
                index++;
            }
            if (found)
            {
                return index;
            }
            return -1;
        }

        public void Insert(string name, string dial)
        {
            try
            {
                // A name is kept once, so that Update and Delete change exactly one row.
                if (this.SelectDialByName(name) != null)
                {
                    throw new DialReferenceException("同じ名称の宛先が既に登録されています。");
                }
                string query =
                    "insert into DialTable (name, dial) values('"
                    + EscapeValue(name) + "', '" + EscapeValue(dial) + "')";
                Logger.Debug("query=" + query);

                OleDbCommand command = new OleDbCommand(query, this.Connect());
                int affectedRowCount = command.ExecuteNonQuery();
                Logger.Debug("affected row count=" + affectedRowCount);

                // Looked up after the insert so the position counts the new row; a name outside
                // the filter only raises the total.
                int index = this.SelectRecordNumByName(name);
                if (index >= 0)
                {
                    this.dialReferenceForm.AddItem(index, name);
                    this.dialReferenceForm.SetCountLabel(this.matchCount = this.matchCount + 1, this.allCount = this.allCount + 1);
                }
                else
                {
                    this.dialReferenceForm.SetCountLabel(this.matchCount, this.allCount = this.allCount + 1);
                }
            }
            finally
            {
                this.Disconnect();
            }
        }

        public void Update(string oldName, string newName, string dial)
        {
            try
            {
                // Taken before the row changes, because the old name is gone afterwards.
                int index = this.SelectRecordNumByName(oldName);
                // The duplicate check is skipped when the name is unchanged, so editing only the
                // dial is allowed.
                if (newName != oldName && this.SelectDialByName(newName) != null)
                {
                    throw new DialReferenceException("同じ名称の宛先が既に登録されています。");
                }

                string query = "update DialTable set name='" + EscapeValue(newName)
                    + "', dial='" + EscapeValue(dial)
                    + "' where name='" + EscapeValue(oldName) + "'";
                Logger.Debug("query=" + query);

                OleDbCommand command = new OleDbCommand(query, this.Connect());
                int affectedRowCount = command.ExecuteNonQuery();
                Logger.Debug("affected row count=" + affectedRowCount);
                if (affectedRowCount != 1)
                {
                    throw new DialReferenceException("宛先参照に失敗しました。");
                }

                // If the new name still matches the filter, the form moves the item from its old
                // to its new sorted position; otherwise it leaves the view and only the match
                // count falls.
                int newIndex = this.SelectRecordNumByName(newName);
                if (newIndex >= 0)
                {
                    this.dialReferenceForm.RenameItem(index, newIndex, newName);
                }
                else
                {
                    this.dialReferenceForm.RemoveItem(index);
                    this.dialReferenceForm.SetCountLabel(this.matchCount = this.matchCount - 1, this.allCount);
                }
            }
            finally
            {
                this.Disconnect();
            }
        }

        public void Delete(string name)
        {
            try
            {
                // Looked up before the delete, while the row still exists.
                int index = this.SelectRecordNumByName(name);
                string query = "delete from DialTable where name='"
                    + EscapeValue(name) + "'";
                Logger.Debug("query=" + query);

                OleDbCommand command = new OleDbCommand(query, this.Connect());
                int affectedRowCount = command.ExecuteNonQuery();
                // The form is changed only after exactly one row has gone.
                if (affectedRowCount != 1)
                {
                    throw new DialReferenceException("宛先参照に失敗しました");
                }
                this.dialReferenceForm.RemoveItem(index);
                this.dialReferenceForm.SetCountLabel(this.matchCount = this.matchCount - 1, this.allCount = this.allCount - 1);
            }
            finally
            {
                this.Disconnect();
            }
        }

        /// <summary>
        /// Prepares text for inside a LIKE '%...%' pattern: single quotes are doubled for the SQL
        /// literal, then each of [, ], % and _ is wrapped in brackets so Jet matches it literally.
        /// For example, 50%_it's becomes 50[%][_]it''s.
        /// </summary>
        public string EscapeLike(string str)
        {
            str = str.Replace("'", "''");

            var escapeTargetChars = new System.Collections.Generic.List<string>();
            escapeTargetChars.Add("[");
            escapeTargetChars.Add("]");
            escapeTargetChars.Add("%");
            escapeTargetChars.Add("_");

            string result = "";

            for(int i=0; i< str.Length; i++){
                String c = str.Substring(i,1);

                if(escapeTargetChars.IndexOf(c) >= 0){
                    result += "["+ c +"]";
                }else{
                    result += c;
                }
            }
            return result;
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside a quoted SQL literal; it's becomes
        /// it''s.
        /// </summary>
        public string EscapeValue(string str)
        {
            return str.Replace("'","''");
        }
    }
}
