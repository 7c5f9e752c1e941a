/*
 * Reads per-terminal alarm figures from SQL Server over a configurable look-back period: payout
 * meters, jackpot and canceled-credit handpays, counterfeit-bill alarms, and played and won totals
 * from play sessions. It also finds the latest high-roller alarm for an account. Each terminal
 * method follows the same steps. It takes a period unit and a period value from the parameters
 * service and splices the unit into a DATEADD clause. It then runs the query on the caller's
 * transaction and maps one result row into a model object. The terminal methods log any failure
 * and return an empty or null result; only the high-roller lookup lets exceptions reach the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Bralavia.Drawings.Application.DataAccessLayer.Daos;
using Bralavia.Alarms.Application.DataAccessLayer.Interfaces;
using Bralavia.Alarms.Application.DataAccessLayer.Model;
using Bralavia.Alarms.Application.DataAccessLayer.Services.Interfaces;
using Bralavia.Constants.Legacy;
using Bralavia.Logger;

namespace Bralavia.Alarms.Application.DataAccessLayer.Daos
{
  /// <summary>
  /// Provides the necessary operations to work with the database in order to obtain
  /// the alarms considered as customs (Different than General Param Alarms) 
  /// </summary>
  public class CustomAlarmsDao : BaseDao, ICustomAlarmsDao
  {
    /// <summary>
    /// Shared parameter names used by several queries, so the SQL text and the bound parameters
    /// always use the same spelling.
    /// </summary>
    private const string ParameterTerminalId = "@pTerminalId";
    private const string ParameterInterval = "@pInterval";

    /// <summary>
    /// The four dependencies are injected once and only read afterwards. The parameters service
    /// supplies the period settings, the resource service turns a period unit into SQL text, and
    /// the misc database service supplies the opening time used by the high-roller lookup.
    /// </summary>
    private readonly IExtendedLogger _logger;
    private readonly IParametersServices _parametersServices;
    private readonly IMiscDatabaseService _miscDatabaseService;
    private readonly IResourceServices _resourceServices;

    public CustomAlarmsDao(
      IExtendedLogger logger, 
      IParametersServices parametersServices,
      IMiscDatabaseService miscDatabaseService,
      IResourceServices resourceServices)
    {
      _logger = logger;
      _parametersServices = parametersServices;
      _miscDatabaseService = miscDatabaseService;
      _resourceServices = resourceServices;
    }

    /// <summary>
    /// Returns the payout figures of the requested terminal. Any failure, including a null
    /// transaction, is logged and an empty list is returned instead of an exception.
    /// </summary>
    public IEnumerable<PayoutAlarm> GetPayoutAlarm(int terminalId, IDbTransaction transaction)
    {
      _logger.Trace(string.Format("Enter CustomAlarmsDao.GetPayoutAlarm(terminalId: '{0}')", terminalId));
      List<PayoutAlarm> payoutAlarms = new List<PayoutAlarm>();
      try
      {
        // The transaction supplies both the connection and the transaction for the query. A null
        // transaction is turned into an exception here so that it goes through the same
        // log-and-return-empty path as a database error.
        if (transaction == null)
        {
          throw new Exception("CustomAlarmsDao.GetPayoutAlarm -> 'transaction is null' ");
        }
        // The unit becomes the DATEADD datepart and the value becomes @pInterval. Together they
        // define the window, for example a unit rendered as HOUR with a value of 24 gives
        // DATEADD(HOUR, -24, GETDATE()), the last 24 hours.
        var payoutUnit = _parametersServices.AlarmsPayoutPeriodUnderStudyUnit;
        var payoutValue = _parametersServices.AlarmsPayoutPeriodUnderStudyValue;

        StringBuilder sql = new StringBuilder();
        sql.AppendLine("     SELECT   ISNULL(TS_PLAYED_WON_FLAGS,0) AS PLAYED_WON_FLAGS                        ");
        sql.AppendLine("            , TE_NAME                                                                  ");
        sql.AppendLine("            , TE_PROVIDER_ID                                                           ");
        // Terminals with no theoretical payout of their own fall back to the default payout bound
        // as @pGPPayOut.
        sql.AppendLine("            , SUM(ISNULL(TE_THEORETICAL_PAYOUT, @pGPPayOut)) AS THEORETICAL_PAYOUT     ");
        sql.AppendLine("            , SUM(ISNULL(A3.PLAYED,0)) AS CURRENT_PAYOUT_PLAYED                        ");
        sql.AppendLine("            , SUM(ISNULL(A3.WON,0)) AS CURRENT_PAYOUT_WON                              ");
        sql.AppendLine("            , TS_TERMINAL_ID                                                           ");
        sql.AppendLine("       FROM   TERMINALS                                                                ");
        sql.AppendLine("  LEFT JOIN   TERMINAL_STATUS ON   TE_TERMINAL_ID = TS_TERMINAL_ID                     ");
        // The derived table A3 gives one row per terminal, with the played (meter code 0) and won
        // (meter code 1) increments inside the window, each divided by 100 and cast to
        // DECIMAL(18,2). Because of the LEFT JOIN, terminals with no history in the window still
        // appear, and their played and won sums fall back to 0.
        sql.AppendLine("  LEFT JOIN (                                                                          ");
        sql.AppendLine("            SELECT   TSMH_TERMINAL_ID     AS TERMINAL_ID                               ");
        sql.AppendLine("                   , CAST(SUM(CASE WHEN TSMH_METER_CODE = 0 THEN                       ");
        sql.AppendLine("                      TSMH_METER_INCREMENT ELSE 0 END)/100 AS DECIMAL(18,2)) AS PLAYED ");
        sql.AppendLine("                   , CAST(SUM(CASE WHEN TSMH_METER_CODE = 1 THEN                       ");
        sql.AppendLine("                       TSMH_METER_INCREMENT ELSE 0 END)/100 AS DECIMAL(18,2)) AS WON   ");
        sql.AppendLine("              FROM   TERMINAL_SAS_METERS_HISTORY                                       ");
        sql.AppendLine("             WHERE   TSMH_METER_CODE IN (0,1)                                          ");
        sql.AppendLine("               AND   TSMH_TYPE = @pTsmhType                                            ");
        sql.AppendLine("               AND   TSMH_DATETIME > DATEADD(UNIT, -@pInterval, GETDATE())             ");
        sql.AppendLine("          GROUP BY   TSMH_TERMINAL_ID                                                  ");
        sql.AppendLine("          ) AS A3 ON A3.TERMINAL_ID = TE_TERMINAL_ID                                   ");
        sql.AppendLine("   GROUP BY TS_PLAYED_WON_FLAGS, TE_NAME, TE_PROVIDER_ID, TS_TERMINAL_ID               ");
        // SQL Server does not accept a parameter as the DATEADD datepart, so the literal
        // placeholder UNIT is replaced in the text with the configured unit string before the
        // query runs.
        sql.Replace("UNIT", _resourceServices.GetPeriodUnitString(payoutUnit));

        // The query returns one row per terminal in TERMINALS; only the requested terminal's row
        // is kept below.
        var parameters = new Dictionary<string, object>()
        {
          { ParameterTerminalId, terminalId},
          { "@pGPPayOut",_parametersServices.PlayerTrackingTerminalDefaultPayout},
          { "@pTsmhType", 1 },
          { ParameterInterval, payoutValue }
        };
        // The query has no terminal filter, so the first table of the returned DataSet may hold a
        // row for every terminal. Columns are read by position, so the SELECT order above must
        // stay in step with the indexes used below.
        DataSet dataSet = ExecuteAdapterFill(transaction, sql.ToString(), 0, CommandType.Text, parameters);

        if (dataSet.Tables[0].Rows.Count > 0)
        {
          foreach (DataRow row in dataSet.Tables[0].Rows)
          {
            // DBNull values become 0 or an empty string. The direct casts assume the column types
            // are int, string and decimal, and a different type would throw into the catch block.
            // Note that bill_flags is filled from PLAYED_WON_FLAGS.
            PayoutAlarm a = new PayoutAlarm
            {
              bill_flags = row[0] == DBNull.Value ? 0 : (int)row[0],
              terminal_name = row[1] == DBNull.Value ? "" : (string)row[1],
              provider_id = row[2] == DBNull.Value ? "" : (string)row[2],
              payout_theorical = row[3] == DBNull.Value ? 0 : (decimal)row[3],
              payout_played = row[4] == DBNull.Value ? 0 : (decimal)row[4],
              payout_won = row[5] == DBNull.Value ? 0 : (decimal)row[5],
              terminal_id = row[6] == DBNull.Value ? 0 : (int)row[6]
            };
            // Only rows for the requested terminal are kept. If that terminal is not in TERMINALS,
            // the list stays empty, just as it does on an error.
            if (a.terminal_id == terminalId)
            {
              payoutAlarms.Add(a);
            }
          }
        }
      }
      catch (Exception e)
      {
        // Swallowing the exception means callers cannot tell a failure apart from a terminal with
        // no data; both give an empty list.
        _logger.Exception(e);
      }
      // This trace line prints the list type name, not its contents, because List<T> does not
      // override ToString.
      _logger.Trace("Leave CustomAlarmsDao.PayoutAlarm(). Return: '" + payoutAlarms.ToString() + "'.");
      return payoutAlarms;
    }

    /// <summary>
    /// Gets the Jackpot Alarm
    /// </summary>
    public JackpotAlarm GetJackpotAlarm(int terminalId, IDbTransaction transaction)
    {
      _logger.Trace(string.Format("Enter CustomAlarmsDao.GetJackpotAlarm(terminalId: '{0}')", terminalId));
      // The result stays null when the terminal is unknown, when the transaction is null, or when
      // the query fails.
      JackpotAlarm jackpotAlarm = null;
      try
      {
        if (transaction == null)
        {
          throw new Exception("CustomAlarmsDao.GetJackpotAlarm -> 'transaction is null' ");
        }
        // The jackpot window has its own unit and value settings, separate from the payout window.
        var jackpotPeriodUnderStudyUnit = _parametersServices.AlarmsJackpotPeriodUnderStudyUnit;

        var jackpotValue = _parametersServices.AlarmsJackpotPeriodUnderStudyValue;

        StringBuilder sql = new StringBuilder();
        sql.AppendLine("     SELECT   ISNULL(TS_JACKPOT_FLAGS,0) AS JACKPOT_FLAGS                ");
        sql.AppendLine("            , TE_NAME                                                    ");
        sql.AppendLine("            , TE_PROVIDER_ID                                             ");
        // The handpay filters sit in the LEFT JOIN condition rather than in WHERE, so a terminal
        // with no matching handpays still returns one row. In that case ISNULL(SUM) gives 0 and
        // COUNT(HP_TERMINAL_ID) gives 0 because it ignores the NULLs from the outer join. For
        // example, two jackpots of 100 and 250 inside the window give an amount of 350 and a
        // quantity of 2.
        sql.AppendLine("            , ISNULL(SUM(HP_AMOUNT),0) AS JACKPOT_AMOUNT                 ");
        sql.AppendLine("            , COUNT(HP_TERMINAL_ID) AS JACKPOT_QUANTITY                  ");
        sql.AppendLine("       FROM   TERMINALS                                                  ");
        sql.AppendLine("  LEFT JOIN   TERMINAL_STATUS ON   TE_TERMINAL_ID = TS_TERMINAL_ID       ");
        sql.AppendLine("  LEFT JOIN   HANDPAYS ON HP_TERMINAL_ID = TE_TERMINAL_ID                ");
        sql.AppendLine("        AND   HP_TYPE = @pSiteJackpotType                                ");
        sql.AppendLine("        AND   HP_TERMINAL_ID = @pTerminalId                              ");
        sql.AppendLine("        AND   HP_DATETIME > DATEADD(UNIT, -@pInterval, GETDATE())");
        // Filtering on the terminal id in WHERE leaves at most one row per group. If the terminal
        // is missing from TERMINALS, no row comes back and the method returns null.
        sql.AppendLine("      WHERE   TE_TERMINAL_ID = @pTerminalId                              ");
        sql.AppendLine("   GROUP BY   TS_JACKPOT_FLAGS, TE_NAME, TE_PROVIDER_ID                  ");
        sql.Replace("UNIT", _resourceServices.GetPeriodUnitString(jackpotPeriodUnderStudyUnit));
        // The SqlConnection and SqlTransaction casts require the caller's transaction to come from
        // SqlClient; any other provider throws an InvalidCastException, which is logged by the
        // catch block.
        using (SqlCommand cmd = new SqlCommand(sql.ToString(), (SqlConnection)transaction.Connection, (SqlTransaction)transaction))
        {
          cmd.Parameters.Add(ParameterTerminalId, System.Data.SqlDbType.Int).Value = terminalId;
          // The handpay type comes from the HANDPAY_TYPE.JACKPOT constant and is bound as BigInt.
          cmd.Parameters.Add("@pSiteJackpotType", System.Data.SqlDbType.BigInt).Value = WSI.Common.HANDPAY_TYPE.JACKPOT;
          cmd.Parameters.Add(ParameterInterval, System.Data.SqlDbType.Int).Value = jackpotValue;
          using (SqlDataReader reader = cmd.ExecuteReader())
          {
            // Only the first row is read; the WHERE filter on the terminal id is what keeps the
            // result to a single terminal.
            if (reader.Read())
            {
              // terminal_id is taken from the argument, not from the row, since the SELECT does
              // not return it. Reader ordinals follow the SELECT column order.
              jackpotAlarm = new JackpotAlarm
              {
                terminal_id = terminalId,
                jackpot_flags = reader.IsDBNull(0) ? 0 : reader.GetInt32(0),
                terminal_name = reader.IsDBNull(1) ? "" : reader.GetString(1),
                provider_id = reader.IsDBNull(2) ? "" : reader.GetString(2),
                jackpot_amount = reader.IsDBNull(3) ? 0 : reader.GetDecimal(3),
                jackpot_quantity = reader.IsDBNull(4) ? 0 : reader.GetInt32(4)
              };
            }
          }
        }
      }
      catch (Exception e)
      {
        _logger.Exception(e);
      }

      _logger.Trace("Leave CustomAlarmsDao.GetJackpotAlarm(). Return: '" + (jackpotAlarm == null ? "" : jackpotAlarm.ToString()) + "'.");
      return jackpotAlarm;
    }

    /// <summary>
    /// Works like GetJackpotAlarm, but for canceled-credit handpays inside the canceled-credit
    /// window. It returns null when the terminal is missing, when the transaction is null, or when
    /// the query fails.
    /// </summary>
    public CanceledCreditAlarm GetCanceledCredit(int terminalId, IDbTransaction transaction)
    {
      _logger.Trace(string.Format("Enter CustomAlarmsDao.GetCanceledCredit(terminalId: '{0}')", terminalId));
      CanceledCreditAlarm canceledCreditAlarm = null;
      try
      {
        if (transaction == null)
        {
          throw new Exception("CustomAlarmsDao.GetCanceledCredit -> 'transaction is null' ");
        }

        var canceledCreditPeriodUnderStudyUnit = _parametersServices.AlarmsCanceledCreditPeriodUnderStudyUnit;

        var canceledCreditValue = _parametersServices.AlarmsCanceledCreditPeriodUnderStudyValue;

        StringBuilder sql = new StringBuilder();
        // The flags column read here is TS_JACKPOT_FLAGS, and it is mapped into
        // canceled_credit_flags below.
        sql.AppendLine("     SELECT   ISNULL(TS_JACKPOT_FLAGS,0) AS JACKPOT_FLAGS            ");
        sql.AppendLine("            , TE_NAME                                                ");
        sql.AppendLine("            , TE_PROVIDER_ID                                         ");
        sql.AppendLine("            , ISNULL(SUM(HP_AMOUNT),0) AS CANCELED_CREDIT_AMOUNT     ");
        sql.AppendLine("            , COUNT(HP_TERMINAL_ID) AS CANCELED_CREDIT_QUANTITY      ");
        sql.AppendLine("       FROM   TERMINALS                                              ");
        sql.AppendLine("  LEFT JOIN   TERMINAL_STATUS ON   TE_TERMINAL_ID = TS_TERMINAL_ID   ");
        sql.AppendLine("  LEFT JOIN   HANDPAYS ON HP_TERMINAL_ID = TE_TERMINAL_ID            ");
        // As in the jackpot query, the handpay filters are in the join condition. A terminal with
        // no canceled credits in the window therefore still yields one row with amount 0 and
        // quantity 0.
        sql.AppendLine("        AND   HP_TYPE = @pSiteCanceledCreditType                     ");
        sql.AppendLine("        AND   HP_TERMINAL_ID = @pTerminalId                          ");
        sql.AppendLine("        AND   HP_DATETIME > DATEADD(UNIT, -@pInterval, GETDATE())  ");
        sql.AppendLine("      WHERE   TE_TERMINAL_ID = @pTerminalId                          ");
        sql.AppendLine("   GROUP BY   TS_JACKPOT_FLAGS, TE_NAME, TE_PROVIDER_ID              ");
        sql.Replace("UNIT", _resourceServices.GetPeriodUnitString(canceledCreditPeriodUnderStudyUnit));

        using (SqlCommand cmd = new SqlCommand(sql.ToString(), (SqlConnection)transaction.Connection, (SqlTransaction)transaction))
        {
          cmd.Parameters.Add(ParameterTerminalId, System.Data.SqlDbType.Int).Value = terminalId;
          // The handpay type is bound from HANDPAY_TYPE.CANCELLED_CREDITS.
          cmd.Parameters.Add("@pSiteCanceledCreditType", System.Data.SqlDbType.BigInt).Value = WSI.Common.HANDPAY_TYPE.CANCELLED_CREDITS;
          cmd.Parameters.Add(ParameterInterval, System.Data.SqlDbType.Int).Value = canceledCreditValue;
          using (SqlDataReader reader = cmd.ExecuteReader())
          {
            if (reader.Read())
            {
              canceledCreditAlarm = new CanceledCreditAlarm()
              {
                terminal_id = terminalId,
                canceled_credit_flags = reader.IsDBNull(0) ? 0 : reader.GetInt32(0),
                terminal_name = reader.IsDBNull(1) ? "" : reader.GetString(1),
                provider_id = reader.IsDBNull(2) ? "" : reader.GetString(2),
                canceled_credit_amount = reader.IsDBNull(3) ? 0 : reader.GetDecimal(3),
                canceled_credit_quantity = reader.IsDBNull(4) ? 0 : reader.GetInt32(4)
              };
            }
          }
        }
      }
      catch (Exception e)
      {
        _logger.Exception(e);
      }

      _logger.Trace("Leave CustomAlarmsDao.GetCanceledCredit(). Return: '" + (canceledCreditAlarm == null ? "" : canceledCreditAlarm.ToString()) + "'.");
      return canceledCreditAlarm;
    }

    /// <summary>
    /// Counts the counterfeit-bill alarms raised for the terminal inside the counterfeit window,
    /// together with the terminal's bill flags. It returns null when the terminal is missing, when
    /// the transaction is null, or when the query fails.
    /// </summary>
    public CounterFeitAlarm GetCounterFeitAlarm(int terminalId, IDbTransaction transaction)
    {
      _logger.Trace(string.Format("Enter CustomAlarmsDao.GetCounterFeitAlarm(terminalId: '{0}')", terminalId));
      CounterFeitAlarm counterFeitAlarm = null;
      try
      {
        if (transaction == null)
        {
          throw new Exception("CustomAlarmsDao.GetCounterFeitAlarm -> 'transaction is null' ");
        }

        var counterFeitPeriodUnderStudyUnit = _parametersServices.AlarmsCounterfeitPeriodUnderStudyUnit;

        var counterFeitValue = _parametersServices.AlarmsCounterfeitPeriodUnderStudyValue;

        StringBuilder sql = new StringBuilder();
        sql.AppendLine("     SELECT   ISNULL(TS_BILL_FLAGS,0) AS BILL_FLAGS                                  ");
        sql.AppendLine("            , TE_NAME                                                                ");
        sql.AppendLine("            , TE_PROVIDER_ID                                                         ");
        sql.AppendLine("            , ISNULL(A1.COUNTERFEIT_EXCEEDED,0) AS COUNTERFEIT_EXCEEDED              ");
        sql.AppendLine("       FROM   TERMINALS                                                              ");
        sql.AppendLine("  LEFT JOIN   TERMINAL_STATUS ON   TE_TERMINAL_ID = TS_TERMINAL_ID                   ");
        // The derived table A1 counts the matching ALARMS rows for this terminal. The LEFT JOIN
        // plus ISNULL turns "no alarms in the window" into 0 instead of dropping the terminal's
        // row.
        sql.AppendLine("  LEFT JOIN (                                                                        ");
        sql.AppendLine("            SELECT   AL_SOURCE_ID AS TERMINAL_ID                                     ");
        sql.AppendLine("                   , COUNT(1)     AS COUNTERFEIT_EXCEEDED                            ");
        sql.AppendLine("              FROM   ALARMS                                                          ");
        sql.AppendLine("             WHERE   AL_ALARM_CODE  = @pAlarmCode                                    ");
        sql.AppendLine("               AND   AL_SEVERITY    = @pAlarmSeverity                                ");
        sql.AppendLine("               AND   AL_SOURCE_CODE = @pAlarmSourceCode                              ");
        sql.AppendLine("               AND   AL_SOURCE_ID   = @pTerminalId                                   ");
        sql.AppendLine("               AND   AL_DATETIME    > DATEADD(UNIT, -@pInterval, GETDATE())  ");
        sql.AppendLine("          GROUP BY   AL_SOURCE_ID                                                    ");
        sql.AppendLine("          ) AS A1 ON A1.TERMINAL_ID = TE_TERMINAL_ID                                 ");
        sql.AppendLine("      WHERE   TE_TERMINAL_ID = @pTerminalId                                          ");
        sql.Replace("UNIT", _resourceServices.GetPeriodUnitString(counterFeitPeriodUnderStudyUnit));
        using (SqlCommand cmd = new SqlCommand(sql.ToString(), (SqlConnection)transaction.Connection, (SqlTransaction)transaction))
        {
          cmd.Parameters.Add(ParameterTerminalId, System.Data.SqlDbType.Int).Value = terminalId;
          // The alarm code, severity and source code together select which ALARMS rows are
          // counted. The severity and source code are fixed literals here, not settings.
          cmd.Parameters.Add("@pAlarmCode", System.Data.SqlDbType.Int).Value = (int)AlarmCode.CounterfeitBillInserted;
          cmd.Parameters.Add("@pAlarmSeverity", System.Data.SqlDbType.Int).Value = 1;
          cmd.Parameters.Add("@pAlarmSourceCode", System.Data.SqlDbType.Int).Value = 5;
          cmd.Parameters.Add(ParameterInterval, System.Data.SqlDbType.Int).Value = counterFeitValue;
          using (SqlDataReader reader = cmd.ExecuteReader())
          {
            if (reader.Read())
            {
              // bill_quantity holds the alarm count from A1, not a number of bills taken from the
              // meters.
              counterFeitAlarm = new CounterFeitAlarm
              {
                terminal_id = terminalId,
                bill_flags = reader.IsDBNull(0) ? 0 : reader.GetInt32(0),
                terminal_name = reader.IsDBNull(1) ? "" : reader.GetString(1),
                provider_id = reader.IsDBNull(2) ? "" : reader.GetString(2),
                bill_quantity = reader.IsDBNull(3) ? 0 : reader.GetInt32(3)
              };
            }
          }
        }
      }
      catch (Exception e)
      {
        _logger.Exception(e);
      }
      _logger.Trace("Leave CustomAlarmsDao.GetCounterFeitAlarm(). Return: '" + (counterFeitAlarm == null ? "" : counterFeitAlarm.ToString()) + "'.");
      return counterFeitAlarm;
    }

    /// <summary>
    /// Sums played amount and count from play sessions that finished inside the configured period.
    /// </summary>
    public PlayedAlarm GetPlayedAlarm(int terminalId, IDbTransaction transaction)
    {
      _logger.Trace(string.Format("Enter CustomAlarmsDao.GetPlayedAlarm(terminalId: '{0}')", terminalId));
      // The result stays null when the terminal is unknown, when the transaction is null, or when
      // the query fails.
      PlayedAlarm playedAlarm = null;
      try
      {
        if (transaction == null)
        {
          throw new Exception("CustomAlarmsDao.GetPlayedAlarm -> 'transaction is null' ");
        }

        // Played and won share one period setting, so changing it moves both windows.
        var playedPeriodUnderStudyUnit = _parametersServices.AlarmsPlayedWonPeriodUnderStudyUnit;

        var playedValue = _parametersServices.AlarmsPlayedWonPeriodUnderStudyValue;

        StringBuilder sql = new StringBuilder();
        sql.AppendLine("     SELECT   ISNULL(TS_PLAYED_WON_FLAGS,0) AS PLAYED_WON_FLAGS ");
        sql.AppendLine("            , TE_NAME ");
        sql.AppendLine("            , TE_PROVIDER_ID ");
        sql.AppendLine("            , ISNULL(SUM(PS_PLAYED_AMOUNT),0) AS PLAYED_AMOUNT ");
        sql.AppendLine("            , ISNULL(SUM(PS_PLAYED_COUNT),0) AS PLAYED_COUNT ");
        sql.AppendLine("       FROM   TERMINALS ");
        sql.AppendLine("  LEFT JOIN   TERMINAL_STATUS ON   TE_TERMINAL_ID = TS_TERMINAL_ID ");
        // Sessions are matched on their finish time, so a session still open or finished before
        // the window adds nothing. A terminal without such sessions yields 0 amount and 0 count
        // because the filters are in the join condition.
        sql.AppendLine("  LEFT JOIN   PLAY_SESSIONS ON PS_TERMINAL_ID = TE_TERMINAL_ID ");
        sql.AppendLine("        AND   PS_TERMINAL_ID = @pTerminalId ");
        sql.AppendLine("        AND   PS_FINISHED > DATEADD(UNIT, -@pInterval, GETDATE()) ");
        sql.AppendLine("      WHERE   TE_TERMINAL_ID = @pTerminalId ");
        sql.AppendLine("   GROUP BY   TS_PLAYED_WON_FLAGS, TE_NAME, TE_PROVIDER_ID ");
        sql.Replace("UNIT", _resourceServices.GetPeriodUnitString(playedPeriodUnderStudyUnit));
        // The query text is the same as in GetWonAlarm except for the summed columns; the two must
        // be kept in step if the filters change.
        using (SqlCommand cmd = new SqlCommand(sql.ToString(), (SqlConnection)transaction.Connection, (SqlTransaction)transaction))
        {
          cmd.Parameters.Add(ParameterTerminalId, System.Data.SqlDbType.Int).Value = terminalId;
          cmd.Parameters.Add(ParameterInterval, System.Data.SqlDbType.Int).Value = playedValue;
          using (SqlDataReader reader = cmd.ExecuteReader())
          {
            // Ordinals 3 and 4 are read as decimal and int; a different column type would throw
            // into the catch block and leave the result null.
            if (reader.Read())
            {
              playedAlarm = new PlayedAlarm()
              {
                terminal_id = terminalId,
                played_flags = reader.IsDBNull(0) ? 0 : reader.GetInt32(0),
                terminal_name = reader.IsDBNull(1) ? "" : reader.GetString(1),
                provider_id = reader.IsDBNull(2) ? "" : reader.GetString(2),
                played_amount = reader.IsDBNull(3) ? 0 : reader.GetDecimal(3),
                played_quantity = reader.IsDBNull(4) ? 0 : reader.GetInt32(4)
              };
            }
          }
        }
      }
      catch (Exception e)
      {
        _logger.Exception(e);
      }
      _logger.Trace("Leave CustomAlarmsDao.GetPlayedAlarm(). Return: '" + (playedAlarm == null ? "" : playedAlarm.ToString()) + "'.");
      return playedAlarm;
    }

    /// <summary>
    /// Mirror of GetPlayedAlarm for won amounts and counts, using the same played/won period
    /// settings.
    /// </summary>
    public WonAlarm GetWonAlarm(int terminalId, IDbTransaction transaction)
    {
      _logger.Trace(string.Format("Enter CustomAlarmsDao.GetWonAlarm(terminalId: '{0}')", terminalId));
      WonAlarm wonAlarm = null;
      try
      {
        if (transaction == null)
        {
          throw new Exception("CustomAlarmsDao.GetWonAlarm -> 'transaction is null' ");
        }

        // This reads the same played/won unit and value as GetPlayedAlarm, so both alarms always
        // cover the same window.
        var wonPeriodUnderStudyUnit = _parametersServices.AlarmsPlayedWonPeriodUnderStudyUnit;
        var wonValue = _parametersServices.AlarmsPlayedWonPeriodUnderStudyValue;

        StringBuilder sql = new StringBuilder();
        sql.AppendLine("     SELECT   ISNULL(TS_PLAYED_WON_FLAGS,0) AS PLAYED_WON_FLAGS ");
        sql.AppendLine("            , TE_NAME ");
        sql.AppendLine("            , TE_PROVIDER_ID ");
        sql.AppendLine("            , ISNULL(SUM(PS_WON_AMOUNT),0) AS WON_AMOUNT ");
        sql.AppendLine("            , ISNULL(SUM(PS_WON_COUNT),0) AS WON_COUNT ");
        sql.AppendLine("       FROM   TERMINALS ");
        sql.AppendLine("  LEFT JOIN   TERMINAL_STATUS ON   TE_TERMINAL_ID = TS_TERMINAL_ID ");
        sql.AppendLine("  LEFT JOIN   PLAY_SESSIONS ON PS_TERMINAL_ID = TE_TERMINAL_ID ");
        sql.AppendLine("        AND   PS_TERMINAL_ID = @pTerminalId ");
        sql.AppendLine("        AND   PS_FINISHED > DATEADD(UNIT, -@pInterval, GETDATE()) ");
        sql.AppendLine("      WHERE   TE_TERMINAL_ID = @pTerminalId ");
        sql.AppendLine("   GROUP BY   TS_PLAYED_WON_FLAGS, TE_NAME, TE_PROVIDER_ID ");
        sql.Replace("UNIT", _resourceServices.GetPeriodUnitString(wonPeriodUnderStudyUnit));
        using (SqlCommand cmd = new SqlCommand(sql.ToString(), (SqlConnection)transaction.Connection, (SqlTransaction)transaction))
        {
          cmd.Parameters.Add(ParameterTerminalId, System.Data.SqlDbType.Int).Value = terminalId;
          cmd.Parameters.Add(ParameterInterval, System.Data.SqlDbType.Int).Value = wonValue;
          using (SqlDataReader reader = cmd.ExecuteReader())
          {
            if (reader.Read())
            {
              // won_flags comes from the same TS_PLAYED_WON_FLAGS column that GetPlayedAlarm maps
              // into played_flags.
              wonAlarm = new WonAlarm
              {
                terminal_id = terminalId,
                won_flags = reader.IsDBNull(0) ? 0 : reader.GetInt32(0),
                terminal_name = reader.IsDBNull(1) ? "" : reader.GetString(1),
                provider_id = reader.IsDBNull(2) ? "" : reader.GetString(2),
                won_amount = reader.IsDBNull(3) ? 0 : reader.GetDecimal(3),
                won_quantity = reader.IsDBNull(4) ? 0 : reader.GetInt32(4)
              };
            }
          }
        }
      }
      catch (Exception e)
      {
        _logger.Exception(e);
      }
      _logger.Trace("Leave CustomAlarmsDao.GetWonAlarm(). Return: '" + (wonAlarm == null ? "" : wonAlarm.ToString()) + "'.");
      return wonAlarm;
    }

    /// <summary>
    /// Returns the time of the newest high-roller alarm for the account since the previous day's
    /// opening, or null if there is none. Unlike the terminal methods, this one has no try/catch,
    /// so a null transaction or a query error reaches the caller as an exception.
    /// </summary>
    public DateTime? GetLastHighrollerAlarm(long accountId, IDbTransaction transaction)
    {
      _logger.Trace(string.Format("Enter CustomAlarmsDao.GetLastHighrollerAlarm(accountId : '{0}')", accountId));
      if (transaction == null)
      {
        throw new Exception("CustomAlarmsDao.GetLastHighrollerAlarm -> 'transaction is null' ");
      }
      StringBuilder sql = new StringBuilder();
      sql.AppendLine("     SELECT TOP 1 AL_ALARM_ID, AL_SOURCE_ID AS TERMINAL_ID, AL_DATETIME  ");
      sql.AppendLine("     FROM  ALARMS                                                        ");
      // TOP 1 combined with ORDER BY AL_DATETIME DESC picks the most recent matching alarm.
      // AL_ALARM_ID and TERMINAL_ID are selected but only AL_DATETIME is read.
      sql.AppendLine("       WHERE AL_DATETIME >= @pTodayOpening                               ");
      sql.AppendLine("     AND AL_ACCOUNT_ID = @pAccountId                                     ");
      sql.AppendLine("     AND AL_ALARM_CODE = @pAlarmCode                                     ");
      sql.AppendLine("     ORDER BY AL_DATETIME DESC                                           ");

      var parameters = new Dictionary<string, object>()
      {
        { "@pTodayOpening", _miscDatabaseService.TodayOpening.AddDays(-1)},
        { "@pAccountId", accountId},
        { "@pAlarmCode", (int)AlarmCode.HighRollerPlayerInMachine}
      };
      DataSet dataSet = ExecuteAdapterFill(transaction, sql.ToString(), 0, CommandType.Text, parameters);

      DateTime? date = null;
      // An empty first table means no alarm in the range, and the method returns null.
      if (dataSet.Tables[0].Rows.Count > 0)
      {
        DataRow row = dataSet.Tables[0].Rows[0];
        // The column is read by name and cast straight to DateTime; a NULL AL_DATETIME would make
        // this cast throw.
        date = (DateTime)row["AL_DATETIME"];
      }

      _logger.Trace("Leave CustomAlarmsDao.GetLastHighrollerAlarm(). Return: '" + date.ToString() + "'");

      return date;
    }
  }
}
