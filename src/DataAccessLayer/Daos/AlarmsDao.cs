/*
 * Runs alarm database operations inside a transaction the caller opened. One reads an alarm type
 * for an account through a stored procedure, and the other inserts a row into the ALARMS table.
 * Neither method opens, commits or rolls back anything. Both cast the supplied transaction and its
 * connection to the SQL Server types and enlist their command in it, so the caller owns the
 * transaction's lifetime and outcome. Each method traces its entry and exit through the injected
 * extended logger.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Bralavia.Alarms.Application.DataAccessLayer.Interfaces;
using Bralavia.Alarms.Application.DataAccessLayer.Model;
using Bralavia.Drawings.Application.DataAccessLayer.Daos;
using Bralavia.Logger;

namespace Bralavia.Alarms.Application.DataAccessLayer.Daos
{
    public class AlarmsDao : BaseDao, IAlarmsDao
    {
        private readonly IExtendedLogger _logger;

        public AlarmsDao(IExtendedLogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Calls the BirthDayAlarm stored procedure for the account and returns the alarm type that
        /// the procedure writes to its output parameter. The transaction must be a SqlTransaction
        /// on a SqlConnection, or the casts below throw InvalidCastException.
        /// </summary>
        public int GetBirthDayAlarm(long accountId, IDbTransaction transaction)
        {
            _logger.Trace($"Enter AlarmsDao.GetBirthDayAlarm(AccountId: '{accountId}')");

            // Checked before any command is built; a null transaction raises a plain Exception
            // rather than ArgumentNullException.
            if (transaction == null)
            {
                throw new Exception("AlarmsDao.GetBirthDayAlarm -> 'transaction is null' ");
            }

            int result;

            using (var cmd = new SqlCommand("BirthDayAlarm", (SqlConnection) transaction.Connection,
                (SqlTransaction) transaction))
            {
                cmd.CommandType = CommandType.StoredProcedure;

                var parameterAccountId = new SqlParameter("@pAccountId", SqlDbType.BigInt)
                {
                    Value = accountId,
                    Direction = ParameterDirection.Input
                };

                // No value is set here; the procedure fills this parameter during ExecuteNonQuery.
                var parameterBirthDayAlarm = new SqlParameter("@pAlarmType", SqlDbType.Int)
                {
                    Direction = ParameterDirection.Output
                };

                cmd.Parameters.Add(parameterAccountId);
                cmd.Parameters.Add(parameterBirthDayAlarm);

                cmd.ExecuteNonQuery();
                // Read only after execution, because output values are available once the command
                // completes. If the procedure leaves the parameter unset, its value is DBNull and
                // Convert.ToInt32 throws instead of returning 0.
                result = Convert.ToInt32(cmd.Parameters["@pAlarmType"].Value);
            }

            _logger.Trace("Leave AlarmsDao.GetBirthDayAlarm().Return: " + result);
            return result;
        }

        /// <summary>
        /// Inserts one alarm row within the caller's transaction and returns true once the insert
        /// has run. A database error propagates as an exception, so this method does not return
        /// false.
        /// </summary>
        public bool Register(RegisterAlarmModel model, IDbTransaction transaction)
        {
            // The trace runs before the null check, so a null model is logged with an empty value
            // before the exception is thrown.
            _logger.Trace($"Enter AlarmsDao.Register(model: '{model}')");
            if (model == null)
            {
                throw new Exception("AlarmsDao.Register -> 'model is null' ");
            }
            if (transaction == null)
            {
                throw new Exception("AlarmsDao.Register -> 'transaction is null' ");
            }

            var result = false;

            var query = new StringBuilder();
            query.AppendLine(" INSERT INTO  ALARMS (AL_SOURCE_CODE       ");
            query.AppendLine("                    , AL_SOURCE_ID         ");
            query.AppendLine("                    , AL_SOURCE_NAME       ");
            query.AppendLine("                    , AL_ALARM_CODE        ");
            query.AppendLine("                    , AL_ALARM_NAME        ");
            query.AppendLine("                    , AL_ALARM_DESCRIPTION ");
            query.AppendLine("                    , AL_SEVERITY          ");
            query.AppendLine("                    , AL_REPORTED          ");
            query.AppendLine("                    , AL_DATETIME          ");
            query.AppendLine("                     )                     ");
            query.AppendLine("              VALUES (@pSourceCode         ");
            query.AppendLine("                    , @pSourceId           ");
            query.AppendLine("                    , @pSourceName         ");
            query.AppendLine("                    , @pAlarmCode          ");
            query.AppendLine("                    , @pAlarmName          ");
            query.AppendLine("                    , @pAlarmDescription   ");
            query.AppendLine("                    , @pSeverity           ");
            // Both the reported time and the alarm time come from the database server clock at
            // insert time, not from the model, so the two columns match for each row.
            query.AppendLine("                    , GETDATE ()           ");
            query.AppendLine("                    , GETDATE ()           ");
            query.AppendLine("                     )                     ");

            using (var cmd = new SqlCommand(query.ToString(),
                       (SqlConnection) transaction.Connection, (SqlTransaction) transaction))
            {
                cmd.Parameters.Add("@pSourceCode", SqlDbType.Int).Value = model.SourceCode;
                cmd.Parameters.Add("@pSourceId", SqlDbType.BigInt).Value = model.SourceId;
                cmd.Parameters.Add("@pSourceName", SqlDbType.NVarChar).Value = model.SourceName;
                cmd.Parameters.Add("@pAlarmCode", SqlDbType.Int).Value = model.AlarmCode;
                // The alarm name is fixed rather than taken from the model, so every row written
                // here carries the same name.
                cmd.Parameters.Add("@pAlarmName", SqlDbType.NVarChar).Value = "User";
                cmd.Parameters.Add("@pAlarmDescription", SqlDbType.NVarChar).Value = model.Description;
                cmd.Parameters.Add("@pSeverity", SqlDbType.Int).Value = model.Severity;

                // Parameters are matched by name, so their order does not need to follow the
                // column list in the statement.
                cmd.ExecuteNonQuery();

                result = true;
            }
            _logger.Trace("Leave AlarmsDao.Register().Return: " + result);
            return result;
        }
    }
}
