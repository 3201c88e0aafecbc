/*
 * Wraps ADO.NET access to a SQL Server database through an OLE DB provider, plus a small row/field
 * reader over the results. DbHelper keeps one lazily opened connection in a field. OpenDb only
 * records the host, database and credentials and drops any current connection; the real open
 * happens inside SetupConnection, which every Exec method calls first. Each Exec method builds a
 * command on that shared connection and keeps it in the dbCommand field, and Clear disposes it in
 * a finally block. The connection stays open across calls until CloseConnection runs. Query
 * methods fill a DataSet and return the default view of its first table.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Collections;

namespace Galbenia.VSI.Templates
{
    /// <summary>
    /// Read-only accessor over a DataView that addresses cells by row position and column name.
    /// </summary>
    public class SDataView
    {
        private DataView _dataView = null;

        public SDataView(DataView dataView)
		{
            _dataView = dataView;
        }

        /// <summary>
        /// A DBNull cell yields an empty string, because DBNull.ToString returns "".
        /// </summary>
        public string AsString(int rowIndex, String fieldName)
        {
            return _dataView[rowIndex][fieldName].ToString();
        }

        public int AsInt(int rowIndex, String fieldName)
        {
            // Converts through the cell's text. A DBNull cell becomes "" and makes Convert.ToInt32
            // throw FormatException; a non-numeric value throws in the same way.
            return Convert.ToInt32(_dataView[rowIndex][fieldName].ToString());
        }

        public int Count
        {
            get { return _dataView.Count; }
        }
    }

	public class DbHelper
	{
        /// <summary>
        /// A null value means no connection is set up yet; SetupConnection tests exactly this to
        /// decide whether to create one.
        /// </summary>
        private IDbConnection dbConnection = null;
        private IDbDataAdapter dbDataAdapter = null;
        /// <summary>
        /// Holds the most recently created command, which Clear disposes after each Exec call.
        /// </summary>
        private IDbCommand dbCommand = null;

        string m_strUserSession = "";
        /// <summary>
        /// Defaults used by SetupConnection when OpenDb was never called, and kept by the
        /// one-argument OpenDb.
        /// </summary>
        private string hostName = "localhost";
        private string workDataBase = "master";
        private string userName = "sa";
        private string userPass = "";
		
        public DbHelper()
		{
            this.dbConnection = null;
		}

        public DbHelper(string strUserSession)
        {
            this.dbConnection = null;
            this.m_strUserSession = strUserSession;
        }

        public void OpenDb(string dbName)
        {
            // Keeps the current host and credentials, which are either the defaults or the values
            // from an earlier four-argument call, and changes only the database.
            OpenDb(this.hostName, dbName, this.userName, this.userPass);
        }

        public void OpenDb(string hostName, string dbName, string userName, string userPass)
        {
            // Closing first sets dbConnection to null, so the next SetupConnection builds a new
            // connection string from the new settings. Without this, the old connection would keep
            // being reused.
            CloseConnection();

            this.hostName = hostName;
            this.workDataBase = dbName;
            this.userName = userName;
            this.userPass = userPass;
        }


        private IDbConnection GetConnection()
        {
            return new OleDbConnection();
        }

        private IDbDataAdapter GetDataAdapter()
        {
            return new OleDbDataAdapter();
        } 
		
		/// <summary>
		/// Creates and opens a connection only when none exists. A connection that is already set
		/// is left as it is, whatever its state.
		/// </summary>
		public void SetupConnection()
		{
            if (dbConnection == null)
            {
                try
                {
                    dbConnection = GetConnection();

                    // With the defaults this gives server=localhost, User ID=sa and
                    // database=master in a SQLOLEDB connection string.
                    this.dbConnection.ConnectionString =
                        String.Format(@"Provider=SQLOLEDB;Connection Reset=FALSE;server={0};User ID={1};Password={2};database={3};", hostName, userName, userPass, workDataBase);

                    this.dbConnection.Open();
                }
                catch (Exception ex)
                {
                    // On failure the half-built connection is disposed and the field reset to
                    // null, so the next call retries from scratch, and then the exception is
                    // rethrown.
                    Console.WriteLine(ex.Message);
                    if (dbConnection != null)
                    {
                        dbConnection.Dispose();
                        dbConnection = null;
                    }
                    throw ex;
                }
            }
		}
		
		/// <summary>
		/// Does nothing when no connection exists. Afterwards the next Exec call opens a new
		/// connection.
		/// </summary>
		public void CloseConnection()
		{
			if( dbConnection != null )
			{
				dbConnection.Close();
                dbConnection.Dispose();
				dbConnection = null;
			}
		}

        public IDbConnection DbConnection
        {
            get { return dbConnection; }
            // A connection assigned here is used as given, because SetupConnection skips creation
            // when the field is non-null.
            set { dbConnection = value; }
        }
		
        /// <summary>
        /// Disposes only the last command. The connection stays open for later calls.
        /// </summary>
        void Clear()
        {
            if (this.dbCommand != null)
            {
                this.dbCommand.Dispose();
            }
        }

		public DataView ExecQuery(string ASqlStr)
		{
			DataSet oDataSet = new DataSet();
            ExecQuery(ASqlStr, oDataSet);
			// Statements that return no result set leave the DataSet with no tables, so Tables[0]
			// throws.
			return oDataSet.Tables[0].DefaultView;
		}

        public SDataView ExecEasyQuery(string ASqlString)
        {

            return new SDataView(this.ExecQuery(ASqlString));
        }

        public DataView ExecProcQuery(string AProcName, SqlParameter[] ASqlParams)
        {
            DataSet oDataSet = new DataSet();
            ExecProcQuery(AProcName, ASqlParams, oDataSet);
            return oDataSet.Tables[0].DefaultView;
        }

        public SDataView ExecEasyProcQuery(string AProcName, SqlParameter[] ASqlParams)
        {
            return new SDataView(ExecProcQuery(AProcName, ASqlParams));
        }

        public void ExecQuery(string ASqlStr, DataSet ADataSet, Hashtable APageParams)
        {
            ExecQuery(ASqlStr, ADataSet);
        }

        /// <summary>
        /// The inner finally disposes the command whether or not Fill succeeds. The outer catch
        /// writes the message to the console and rethrows.
        /// </summary>
        public void ExecQuery(string ASqlStr, DataSet ADataSet)
        {
            try
            {
                try
                {
                    SetupConnection();

                    this.dbDataAdapter = GetDataAdapter();

                    dbCommand = this.dbConnection.CreateCommand();
                    dbCommand.Connection = this.dbConnection;
                    // The command timeout is taken from the connection's connect timeout rather
                    // than set on its own.
                    dbCommand.CommandTimeout = this.dbConnection.ConnectionTimeout;
                    dbCommand.CommandType = CommandType.Text;
                    dbCommand.CommandText = ASqlStr;

                    // Clearing first means reusing the same DataSet does not pile up rows from
                    // earlier calls.
                    ADataSet.Clear();
                    this.dbDataAdapter.SelectCommand = dbCommand;
                    this.dbDataAdapter.Fill(ADataSet);
                }
                finally
                {
                    Clear();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Returns the affected-row count that ExecuteNonQuery reports for the statement.
        /// </summary>
        public int ExecUpdate(string ASqlStr)
        {
            try
            {
                SetupConnection();

                dbCommand = this.dbConnection.CreateCommand();
                dbCommand.Connection = dbConnection;
                dbCommand.CommandTimeout = this.dbConnection.ConnectionTimeout;
                dbCommand.CommandType = CommandType.Text;
                dbCommand.CommandText = ASqlStr;

                return dbCommand.ExecuteNonQuery();
            }
            finally
            {
                Clear();
            }
        }

        public void ExecProcQuery(string AProcName, SqlParameter[] ASqlParams, DataSet ADataSet, Hashtable APageParams)
        {
            ExecProcQuery(AProcName, ASqlParams, ADataSet);
        }

        public void ExecProcQuery(string AProcName, SqlParameter[] ASqlParams, DataSet ADataSet)
        {
            try
            {
                SetupConnection();

                this.dbDataAdapter = GetDataAdapter();

                dbCommand = this.dbConnection.CreateCommand();
                this.dbCommand.Connection = this.dbConnection;
                dbCommand.CommandTimeout = this.dbConnection.ConnectionTimeout;
                dbCommand.CommandType = CommandType.StoredProcedure;
                dbCommand.CommandText = AProcName;
                // Each SqlParameter is copied field by field into a parameter made by the OLE DB
                // command. A null array adds no parameters.
                for (int i = 0; ASqlParams != null && i < ASqlParams.Length; i++)
                {
                    IDbDataParameter op = dbCommand.CreateParameter();
                    op.ParameterName = ASqlParams[i].ParameterName;
                    op.DbType = ASqlParams[i].DbType;
                    op.Value = ASqlParams[i].Value;
                    op.Direction = ASqlParams[i].Direction;
                    dbCommand.Parameters.Add(op);
                }

                ADataSet.Clear();
                this.dbDataAdapter.SelectCommand = dbCommand;
                this.dbDataAdapter.Fill(ADataSet);
            }
            finally
            {
                Clear();
            }
        }

        /// <summary>
        /// Runs a stored procedure without reading a result set and writes output values back into
        /// the caller's SqlParameter array.
        /// </summary>
        public void ExecProc(string AProcName, SqlParameter[] ASqlParams)
        {
            try
            {
                SetupConnection();

                dbCommand = this.dbConnection.CreateCommand();
                this.dbCommand.Connection = this.dbConnection;
                dbCommand.CommandTimeout = this.dbConnection.ConnectionTimeout;
                dbCommand.CommandType = CommandType.StoredProcedure;
                dbCommand.CommandText = AProcName;

                // A null parameter array gives a zero-length array, so the write-back loop below
                // does nothing.
                IDbDataParameter[] ops = new IDbDataParameter[ASqlParams == null ? 0 : ASqlParams.Length];
                for (int i = 0; ASqlParams != null && i < ASqlParams.Length; i++)
                {
                    // Values the provider writes back are copied into the caller's parameter
                    // objects after execution.
                    ops[i] = dbCommand.CreateParameter();
                    ops[i].ParameterName = ASqlParams[i].ParameterName;
                    ops[i].DbType = ASqlParams[i].DbType;
                    // Size is copied so that output parameters of variable-length types have a
                    // buffer size.
                    ops[i].Size = ASqlParams[i].Size;
                    ops[i].Value = ASqlParams[i].Value;
                    ops[i].Direction = ASqlParams[i].Direction;
                    dbCommand.Parameters.Add(ops[i]);
                }

                // Reopens a connection object that exists but has been closed, for example one
                // assigned through DbConnection.
                if (dbConnection.State == ConnectionState.Closed)
                {
                    dbConnection.Open();
                }

                dbCommand.ExecuteNonQuery();

                for (int i = 0; i < ops.Length; i++)
                {
                    // Output, InputOutput and ReturnValue parameters are copied back, matched to
                    // the caller's array by index.
                    if (ops[i].Direction != ParameterDirection.Input)
                    {
                        ASqlParams[i].Value = ops[i].Value;
                    }
                }
            }
            finally
            {
                Clear();
            }
        }
    }
}
