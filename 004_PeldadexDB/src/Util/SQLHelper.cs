using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using MySqlConnector;
// The dynamic-form database is MariaDB: the helpers below run on MySqlConnector under the names
// they were written with, and hand on the SqlParameters that FormsManagement builds.
using SqlConnection = MySqlConnector.MySqlConnection;
using SqlCommand = MySqlConnector.MySqlCommand;
using SqlDataAdapter = MySqlConnector.MySqlDataAdapter;
using SqlDataReader = MySqlConnector.MySqlDataReader;

namespace Peldadex.DB.Util {
    /// <summary>
    /// Every helper opens its own connection per call and disposes it on exit, so no connection or
    /// transaction is shared between two calls. A caller that chains calls, such as deleting
    /// questions and then the form, gets no atomicity across them.
    /// </summary>
    internal static class SQLHelper {

         /// <summary>
         /// Attempts to execute a given stored procedure, with the supplied parameters. Expects return value of a newly created identity.
         /// </summary>
         /// <param name="procName">Stored procedure name.</param>
         /// <param name="vals">List of parameters.</param>
         /// <returns>Int value indicating success or failure (new identity value).</returns>
        internal static int ExecuteSPRGetNewId(string procName, params SqlParameter[] vals) {
            int ret = 0;

            using(SqlConnection conn = new SqlConnection(ConnectionsManager.GetConnectionString())) {
                using (SqlCommand cmd = new SqlCommand(procName, conn)) {
                    cmd.Connection.Open();

                    cmd.CommandType = CommandType.StoredProcedure;
                    foreach (SqlParameter p in vals) {
                        cmd.Parameters.AddWithValue(p.ParameterName, p.Value ?? DBNull.Value);
                    }
                    // ExecuteScalar reads only the first column of the first row, so the procedure
                    // must select the new identity as its first result.
                    object result = cmd.ExecuteScalar();
                    if (result != null)
                        int.TryParse(result.ToString(), out ret);

                    cmd.Connection.Close();
                }
            }

            return ret;
        }
        /// <summary>
        /// Attempts to execute a given stored procedure, with the supplied parameters. Expects return value of a newly created identity.
        /// </summary>
        /// <param name="procName">Stored procedure name.</param>
        /// <param name="nvp">Collection of names and values.</param>
        /// <returns>Int value indicating success or failure (new identity value).</returns>
        internal static int ExecuteSPRGetNewId(string procName, NameValueCollection nvp) {
            int ret = 0;

            using (SqlConnection conn = new SqlConnection(ConnectionsManager.GetConnectionString())) {
                using (SqlCommand cmd = new SqlCommand(procName, conn)) {
                    cmd.Connection.Open();

                    cmd.CommandType = CommandType.StoredProcedure;

                    foreach (Object k in nvp.Keys) {
                        // For a key added more than once, NameValueCollection.Get returns the
                        // values joined by commas, for example "a,b", as a single parameter value.
                        cmd.Parameters.Add(string.Format("@{0}", k), MySqlDbType.VarChar).Value = nvp.Get(k.ToString());
                    }
                    object result = cmd.ExecuteScalar();

                    if (result != null)
                        int.TryParse(result.ToString(), out ret);

                    cmd.Connection.Close();
                }
            }

            return ret;
        }

        /// <summary>
        /// Attempts to execute a given stored procedure, with the supplied parameters. Expects no return value.
        /// </summary>
        /// <param name="procName">Stored procedure name.</param>
        /// <param name="vals">List of parameters.</param>
        /// <returns>Boolean indicating success or failure.</returns>
        internal static bool ExecuteSP(string procName, params SqlParameter[] vals) {
            try {
                using (SqlConnection conn = new SqlConnection(ConnectionsManager.GetConnectionString())) {
                    using (SqlCommand cmd = new SqlCommand(procName, conn)) {
                        cmd.Connection.Open();

                        cmd.CommandType = CommandType.StoredProcedure;
                        foreach (SqlParameter p in vals) {
                            cmd.Parameters.AddWithValue(p.ParameterName, p.Value ?? DBNull.Value);
                        }
                        // ExecuteScalar is used only to run the procedure, and its result is
                        // discarded.
                        cmd.ExecuteScalar();

                        cmd.Connection.Close();
                    }
                }
            } catch (Exception x) {
                System.Console.Out.WriteLine(x.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Attempts to execute a given stored procedure, with the supplied parameters. Expects return value of data table.
        /// </summary>
        /// <param name="procName">Stored procedure name.</param>
        /// <param name="vals">List of parameters.</param>
        /// <returns></returns>
        internal static DataTable ExecuteSPRGetTable(string procName, params SqlParameter[] vals) {
            DataTable ret = new DataTable();

            using (SqlConnection conn = new SqlConnection(ConnectionsManager.GetConnectionString())) {
                using (SqlCommand cmd = new SqlCommand(procName, conn)) {
                    cmd.Connection.Open();

                    cmd.CommandType = CommandType.StoredProcedure;
                    foreach (SqlParameter p in vals) {
                        cmd.Parameters.AddWithValue(p.ParameterName, p.Value ?? DBNull.Value);
                    }

                    SqlDataAdapter sda = new SqlDataAdapter(cmd);
                    // Fill opens and closes a connection itself if it is closed. Here it is
                    // already open, so it stays open until the using block ends.
                    sda.Fill(ret);
                    cmd.Connection.Close();
                }
            }

            return ret;
        }

        /// <summary>
        /// Attempts to execute a stored procedure that returns table data.
        /// </summary>
        /// <param name="procName">Stored procedure name.</param>
        /// <returns>Returns data table.</returns>
        internal static DataTable ExecuteSPRGetTable(string procName) {
            DataTable ret = new DataTable();

            using (SqlConnection conn = new SqlConnection(ConnectionsManager.GetConnectionString())) {
                using (SqlCommand cmd = new SqlCommand(procName, conn)) {
                    cmd.Connection.Open();

                    cmd.CommandType = CommandType.StoredProcedure;


                    SqlDataAdapter sda = new SqlDataAdapter(cmd);
                    sda.Fill(ret);
                    cmd.Connection.Close();
                }
            }

            return ret;
        }

        /// <summary>
        /// Executes stored procedure that returns resultset but in an instance of SqlDataReader.
        /// The connection is closed when the reader is closed.
        /// </summary>
        /// <param name="procName">Procedure name.</param>
        /// <returns></returns>
        internal static SqlDataReader ExecuteSPRGetReader(string procName) {

            SqlDataReader ret;

            SqlConnection conn = new SqlConnection(ConnectionsManager.GetConnectionString());
            SqlCommand cmd = new SqlCommand(procName, conn);
            cmd.Connection.Open();

            cmd.CommandType = CommandType.StoredProcedure;

            try
            {
                ret = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // No reader owns the connection yet, so it is closed here.
                cmd.Dispose();
                conn.Dispose();
                throw;
            }

            return ret;
        
        }
      
    }
}
