using System.Data;
using Oracle.DataAccess.Client;

namespace FieldsHelper
{
    /// <summary>
    /// Holds the one database connection that every query shares.
    /// </summary>
    public class DBManager
    {
        private string strConnectionString;
        private OracleConnection mConnection;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="strConnectionString">Connection string, used when no connection is handed in</param>
        /// <param name="oConnection">Connection to use, or null</param>
        public DBManager(string strConnectionString, OracleConnection oConnection)
        {
            this.strConnectionString = strConnectionString;
            this.mConnection = oConnection;
        }

        /// <summary>
        /// Get the connection, made on first use and opened again after CloseConnection.
        /// </summary>
        /// <returns>Open connection</returns>
        public OracleConnection getDBConnection()
        {
            if (mConnection == null)
            {
                mConnection = new OracleConnection(strConnectionString);
            }
            if (mConnection.State == ConnectionState.Closed)
            {
                mConnection.Open();
            }
            return mConnection;
        }

        /// <summary>
        /// Close the connection.
        /// </summary>
        public void CloseConnection()
        {
            if (mConnection != null)
            {
                mConnection.Close();
            }
        }
    }
}
