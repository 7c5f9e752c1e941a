/*
 * Runs SQL text or stored procedures inside a transaction the caller has already opened, and
 * either fills a DataSet or returns the number of affected rows. Both entry points need a non-null
 * IDbTransaction. Its connection and transaction must be SqlClient types, because they are cast to
 * SqlConnection and SqlTransaction. Committing or rolling back is left to the caller. Parameters
 * come from a name-to-value dictionary, and a null dictionary sends none. The shorter
 * ExecuteNonQuery overloads pass through to the four-argument one with CommandType.Text and no
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Bralavia.Drawings.Application.DataAccessLayer.Daos
{
    public class BaseDao
    {
        public virtual DataSet ExecuteAdapterFill(IDbTransaction transaction, string commandText, int maxRows, CommandType commandType, IDictionary<string, object> parameters)
        {
            if (transaction == null)
            {
                throw new Exception("IDbTransaction null");
            }

            var result = new DataSet();

            using (SqlCommand command = new SqlCommand(commandText, (SqlConnection)transaction.Connection, (SqlTransaction)transaction))
            {
                command.CommandText = commandText;
                command.CommandType = commandType;

                if (parameters != null)
                {
                    foreach (KeyValuePair<string, object> parameter in parameters)
                    {
                        // AddWithValue infers each parameter's SQL type from the runtime type of
                        // its value, so the dictionary values decide the types sent.
                        command.Parameters.AddWithValue(parameter.Key, parameter.Value);
                    }
                }

                using (SqlDataAdapter da = new SqlDataAdapter(command))
                {
                    // A maxRows of zero or less reads every row. A positive value such as 50 keeps
                    // at most the first 50 records, starting at record 0, in a table named
                    // "Table".
                    if (maxRows <= 0)
                    {
                        da.Fill(result);
                    }
                    else
                    {
                        da.Fill(result, 0, maxRows, "Table");
                    }
                }
            }
            return result;

        }
        public virtual int ExecuteNonQuery(IDbTransaction transaction, string commandText)
        {
            return ExecuteNonQuery(transaction, commandText, CommandType.Text);
        }

        public virtual int ExecuteNonQuery(IDbTransaction transaction, string commandText, CommandType commandType)
        {
            return ExecuteNonQuery(transaction, commandText, commandType, null);
        }

        public virtual int ExecuteNonQuery(IDbTransaction transaction, string commandText, CommandType commandType, IDictionary<string, object> parameters)
        {
            if (transaction == null)
            {
                throw new Exception("IDbTransaction null");
            }

            using (SqlCommand command = new SqlCommand(commandText, (SqlConnection)transaction.Connection, (SqlTransaction)transaction))
            {
                command.CommandText = commandText;
                command.CommandType = commandType;

                if (parameters != null)
                {
                    foreach (KeyValuePair<string, object> parameter in parameters)
                    {
                        command.Parameters.AddWithValue(parameter.Key, parameter.Value);
                    }

                }

                // The result is the affected-row count that SQL Server reports for the command.
                return command.ExecuteNonQuery();
            }


        }




    }
}
