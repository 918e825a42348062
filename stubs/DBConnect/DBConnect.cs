// Stands in for Utilities.DBConnect, the order page's SQL Server helper: SQL Server can't be had here,
// so it reads and writes MariaDB through MySqlConnector (connection string "BookStore" in Web.config).
using System.Configuration;
using System.Data;
using MySqlConnector;

namespace Utilities
{
    public class DBConnect
    {
        MySqlConnection connection = new MySqlConnection(ConfigurationManager.ConnectionStrings["BookStore"].ConnectionString);

        // values are bound in order to @p0, @p1, ...
        public DataSet GetDataSet(string sql, params object[] values)
        {
            DataSet ds = new DataSet();
            new MySqlDataAdapter(Command(sql, values)).Fill(ds);
            return ds;
        }

        public int DoUpdate(string sql, params object[] values)
        {
            if (connection.State != ConnectionState.Open)
                connection.Open();
            return Command(sql, values).ExecuteNonQuery();
        }

        public void CloseConnection()
        {
            connection.Close();
        }

        MySqlCommand Command(string sql, object[] values)
        {
            MySqlCommand cmd = new MySqlCommand(sql, connection);
            for (int i = 0; i < values.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, values[i]);
            return cmd;
        }
    }
}
