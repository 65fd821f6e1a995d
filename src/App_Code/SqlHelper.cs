/*
 * Runs raw SQL text against the database named by the "sqlConnection" connection string. Each call
 * opens its own connection and disposes it before returning or rethrowing, so no connection is
 * shared between calls or instances.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Web.Configuration;
public class SqlHelper
{
    /// <summary>
    /// This is read when each instance is constructed; a missing "sqlConnection" entry gives null
    /// here and ToString throws.
    /// </summary>
    private string strConn = WebConfigurationManager.ConnectionStrings["sqlConnection"].ToString();

    public SqlHelper()
    {

    }

    public DataTable GetRecordByCount(string strSql)
    {
        SqlConnection conn = new SqlConnection(strConn);
        DataTable dt;
        try
        {
            conn.Open();
            SqlCommand cmd = new SqlCommand(strSql, conn);
            DataSet ds = new DataSet();
            SqlDataAdapter adp = new SqlDataAdapter(cmd);
            adp.Fill(ds);
            // Only the first result set is kept; a statement that returns none leaves no table, so
            // indexing throws and the catch below runs.
            dt = ds.Tables[0];
            cmd.Dispose();
            conn.Close();
            conn.Dispose();
        }
        catch (System.Exception)
        {
            // Disposing also closes the connection, and the rethrow passes the original exception
            // to the caller.
            conn.Dispose();
            throw;
        }
        return dt;
    }

    public int ExecuteNonQuery(string strSql)
    {
        SqlConnection conn = new SqlConnection(strConn);
        try
        {
            conn.Open();
            SqlCommand cmd = new SqlCommand(strSql, conn);
            // Returns the number of rows affected, or -1 for statements such as SELECT.
            int size = cmd.ExecuteNonQuery();
            cmd.Dispose();
            conn.Close();
            conn.Dispose();
            return size;
        }
        catch (System.Exception)
        {
            conn.Dispose();
            throw;
        }
    }
}
