// Stand-in for Oracle's Oracle.DataAccess.Client, which can't be had here: each class holds the
// matching Mono.Data.Sqlite class and hands every command on to SQLite.
using System;
using System.Data;
using Mono.Data.Sqlite;
using Oracle.DataAccess.Types;

namespace Oracle.DataAccess.Client
{
    /// <summary>
    /// Connection to the SQLite database named by the connection string.
    /// </summary>
    public class OracleConnection
    {
        internal SqliteConnection mSqliteConnection;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="strConnectionString">SQLite connection string, e.g. "Data Source=ris.db"</param>
        public OracleConnection(string strConnectionString)
        {
            mSqliteConnection = new SqliteConnection(strConnectionString);
        }

        /// <summary>
        /// Open or closed.
        /// </summary>
        public ConnectionState State
        {
            get
            {
                return mSqliteConnection.State;
            }
        }

        /// <summary>
        /// Open the connection.
        /// </summary>
        public void Open()
        {
            mSqliteConnection.Open();
        }

        /// <summary>
        /// Close the connection.
        /// </summary>
        public void Close()
        {
            mSqliteConnection.Close();
        }
    }

    /// <summary>
    /// SQL command; its :Name placeholders are SQLite's own named parameters.
    /// </summary>
    public class OracleCommand : IDisposable
    {
        internal SqliteCommand mSqliteCommand = new SqliteCommand();
        private OracleConnection mConnection;
        private OracleParameterCollection mParameters;

        /// <summary>
        /// Constructor.
        /// </summary>
        public OracleCommand()
        {
            mParameters = new OracleParameterCollection(mSqliteCommand.Parameters);
        }

        /// <summary>
        /// SQLite binds the :Name placeholders by name whatever this says.
        /// </summary>
        public bool BindByName { get; set; }

        /// <summary>
        /// Connection the command runs on.
        /// </summary>
        public OracleConnection Connection
        {
            get
            {
                return mConnection;
            }
            set
            {
                mConnection = value;
                mSqliteCommand.Connection = value.mSqliteConnection;
            }
        }

        /// <summary>
        /// SQL text, run as written.
        /// </summary>
        public string CommandText
        {
            get
            {
                return mSqliteCommand.CommandText;
            }
            set
            {
                mSqliteCommand.CommandText = value;
            }
        }

        /// <summary>
        /// Values of the :Name placeholders.
        /// </summary>
        public OracleParameterCollection Parameters
        {
            get
            {
                return mParameters;
            }
        }

        /// <summary>
        /// Run the command and read its rows.
        /// </summary>
        public OracleDataReader ExecuteReader()
        {
            return new OracleDataReader(mSqliteCommand.ExecuteReader());
        }

        /// <summary>
        /// Dispose the SQLite command.
        /// </summary>
        public void Dispose()
        {
            mSqliteCommand.Dispose();
        }
    }

    /// <summary>
    /// Parameters of an OracleCommand.
    /// </summary>
    public class OracleParameterCollection
    {
        private SqliteParameterCollection mSqliteParameters;

        internal OracleParameterCollection(SqliteParameterCollection sqliteParameters)
        {
            mSqliteParameters = sqliteParameters;
        }

        /// <summary>
        /// Give the placeholder :strName the value objValue.
        /// </summary>
        public void Add(string strName, object objValue)
        {
            mSqliteParameters.Add(new SqliteParameter(":" + strName, objValue));
        }
    }

    /// <summary>
    /// Forward-only reader of a command's rows.
    /// </summary>
    public class OracleDataReader : IDisposable
    {
        private SqliteDataReader mSqliteReader;

        internal OracleDataReader(SqliteDataReader sqliteReader)
        {
            mSqliteReader = sqliteReader;
        }

        /// <summary>
        /// Move to the next row; false when there is none.
        /// </summary>
        public bool Read()
        {
            return mSqliteReader.Read();
        }

        /// <summary>
        /// True when column i of this row is NULL.
        /// </summary>
        public bool IsDBNull(int i)
        {
            return mSqliteReader.IsDBNull(i);
        }

        /// <summary>
        /// Column i as text.
        /// </summary>
        public string GetString(int i)
        {
            return mSqliteReader.GetString(i);
        }

        /// <summary>
        /// Column i, a BLOB, as a stream of its bytes.
        /// </summary>
        public OracleBlob GetOracleBlob(int i)
        {
            return new OracleBlob((byte[])mSqliteReader.GetValue(i));
        }

        /// <summary>
        /// Column i, a text, as a stream of its UTF-8 bytes.
        /// </summary>
        public OracleClob GetOracleClob(int i)
        {
            return new OracleClob(System.Text.Encoding.UTF8.GetBytes(mSqliteReader.GetString(i)));
        }

        /// <summary>
        /// Close the reader.
        /// </summary>
        public void Dispose()
        {
            mSqliteReader.Dispose();
        }
    }

    /// <summary>
    /// Fills a DataTable from a command.
    /// </summary>
    public class OracleDataAdapter : IDisposable
    {
        private SqliteDataAdapter mSqliteAdapter;

        /// <summary>
        /// Constructor.
        /// </summary>
        public OracleDataAdapter(OracleCommand mCommand)
        {
            mSqliteAdapter = new SqliteDataAdapter(mCommand.mSqliteCommand);
        }

        /// <summary>
        /// Add the command's rows to dtTable.
        /// </summary>
        public int Fill(DataTable dtTable)
        {
            return mSqliteAdapter.Fill(dtTable);
        }

        /// <summary>
        /// Dispose the SQLite adapter.
        /// </summary>
        public void Dispose()
        {
            mSqliteAdapter.Dispose();
        }
    }
}
