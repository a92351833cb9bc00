// Stand-in for the Jet OLE DB provider behind System.Data.OleDb, which Mono does not implement.
// Compiled into Meldaria.exe on builds that are not on Windows, where these types take the place of
// System.Data's (warning CS0436). Only the members that DialReferenceController calls are here; they
// hand its SQL unchanged to Mono.Data.Sqlite on the file that DataSource names, with Jet's LIKE
// patterns ('%', '_', and [x] for a literal x) kept.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbConnectionStringBuilder : DbConnectionStringBuilder
    {
        public string Provider
        {
            get { return ContainsKey("Provider") ? (string)this["Provider"] : ""; }
            set { this["Provider"] = value; }
        }

        public string DataSource
        {
            get { return ContainsKey("Data Source") ? (string)this["Data Source"] : ""; }
            set { this["Data Source"] = value; }
        }
    }

    public sealed class OleDbConnection
    {
        private readonly SqliteConnection connection;

        static OleDbConnection()
        {
            SqliteFunction.RegisterFunction(typeof(JetLike));
        }

        public OleDbConnection(string connectionString)
        {
            OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            this.connection = new SqliteConnection("Data Source=" + builder.DataSource);
        }

        internal SqliteConnection Connection
        {
            get { return this.connection; }
        }

        public ConnectionState State
        {
            get { return this.connection.State; }
        }

        public void Open()
        {
            this.connection.Open();
        }

        public void Close()
        {
            this.connection.Close();
        }
    }

    public sealed class OleDbCommand
    {
        private readonly SqliteCommand command;

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            this.command = new SqliteCommand(commandText, connection.Connection);
        }

        public int ExecuteNonQuery()
        {
            return this.command.ExecuteNonQuery();
        }

        /// <summary>
        /// Reads every row at once, so no statement stays open on the file when the caller closes
        /// the connection without closing the reader.
        /// </summary>
        public OleDbDataReader ExecuteReader()
        {
            List<object[]> rows = new List<object[]>();
            using (SqliteDataReader reader = this.command.ExecuteReader())
            {
                while (reader.Read())
                {
                    object[] row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    rows.Add(row);
                }
            }
            return new OleDbDataReader(rows);
        }
    }

    public sealed class OleDbDataReader
    {
        private readonly List<object[]> rows;
        private int position = -1;

        internal OleDbDataReader(List<object[]> rows)
        {
            this.rows = rows;
        }

        public bool Read()
        {
            return ++this.position < this.rows.Count;
        }

        public string GetString(int ordinal)
        {
            return (string)this.rows[this.position][ordinal];
        }

        public int GetInt32(int ordinal)
        {
            return Convert.ToInt32(this.rows[this.position][ordinal]);
        }
    }

    /// <summary>
    /// Jet's LIKE in place of SQLite's like(pattern, value): '%' any run, '_' one character, a
    /// bracketed set such as [_] one of its characters taken literally; case is ignored as in Jet.
    /// </summary>
    [SqliteFunction(Name = "like", Arguments = 2, FuncType = FunctionType.Scalar)]
    internal sealed class JetLike : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args[0] is DBNull || args[1] is DBNull)
            {
                return null;
            }
            string pattern = Convert.ToString(args[0]);
            StringBuilder regex = new StringBuilder("^");
            for (int i = 0; i < pattern.Length; i++)
            {
                int close = pattern[i] == '[' ? pattern.IndexOf(']', i + 2) : -1;
                if (pattern[i] == '%')
                {
                    regex.Append(".*");
                }
                else if (pattern[i] == '_')
                {
                    regex.Append('.');
                }
                else if (close > 0)
                {
                    regex.Append('[');
                    for (i++; i < close; i++)
                    {
                        regex.AppendFormat("\\u{0:X4}", (int)pattern[i]);
                    }
                    regex.Append(']');
                }
                else
                {
                    regex.Append(Regex.Escape(pattern[i].ToString()));
                }
            }
            regex.Append('$');
            bool match = Regex.IsMatch(Convert.ToString(args[1]), regex.ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline);
            return match ? 1 : 0;
        }
    }
}
