using System;
using System.Collections.Generic;
using System.Data;
using Bralavia.Alarms.Application.BusinessLayer.CustomAlarms.Dtos;
using Bralavia.Alarms.Application.BusinessLayer.CustomAlarms.Interfaces;
using Bralavia.Alarms.Application.BusinessLayer.Mappers.Interfaces;
using Bralavia.Alarms.Application.DataAccessLayer.Interfaces;
using Bralavia.Alarms.Application.DataAccessLayer.Services.Interfaces;
using Bralavia.Constants.Legacy;
using Bralavia.Drawings.Application.Services.Extensions;
using Bralavia.Logger;
using Currency = WSI.Common.Currency;

namespace Bralavia.Alarms.Application.BusinessLayer.CustomAlarms
{
  using Bralavia.Alarms.Application.CoreFramework;

  public class CustomAlarmsBusinessLogic : ICustomAlarmsBusinessLogic
  {
    private readonly ICustomAlarmsDao _customAlarmsDao;
    private readonly ICustomAlarmsBusinessLogicMappers _customAlarmsBusinessLogicMappers;
    private readonly IManagerServices _managerServices;
    private readonly IExtendedLogger _logger;

    #region constructor
    public CustomAlarmsBusinessLogic(
      ICustomAlarmsDao customAlarmsDao,
      ICustomAlarmsBusinessLogicMappers customAlarmsBusinessLogicMappers,
      IManagerServices managerServices,
      IExtendedLogger logger
    )
    {
      _customAlarmsDao = customAlarmsDao;
      _customAlarmsBusinessLogicMappers = customAlarmsBusinessLogicMappers;
      _managerServices = managerServices;
      _logger = logger;
    }
    #endregion
    #region Public
    /// <summary>
    /// Se inicia la logica del negocio para detectar y generar alarmas
    /// </summary>
    /// <param name="customAlarmDto"></param>
    /// <param name="registerFunction"></param>
    /// <param name="createPlayerNotificationAction"></param>
    /// <param name="isLevelAllowedFunction"></param>
    /// <param name="terminalStatusdbSetValuesFunction"></param>
    /// <param name="transaction"></param>
    /// <returns></returns>
    public bool ConditionalRegister(CustomAlarmDto customAlarmDto
      , Func<AlarmSourceCode, long, string, long, string, AlarmSeverity, DateTime, bool, DateTime, long, IDbTransaction, long?, bool> registerFunction
      , Action<AlarmCode, int, string, long> createPlayerNotificationAction
      , Func<int, int, bool> isLevelAllowedFunction
      , Func<CustomAlarmsTypes, int, int, long, IDbTransaction, bool> terminalStatusdbSetValuesFunction
      , IDbTransaction transaction)
    {
      _logger.Trace("Enter CustomAlarmsBusinessLogic.ConditionalRegister(customAlarmDto: " + customAlarmDto + " ).");

      bool result = false;

      if (customAlarmDto != null)
      {
        // Each type runs only when its enable parameter is on. Otherwise result stays false.
        switch (customAlarmDto.AlarmType)
        {
          // Alarma de Payout
          case CustomAlarmsTypes.PAYOUT:
            if (_managerServices.ParametersServices.AlarmsPayoutEnabled)
            {
              var payoutAlarmDtos = _customAlarmsBusinessLogicMappers.PayoutsMapper.Map(_customAlarmsDao.GetPayoutAlarm(customAlarmDto.TerminalId, transaction));
              foreach (var alarmDto in ConditionalRegisterTypePayout(payoutAlarmDtos))
              {
                // The builders do not set TerminalId, so it is copied from the request before
                // registering.
                alarmDto.TerminalId = customAlarmDto.TerminalId;
                result = SetStatusBitmaskAndInsertAlarm(alarmDto, registerFunction, createPlayerNotificationAction, terminalStatusdbSetValuesFunction, transaction);
              }
            }
            break;
          // Alarma de Jackpot
          case CustomAlarmsTypes.JACKPOT:
            if (_managerServices.ParametersServices.AlarmsJackpotEnabled)
            {
              var jackpotAlarmDto = _customAlarmsBusinessLogicMappers.JackpotsMapper.Map(_customAlarmsDao.GetJackpotAlarm(customAlarmDto.TerminalId, transaction));
              if (jackpotAlarmDto != null)
              {
                AlarmDto alarmDto = ConditionalRegisterTypeJackpot(jackpotAlarmDto);
                if (alarmDto != null && alarmDto.NewFlagStatus)
                {
                  alarmDto.TerminalId = customAlarmDto.TerminalId;
                  result = SetStatusBitmaskAndInsertAlarm(alarmDto, registerFunction, createPlayerNotificationAction, terminalStatusdbSetValuesFunction, transaction);
                }
              }
            }
            break;
          // Alarma de Cancelación de creditos
          case CustomAlarmsTypes.CANCELED_CREDIT:
            if (_managerServices.ParametersServices.AlarmsCanceledCreditEnabled)
            {
              var canceledCreditDto = _customAlarmsBusinessLogicMappers.CanceledCreditsMapper.Map(_customAlarmsDao.GetCanceledCredit(customAlarmDto.TerminalId, transaction));
              if (canceledCreditDto != null)
              {
                AlarmDto alarmDto = ConditionalRegisterTypeCanceledCredit(canceledCreditDto);
                if (alarmDto != null && alarmDto.NewFlagStatus)
                {
                  alarmDto.TerminalId = customAlarmDto.TerminalId;
                  result = SetStatusBitmaskAndInsertAlarm(alarmDto, registerFunction, createPlayerNotificationAction, terminalStatusdbSetValuesFunction, transaction);
                }
              }
            }
            break;
          // Alarma de Billetes falsos
          case CustomAlarmsTypes.COUNTERFEIT:
            if (_managerServices.ParametersServices.AlarmsCounterfeitEnabled)
            {
              var counterfeitDto = _customAlarmsBusinessLogicMappers.CounterFeitsMapper.Map(_customAlarmsDao.GetCounterFeitAlarm(customAlarmDto.TerminalId, transaction));
              if (counterfeitDto != null)
              {
                AlarmDto alarmDto = ConditionalRegisterTypeCounterFeit(counterfeitDto);
                // The builder never returns null, so no null check is needed before reading
                // NewFlagStatus.
                if (alarmDto.NewFlagStatus)
                {
                  alarmDto.TerminalId = customAlarmDto.TerminalId;
                  result = SetStatusBitmaskAndInsertAlarm(alarmDto, registerFunction, createPlayerNotificationAction, terminalStatusdbSetValuesFunction, transaction);
                }
              }
            }
            break;
          // Alarma de Jugado (Apostado) en una máquina
          case CustomAlarmsTypes.PLAYED:
            if (_managerServices.ParametersServices.AlarmsPlayedEnabled)
            {
              var playedDto = _customAlarmsBusinessLogicMappers.PlayedsMapper.Map(_customAlarmsDao.GetPlayedAlarm(customAlarmDto.TerminalId, transaction));
              if (playedDto != null)
              {
                AlarmDto alarmDto = ConditionalRegisterTypePlayed(playedDto);
                if (alarmDto.NewFlagStatus)
                {
                  alarmDto.TerminalId = customAlarmDto.TerminalId;
                  result = SetStatusBitmaskAndInsertAlarm(alarmDto, registerFunction, createPlayerNotificationAction, terminalStatusdbSetValuesFunction, transaction);
                }
              }
            }
            break;
          // Alarma de Ganación en una máquina
          case CustomAlarmsTypes.WON:
            if (_managerServices.ParametersServices.AlarmsWonEnabled)
            {
              var wonDto = _customAlarmsBusinessLogicMappers.WonsMapper.Map(_customAlarmsDao.GetWonAlarm(customAlarmDto.TerminalId, transaction));
              if (wonDto != null)
              {
                AlarmDto alarmDto = ConditionalRegisterTypeWon(wonDto);
                if (alarmDto != null && alarmDto.NewFlagStatus)
                {
                  alarmDto.TerminalId = customAlarmDto.TerminalId;
                  result = SetStatusBitmaskAndInsertAlarm(alarmDto, registerFunction, createPlayerNotificationAction, terminalStatusdbSetValuesFunction, transaction);
                }
              }
            }
            break;
          // Alarma de HighRoller
          case CustomAlarmsTypes.HIGHROLLER:
            if (_managerServices.ParametersServices.AlarmsHighRollerEnabled)
            {
              var highrollerAlarmDtos = GetHighrollerAlarm(customAlarmDto.CustomerPlayerDto, isLevelAllowedFunction, transaction);
              // High-roller DTOs already carry the player's own TerminalId.
              foreach (var alarmDto in ConditionalRegisterTypeHighroller(highrollerAlarmDtos))
              {
                result = SetStatusBitmaskAndInsertAlarm(alarmDto, registerFunction, createPlayerNotificationAction, terminalStatusdbSetValuesFunction, transaction);
              }
            }
            break;
          // Alarma no controlada.
          default:
            // Unhandled types never register and return false.
            result = false;
            break;
        }
      }

      _logger.Trace("Leave CustomAlarmsBusinessLogic.ConditionalRegister(). Return: '" + result + "'.");
      return result;
    }

    /// <summary>
    /// Obtiene info de cuentas jugando altas apuestas
    /// </summary>
    /// <param name="customersPlayingDto"></param>
    /// <param name="isLevelAllowed"></param>
    /// <param name="transaction"></param>
    public IEnumerable<HighrollerAlarmDto> GetHighrollerAlarm(IEnumerable<CustomerPlayerDto> customersPlayingDto, Func<int, int, bool> isLevelAllowed, IDbTransaction transaction)
    {
      _logger.Trace("Enter CustomAlarmsBusinessLogic.GetHighrollerAlarm(customersPlaying): '" + customersPlayingDto?.ToJson() + "'.");

      HighrollerAlarmDto highrollerAlarmDto = new HighrollerAlarmDto();
      var highrollerAlarmDtos = new List<HighrollerAlarmDto>();

      try
      {
        // A null input is thrown, logged by the catch below and returns the empty list.
        if (customersPlayingDto == null)
        {
          throw new Exception("customersPlayingDto == null");
        }

        // With both limits at 0 or below nothing can qualify, so an empty list is returned.
        if (_managerServices.ParametersServices.AlarmsHighRollerLimitBetAverage <= 0 && _managerServices.ParametersServices.AlarmsHighRollerLimitCoinIn <= 0)
        {
          return highrollerAlarmDtos;
        }

        // A non-positive period would give a DateLimit at or after now, so nothing is evaluated.
        if (_managerServices.ParametersServices.AlarmsHighRollerPeriodUnderStudyValue <= 0)
        {
          return highrollerAlarmDtos;
        }

        var periodValue = _managerServices.ParametersServices.AlarmsHighRollerPeriodUnderStudyValue;
        var limitBetAverage = _managerServices.ParametersServices.AlarmsHighRollerLimitBetAverage;
        var limitCoinIn = _managerServices.ParametersServices.AlarmsHighRollerLimitCoinIn;
        var processAnonymous = _managerServices.ParametersServices.AlarmsHighRollerProcessAnonymous;
        var levelLimit = _managerServices.ParametersServices.AlarmsHighRollerLevels;

        var customersPlayingDtoList = new List<CustomerPlayerDto>();
        
        foreach (var customerPlayingDto in customersPlayingDto)
        {
          var itemFound = false;
          // The three checks are chained through itemFound, so a player is added at most once.
          // Both limits exceeded, coin-in only, or bet average only each qualify when that limit
          // is positive.
          if (limitBetAverage > 0 && limitCoinIn > 0 &&
              customerPlayingDto.AverageBet > limitBetAverage && customerPlayingDto.PlayedAmount > limitCoinIn)
          {
            customersPlayingDtoList.Add(customerPlayingDto);
            itemFound = true;
          }
          
          if (!itemFound && limitCoinIn > 0 && customerPlayingDto.PlayedAmount > limitCoinIn)
          {
            customersPlayingDtoList.Add(customerPlayingDto);
            itemFound = true;
          }

          if (!itemFound && limitBetAverage > 0 && customerPlayingDto.AverageBet > limitBetAverage)
          {
            customersPlayingDtoList.Add(customerPlayingDto);
          }
        }

        foreach (var customerPlayingDto in customersPlayingDtoList)
        {
          highrollerAlarmDto = new HighrollerAlarmDto();
          // DateLimit is the start of the study window. Example: period 30 gives now minus 30
          // minutes.
          highrollerAlarmDto.DateLimit = _managerServices.WgdbServices.Now.AddMinutes(-periodValue);

          if (limitCoinIn > 0)
          {
            // The message key follows which limits are configured, not which one this player
            // exceeded.
            highrollerAlarmDto.AlarmMessage = limitBetAverage > 0 
              ? "STR_CUSTOM_ALARMS_HIGHROLLER"            // Apuesta media > límite apuesta && jugado > limite jugado
              : "STR_CUSTOM_ALARMS_HIGHROLLER_COIN_IN";   // Jugado > límite jugado
          }
          else
          {
            highrollerAlarmDto.AlarmMessage = "STR_CUSTOM_ALARMS_HIGHROLLER_BET_AVERAGE"; // Apuesta media > límite apuesta
          }

          var userType = customerPlayingDto.UserType;
          // && binds tighter than ||. The player is skipped when anonymous players are not
          // processed and the player is anonymous (userType zero), or when a level limit is set
          // and the level is not allowed.
          if (!processAnonymous && userType == 0 || levelLimit > 0 && !isLevelAllowed(customerPlayingDto.HolderLevel, levelLimit))
          {
            continue;
          }

          highrollerAlarmDto.PlayedWonFlags = customerPlayingDto.PlayedWonFlags;

          highrollerAlarmDto.TerminalId = customerPlayingDto.TerminalId;
          highrollerAlarmDto.TerminalName = customerPlayingDto.TerminalName;
          highrollerAlarmDto.ProviderId = customerPlayingDto.ProviderId;
          highrollerAlarmDto.AccountId = customerPlayingDto.AccountId;
          highrollerAlarmDto.PlaySessionStartDate = customerPlayingDto.PsStarted;

          if (!string.IsNullOrEmpty(customerPlayingDto.ProviderName))
          {
            highrollerAlarmDto.ProviderName = customerPlayingDto.ProviderName;
          }

          // With no provider name, the provider id is shown instead.
          if (string.IsNullOrEmpty(highrollerAlarmDto.ProviderName))
          {
            highrollerAlarmDto.ProviderName = highrollerAlarmDto.ProviderId;
          }

          highrollerAlarmDto.BetAverage = customerPlayingDto.AverageBet;
          var playedAmount = customerPlayingDto.PlayedAmount;
          // Track data is kept only in cashless or Mico2 mode. Otherwise no player name is
          // resolved or shown.
          highrollerAlarmDto.TrackData = _managerServices.MiscDatabaseService.IsCashlessMode || _managerServices.MiscDatabaseService.IsMico2Mode
            ? customerPlayingDto.TrackData
            : string.Empty;
          var playerName = "";
          if (!string.IsNullOrEmpty(highrollerAlarmDto.TrackData))
          {
            playerName = _managerServices.CardNumberServices.TrackDataToExternal(highrollerAlarmDto.TrackData, 0).DataOut;
          }

          highrollerAlarmDto.AlarmMessageParam = new[] { "", "", "", "", "", "" };
          // A single space rather than "" when the bet limit is off keeps [0] non-empty, so the
          // message is still formatted with its parameters.
          highrollerAlarmDto.AlarmMessageParam[0] = limitBetAverage > 0 ? ((Currency)highrollerAlarmDto.BetAverage).ToString() : " ";
          highrollerAlarmDto.AlarmMessageParam[1] = string.IsNullOrEmpty(playerName) ? "" : ", " + playerName;
          highrollerAlarmDto.AlarmMessageParam[2] = periodValue.ToString();
          // A null unit description becomes "" so the formatted string gets no null argument.
          highrollerAlarmDto.AlarmMessageParam[3] = _managerServices.ResourceServices.GetPeriodUnitDescription((int)ResolutionUnity.MINUTE) ?? "";
          highrollerAlarmDto.AlarmMessageParam[4] = limitCoinIn > 0 ? ((Currency)playedAmount).ToString() : "";
          highrollerAlarmDto.AlarmMessageParam[5] = userType == 0
            ? $" {_managerServices.ResourceServices.GetString("STR_CUSTOM_ALARMS_HIGHROLLER_ANONYMOUS")}"
            : "";

          highrollerAlarmDto.NewFlagsStatus = true;
          highrollerAlarmDto.AlarmType = userType != 0
            ? CustomAlarmsTypes.HIGHROLLER
            : CustomAlarmsTypes.HIGHROLLER_ANONYMOUS;
          // Anonymous players (userType 0) carry no account, so the alarm and notification are not
          // linked to one.
          highrollerAlarmDto.AccountId = userType == 0 ? null : highrollerAlarmDto.AccountId;
          highrollerAlarmDto.CreateAlarm = false;
          if (highrollerAlarmDto.AlarmType == CustomAlarmsTypes.HIGHROLLER &&
              highrollerAlarmDto.AccountId != null)
          {
            // The last-alarm lookup runs only for registered players. Anonymous ones keep
            // CreateAlarm false.
            var lastHighrollerAlarm = _customAlarmsDao.GetLastHighrollerAlarm(highrollerAlarmDto.AccountId.Value, transaction);
            if (lastHighrollerAlarm.HasValue)
            {
              // CreateAlarm is true only when the account's last high-roller alarm is at or after
              // DateLimit, inside the window. With no previous alarm it stays false.
              highrollerAlarmDto.CreateAlarm = lastHighrollerAlarm.Value >= highrollerAlarmDto.DateLimit;
            }
          }

          highrollerAlarmDtos.Add(highrollerAlarmDto);
        }
      }
      catch (Exception ex)
      {
        _logger.Exception(ex);
      }
      finally
      {
        _logger.Trace("Leave CustomAlarmsBusinessLogic.GetHighrollerAlarm(). Return: '" + highrollerAlarmDtos.ToJson() + "'.");
      }

      return highrollerAlarmDtos;
    }

    /// <summary>
    /// Actualiza el bitmask y llama al stored para insertar la alarma
    /// </summary>
    /// <param name="alarmDto"></param>
    /// <param name="registerFunction"></param>
    /// <param name="createPlayerNotificationAction"></param>
    /// <param name="terminalStatusdbSetValuesFunction"></param>
    /// <param name="transaction"></param>
    /// <returns></returns>
    public bool SetStatusBitmaskAndInsertAlarm(AlarmDto alarmDto
      , Func<AlarmSourceCode, long, string, long, string, AlarmSeverity, DateTime, bool, DateTime, long, IDbTransaction, long?, bool> registerFunction
      , Action<AlarmCode, int, string, long> createPlayerNotificationAction
      , Func<CustomAlarmsTypes, int, int, long, IDbTransaction, bool> terminalStatusdbSetValuesFunction
      , IDbTransaction transaction)
    {
      _logger.Trace("Enter CustomAlarmsBusinessLogic.SetStatusBitmaskAndInsertAlarm(alarmDto: '" +
                    alarmDto?.ToString() + "')");
      bool result = false;
      if (alarmDto != null)
      {
        string providerTerminalName;
        string messageAlarm;

        int flagCustomAlarm = 0;
        bool oldFlagStatus;
        int newBitmaskAlarm;
        long alarmId = 0;
        AlarmCode alarmCode = AlarmCode.NotSet;
        try
        {
          switch (alarmDto.AlarmType)
          {
            case CustomAlarmsTypes.PAYOUT:
              flagCustomAlarm = (int) TerminalStatusFlags.FLAG_CUSTOM_PAYOUT;
              alarmCode = AlarmCode.PayoutBelowLimitAnySrorigen;
              break;
            case CustomAlarmsTypes.JACKPOT:
              flagCustomAlarm = (int) TerminalStatusFlags.FLAG_CUSTOM_JACKPOT;
              alarmCode = AlarmCode.JackpotOverLimitAnySrorigen;
              break;
            case CustomAlarmsTypes.CANCELED_CREDIT:
              flagCustomAlarm = (int) TerminalStatusFlags.FLAG_CUSTOM_CANCELED_CREDIT;
              alarmCode = AlarmCode.CanceledCreditOverLimitAnySrorigen;
              break;
            case CustomAlarmsTypes.COUNTERFEIT:
              flagCustomAlarm = (int) TerminalStatusFlags.FLAG_CUSTOM_COUNTERFEIT;
              alarmCode = AlarmCode.CounterfeitBillInserted;
              break;
            case CustomAlarmsTypes.PLAYED:
              flagCustomAlarm = (int) TerminalStatusFlags.FLAG_CUSTOM_PLAYED;
              alarmCode = AlarmCode.PlayedOverLimitAnySrorigen;
              break;
            case CustomAlarmsTypes.WON:
              flagCustomAlarm = (int) TerminalStatusFlags.FLAG_CUSTOM_WON;
              alarmCode = AlarmCode.WonOverLimitAnySrorigen;
              break;
            case CustomAlarmsTypes.HIGHROLLER:
              flagCustomAlarm = (int) TerminalStatusFlags.FLAG_CUSTOM_HIGH_ROLLER;
              alarmCode = AlarmCode.HighRollerPlayerInMachine;
              break;
            case CustomAlarmsTypes.HIGHROLLER_ANONYMOUS:
              flagCustomAlarm = (int) TerminalStatusFlags.FLAG_CUSTOM_HIGH_ROLLER_ANONYMOUS;
              alarmCode = AlarmCode.HighRollerAnonymousPlayerInMachine;
              break;
            default:
              throw new InvalidOperationException("CustomAlarmsBusinessLogic.SetStatusBitmaskAndInsertAlarm() -> AlarmType not case found");
          }

          // The old status is read before the mask changes so the off-to-on edge can be detected.
          oldFlagStatus = IsFlagActive(alarmDto.Flags, flagCustomAlarm);
          newBitmaskAlarm = UpdateBitmask(alarmDto.Flags, flagCustomAlarm, alarmDto.NewFlagStatus);

          // High-roller alarms ignore the flag transition and are registered unless
          // DisableAlarmCreation is set. Every other type registers only on the off-to-on edge
          // (flag was clear, NewFlagStatus is true), so a condition that stays exceeded raises one
          // alarm, not one per check.
          if (alarmDto.AlarmType == CustomAlarmsTypes.HIGHROLLER
            ? !alarmDto.DisableAlarmCreation
            : (!oldFlagStatus && alarmDto.NewFlagStatus))
          {
            // A null parameter array becomes one empty element, so the [0] check below cannot go
            // out of range. It also selects the plain, unformatted string.
            alarmDto.AlarmMessageParam = alarmDto.AlarmMessageParam == null
              ? new[] { "" }
              : alarmDto.AlarmMessageParam;
            providerTerminalName = _managerServices.MiscDatabaseService
              .ConcatProviderAndTerminal(alarmDto.ProviderId, alarmDto.TerminalName);
            // The message is formatted only when the first parameter is non-empty; otherwise the
            // resource text is used as it is.
            messageAlarm = !string.IsNullOrEmpty(alarmDto.AlarmMessageParam[0])
              ? _managerServices.ResourceServices.String(alarmDto.AlarmMessage, alarmDto.AlarmMessageParam)
              : _managerServices.ResourceServices.GetString(alarmDto.AlarmMessage);

            result = registerFunction(
              AlarmSourceCode.Custom
              , alarmDto.TerminalId
              , providerTerminalName
              , (uint) alarmCode
              , messageAlarm
              , AlarmSeverity.Warning
              , _managerServices.WgdbServices.Now
              , false
              , new DateTime()
              , out alarmId
              , transaction
              , alarmDto.AccountId
            );

            // A failed register throws into the InvalidOperationException handler below. That
            // skips the player notification and the bitmask write, and the method returns false.
            if (!result)
            {
              throw new InvalidOperationException($"CustomAlarmsBusinessLogic.SetStatusBitmaskAndInsertAlarm() -> registerFunction().Return {result}");
            }

            // GeneratePlayerNotification (Registrando jugador en el Notificado)
            if (alarmCode == AlarmCode.HighRollerPlayerInMachine ||
                alarmCode == AlarmCode.HighRollerAnonymousPlayerInMachine)
            {
              // Anonymous high rollers have AccountId null here. Convert.ToInt64 of a null boxed
              // value gives 0.
              createPlayerNotificationAction(alarmCode, alarmDto.TerminalId, providerTerminalName, Convert.ToInt64(alarmDto.AccountId));
            }
          }

          // Se actualiza el bitmask
          if ((oldFlagStatus && !IsFlagActive(newBitmaskAlarm, flagCustomAlarm)) || (!oldFlagStatus && newBitmaskAlarm != 0))
          {
            result = terminalStatusdbSetValuesFunction(alarmDto.AlarmType, alarmDto.TerminalId, newBitmaskAlarm, alarmId, transaction);
          }
        }
        catch (InvalidOperationException ex)
        {
          _logger.Trace(ex.Message);
        }
        catch (Exception ex)
        {
          result = false;
          _logger.Exception(ex);
        }
      }

      _logger.Trace("Leave CustomAlarmsBusinessLogic.SetStatusBitmaskAndInsertAlarm(). Return: '" + result + "'.");
      return result;
    }
    #endregion
    #region Private
    /// <summary>
    /// IsFlagActive
    /// </summary>
    /// <param name="currentBitmask"></param>
    /// <param name="flag"></param>
    /// <returns></returns>
    private static bool IsFlagActive(int currentBitmask, int flag)
    {
      // Every bit of flag must be set, not just one of them.
      return (currentBitmask & flag) == flag;
    }

    /// <summary>
    /// UpdateBitmask
    /// </summary>
    /// <param name="currentBitmask"></param>
    /// <param name="flag"></param>
    /// <param name="flagStatus"></param>
    /// <returns></returns>
    private static int UpdateBitmask(int currentBitmask, int flag, bool flagStatus)
    {
      if (flagStatus)
      {
        return currentBitmask | flag;
      }

      // Clears only the bits of flag. Example: mask 0b0101, flag 0b0100, false gives 0b0001.
      return currentBitmask & ~flag;
    }

    #region Jackpot
    /// <summary>
    /// Evalua diferentes condiciones para lanzar la alarma de jackpot.
    /// </summary>
    /// <param name="jackpotAlarmDto"></param>
    /// <returns></returns>
    private AlarmDto ConditionalRegisterTypeJackpot(JackpotAlarmDto jackpotAlarmDto)
    {
      // Four slots, enough for the combined amount-and-count message. Unused slots stay "".
      jackpotAlarmDto.AlarmMessageParam = new[] { "", "", "", "" };
      var periodUnit = _managerServices.ParametersServices.AlarmsJackpotPeriodUnderStudyUnit;
      var periodValue = _managerServices.ParametersServices.AlarmsJackpotPeriodUnderStudyValue;
      var quantityLimit = _managerServices.ParametersServices.AlarmsJackpotLimitQuantity;
      var amountLimit = _managerServices.ParametersServices.AlarmsJackpotLimitAmount;
      var logicalOperator = _managerServices.ParametersServices.AlarmsJackpotLimitLogicalOperator;

      // The operator selects how count and amount combine. An unknown value never alarms.
      switch (logicalOperator)
      {
        // Si el operador lógico es cero (0) = alarma si cantidad o monto,el que ocurra primero
        case 0:
          JackpotAlarmLogicalOperatorEqualZero(jackpotAlarmDto, amountLimit, periodValue, periodUnit, quantityLimit);
          break;
        // Si el operador lógico es uno (1) = alarma cuando ocurran los dos eventos: cantidad y monto
        case 1:
          JackpotAlarmLogicalOperatorEqualOne(jackpotAlarmDto, amountLimit, periodValue, periodUnit, quantityLimit);
          break;
        // Si el operador lógico es dos (2)= alarma si monto,si jackpot en periodo, ambos
        case 2:
          JackpotAlarmLogicalOperatorEqualTwo(jackpotAlarmDto, amountLimit, periodValue, periodUnit, quantityLimit);
          break;
        default:
          jackpotAlarmDto.CreateAlarm = false;
          break;
      }

      return new AlarmDto
      {
        NewFlagStatus = jackpotAlarmDto.CreateAlarm,
        AlarmType = CustomAlarmsTypes.JACKPOT,
        TerminalName = jackpotAlarmDto.TerminalName,
        ProviderId = jackpotAlarmDto.ProviderId,
        AlarmMessage = jackpotAlarmDto.AlarmMessage,
        AlarmMessageParam = jackpotAlarmDto.AlarmMessageParam,
        Flags = jackpotAlarmDto.JackpotFlags
      };
    }

    /// <summary>
    /// Logical operator = 0. Si la cantidad o el monto son superados.
    /// </summary>
    /// <param name="dto"></param>
    /// <param name="amountLimit"></param>
    /// <param name="periodValue"></param>
    /// <param name="periodUnit"></param>
    /// <param name="quantityLimit"></param>
    private void JackpotAlarmLogicalOperatorEqualZero(JackpotAlarmDto dto, decimal amountLimit, int periodValue, int periodUnit, int quantityLimit)
    {
      if (dto == null)
      {
        return;
      }

      // Si el monto límite es cero (0) = alarma si cantidad
      if (amountLimit == 0)
      {
        // La cantidad supera el límite?
        if (dto.JackpotQuantity >= quantityLimit || quantityLimit == 1)
        {
          // Alarma: Cantidad en periodo superado. Mensaje : STR_CUSTOM_ALARMS_JACKPOT_COUNT
          dto.CreateAlarm = true;
          dto.AlarmMessage = "STR_CUSTOM_ALARMS_JACKPOT_COUNT";
          dto.AlarmMessageParam[0] = dto.JackpotQuantity.ToString();
          dto.AlarmMessageParam[1] = periodValue.ToString();
          dto.AlarmMessageParam[2] = _managerServices.ResourceServices.GetPeriodUnitDescription(periodUnit);
        }
        return;
      }

      // Si el monto del pago por jackpot supera el límite de alarma, lanzar alarma. Mensaje: STR_CUSTOM_ALARMS_JACKPOT_AMOUNT
      if (dto.JackpotAmount > amountLimit)
      {
        // Alarma: Monto del pago por jackpot en periodo superado. Mensaje: STR_CUSTOM_ALARMS_JACKPOT_AMOUNT
        dto.CreateAlarm = true;
        dto.AlarmMessage = "STR_CUSTOM_ALARMS_JACKPOT_AMOUNT";
        dto.AlarmMessageParam[0] = ((Currency)dto.JackpotAmount).ToString();
        dto.AlarmMessageParam[1] = periodValue.ToString();
        dto.AlarmMessageParam[2] = _managerServices.ResourceServices.GetPeriodUnitDescription(periodUnit);
      }
    }

    /// <summary>
    /// Logical operator = 1. Si la cantidad del monto son superados.
    /// </summary>
    /// <param name="dto"></param>
    /// <param name="amountLimit"></param>
    /// <param name="periodValue"></param>
    /// <param name="periodUnit"></param>
    /// <param name="quantityLimit"></param>
    private void JackpotAlarmLogicalOperatorEqualOne(JackpotAlarmDto dto, decimal amountLimit, int periodValue, int periodUnit, int quantityLimit)
    {
      if (dto == null)
      {
        return;
      }

      // La cantidad supera el límite?
      if (dto.JackpotQuantity >= quantityLimit || quantityLimit == 1)
      {
        // El monto total de jackpot supera el límite?
        if (dto.JackpotAmount > amountLimit)
        {
          // Alarma: Cantidad y monto superado.  Mensaje: STR_CUSTOM_ALARMS_JACKPOT_AMOUNT_COUNT
          dto.CreateAlarm = true;
          dto.AlarmMessage = "STR_CUSTOM_ALARMS_JACKPOT_AMOUNT_COUNT";
          dto.AlarmMessageParam[0] = dto.JackpotQuantity.ToString();
          dto.AlarmMessageParam[1] = ((Currency)dto.JackpotAmount).ToString();
          dto.AlarmMessageParam[2] = periodValue.ToString();
          dto.AlarmMessageParam[3] = _managerServices.ResourceServices.GetPeriodUnitDescription(periodUnit);
        }
      }
    }

    /// <summary>
    /// Logical operator = 2. Si alguna supera el límite.
    /// </summary>
    /// <param name="dto"></param>
    /// <param name="amountLimit"></param>
    /// <param name="periodValue"></param>
    /// <param name="periodUnit"></param>
    /// <param name="quantityLimit"></param>
    private void JackpotAlarmLogicalOperatorEqualTwo(JackpotAlarmDto dto, decimal amountLimit, int periodValue, int periodUnit, int quantityLimit)
    {
      if (dto == null)
      {
        return;
      }

      // La cantidad supera el límite?
      if (dto.JackpotQuantity >= quantityLimit || quantityLimit == 1)
      {
        // Alarma por que la cantidad se ha pasado.
        dto.CreateAlarm = true;

        // El monto total de jackpot supera el límite?
        if (dto.JackpotAmount > amountLimit)
        {
          // Alarma: Cantidad y monto superado.  Mensaje: STR_CUSTOM_ALARMS_JACKPOT_AMOUNT_COUNT
          dto.AlarmMessage = "STR_CUSTOM_ALARMS_JACKPOT_AMOUNT_COUNT";
          dto.AlarmMessageParam[0] = dto.JackpotQuantity.ToString();
          dto.AlarmMessageParam[1] = ((Currency)dto.JackpotAmount).ToString();
          dto.AlarmMessageParam[2] = periodValue.ToString();
          dto.AlarmMessageParam[3] = _managerServices.ResourceServices.GetPeriodUnitDescription(periodUnit);
          return;
        }

        // Alarma: Cantidad superada. Mensaje: STR_CUSTOM_ALARMS_JACKPOT_COUNT
        dto.AlarmMessage = "STR_CUSTOM_ALARMS_JACKPOT_COUNT";
        dto.AlarmMessageParam[0] = dto.JackpotQuantity.ToString();
        dto.AlarmMessageParam[1] = periodValue.ToString();
        dto.AlarmMessageParam[2] = _managerServices.ResourceServices.GetPeriodUnitDescription(periodUnit);
        return;
      }

      // La cantidad no es superada. Evaluar si se ha superado el monto total?
      if (dto.JackpotAmount > amountLimit)
      {
        // Alarma: Monto del pago por jackpot en periodo superado. Mensaje: STR_CUSTOM_ALARMS_JACKPOT_AMOUNT
        dto.CreateAlarm = true;
        dto.AlarmMessage = "STR_CUSTOM_ALARMS_JACKPOT_AMOUNT";
        dto.AlarmMessageParam[0] = ((Currency)dto.JackpotAmount).ToString();
        dto.AlarmMessageParam[1] = periodValue.ToString();
        dto.AlarmMessageParam[2] = _managerServices.ResourceServices.GetPeriodUnitDescription(periodUnit);
      }
    }
    #endregion

    #region Canceled Credit
    /// <summary>
    /// Evalua diferentes condiciones para lanzar la alarma de canceled credit.
    /// </summary>
    /// <param name="dto"></param>
    /// <returns></returns>
    private AlarmDto ConditionalRegisterTypeCanceledCredit(CanceledCreditDto dto)
    {
      // The message is reset so that no earlier value leaks through when no branch matches.
      dto.AlarmMessage = "";
      dto.AlarmMessageParam = new[] { "", "", "", "" };

      int quantityLimit;
      decimal amountLimit;

      var logicalOperator = _managerServices.ParametersServices.AlarmsCanceledCreditLimitLogicalOperator;
      quantityLimit = _managerServices.ParametersServices.AlarmsCanceledCreditLimitQuantity;
      amountLimit = _managerServices.ParametersServices.AlarmsCanceledCreditLimitAmount;

      var periodUnit = _managerServices.ParametersServices.AlarmsCanceledCreditPeriodUnderStudyUnit;
      var periodValue = _managerServices.ParametersServices.AlarmsCanceledCreditPeriodUnderStudyValue;

      switch (logicalOperator)
      {
        // Si el operador lógico es cero (0) = alarma si cantidad o monto,el que ocurra primero
        case 0:
          CanceledCreditLogicalOperatorEqualZero(amountLimit, quantityLimit, periodUnit, periodValue, dto);
          break;
        // Si el operador lógico es uno (1) = alarma cuando ocurran los dos eventos: cantidad y monto
        case 1:
          CanceledCreditLogicalOperatorEqualOne(amountLimit, quantityLimit, periodUnit, periodValue, dto);
          break;
        // Si el operador lógico es dos (2) = alarma si monto,si nº cancel credit en periodo, ambos
        case 2:
          CanceledCreditLogicalOperatorEqualTwo(amountLimit, quantityLimit, periodUnit, periodValue, dto);
          break;
        default:
          dto.CreateAlarm = false;
          break;
      }

      return new AlarmDto
      {
        NewFlagStatus = dto.CreateAlarm,
        AlarmType = CustomAlarmsTypes.CANCELED_CREDIT,
        TerminalName = dto.TerminalName,
        ProviderId = dto.ProviderId,
        AlarmMessage = dto.AlarmMessage,
        AlarmMessageParam = dto.AlarmMessageParam,
        Flags = dto.CanceledCreditFlags
      };
    }

    /// <summary>
    /// Logical operator = 0. Si la cantidad o el monto son superados.
    /// </summary>
    /// <param name="amountLimit"></param>
    /// <param name="quantityLimit"></param>
    /// <param name="periodUnit"></param>
    /// <param name="periodValue"></param>
    /// <param name="dto"></param>
    private void CanceledCreditLogicalOperatorEqualZero(decimal amountLimit, int quantityLimit, int periodUnit, int periodValue, CanceledCreditDto dto)
    {
      // Si el monto límite es cero (0) = alarma si cantidad
      if (amountLimit == 0)
      {
        // Los cancelamientos de credito supera el límite?
        if (dto.CanceledCreditQuantity >= quantityLimit || quantityLimit == 1)
        {
          // Alarma: Cancelamientos de credito en periodo superado. Mensaje : STR_CUSTOM_ALARMS_CANCELED_CREDIT_COUNT
          dto.CreateAlarm = true;
          dto.AlarmMessage = "STR_CUSTOM_ALARMS_CANCELED_CREDIT_COUNT";
          dto.AlarmMessageParam[0] = dto.CanceledCreditQuantity.ToString();
          dto.AlarmMessageParam[1] = periodValue.ToString();
          dto.AlarmMessageParam[2] = _managerServices.ResourceServices.GetPeriodUnitDescription(periodUnit);
        }
        return;
      }

      // El monto del cancelamiento de credito supera el límite de alarma, lanzar alarma. 
      if (dto.CanceledCreditAmount > amountLimit)
      {
        // Alarma: Monto de cancelamiento de credito en periodo superado. Mensaje: STR_CUSTOM_ALARMS_CANCELED_CREDIT_AMOUNT
        dto.CreateAlarm = true;
        dto.AlarmMessage = "STR_CUSTOM_ALARMS_CANCELED_CREDIT_AMOUNT";
        dto.AlarmMessageParam[0] = ((Currency)dto.CanceledCreditAmount).ToString();
        dto.AlarmMessageParam[1] = periodValue.ToString();
        dto.AlarmMessageParam[2] = _managerServices.ResourceServices.GetPeriodUnitDescription(periodUnit);
      }
    }

    /// <summary>
    /// Logical operator = 1. Si la cantidad del monto son superados.
    /// </summary>
    /// <param name="amountLimit"></param>
    /// <param name="quantityLimit"></param>
    /// <param name="periodUnit"></param>
    /// <param name="periodValue"></param>
    /// <param name="dto"></param>
    private void CanceledCreditLogicalOperatorEqualOne(decimal amountLimit, int quantityLimit, int periodUnit, int periodValue, CanceledCreditDto dto)
    {
      // Los cancelamientos de credito en periodo supera el límite?
      if (dto.CanceledCreditQuantity >= quantityLimit || quantityLimit == 1)
      {
        // El monto total de cancelamientos de credito en periodo supera el límite?
        if (dto.CanceledCreditAmount > amountLimit)
        {
          // Alarma: Cantidad y monto superado.  Mensaje: STR_CUSTOM_ALARMS_CANCELED_CREDIT_AMOUNT_COUNT
          dto.CreateAlarm = true;
          dto.AlarmMessage = "STR_CUSTOM_ALARMS_CANCELED_CREDIT_AMOUNT_COUNT";
          dto.AlarmMessageParam[0] = dto.CanceledCreditQuantity.ToString();
          dto.AlarmMessageParam[1] = ((Currency)dto.CanceledCreditAmount).ToString();
          dto.AlarmMessageParam[2] = periodValue.ToString();
          dto.AlarmMessageParam[3] = _managerServices.ResourceServices.GetPeriodUnitDescription(periodUnit);
        }
      }
    }

    /// <summary>
    /// Logical operator = 2. Si alguna supera el límite.
    /// </summary>
    /// <param name="amountLimit"></param>
    /// <param name="quantityLimit"></param>
    /// <param name="periodUnit"></param>
    /// <param name="periodValue"></param>
    /// <param name="dto"></param>
    private void CanceledCreditLogicalOperatorEqualTwo(decimal amountLimit, int quantityLimit, int periodUnit, int periodValue, CanceledCreditDto dto)
    {
      // Los cancelamientos de credito en periodo supera el límite?
      if (dto.CanceledCreditQuantity >= quantityLimit || quantityLimit == 1)
      {
        // Alarma por que la cantidad se ha pasado.
        dto.CreateAlarm = true;

        // El monto total de cancelamientos de credito en periodo supera el límite?
        if (dto.CanceledCreditAmount > amountLimit)
        {
          // Alarma: Cantidad y monto superado.  Mensaje: STR_CUSTOM_ALARMS_CANCELED_CREDIT_AMOUNT_COUNT
          dto.AlarmMessage = "STR_CUSTOM_ALARMS_CANCELED_CREDIT_AMOUNT_COUNT";
          dto.AlarmMessageParam[0] = dto.CanceledCreditQuantity.ToString();
          dto.AlarmMessageParam[1] = ((Currency)dto.CanceledCreditAmount).ToString();
          dto.AlarmMessageParam[2] = periodValue.ToString();
          dto.AlarmMessageParam[3] = _managerServices.ResourceServices.GetPeriodUnitDescription(periodUnit);
          return;
        }

        // Alarma: Cancelamientos de credito en periodo superado. Mensaje: STR_CUSTOM_ALARMS_CANCELED_CREDIT_COUNT
        dto.AlarmMessage = "STR_CUSTOM_ALARMS_CANCELED_CREDIT_COUNT";
        dto.AlarmMessageParam[0] = dto.CanceledCreditQuantity.ToString();
        dto.AlarmMessageParam[1] = periodValue.ToString();
        dto.AlarmMessageParam[2] = _managerServices.ResourceServices.GetPeriodUnitDescription(periodUnit);
        return;
      }
      // Los cancelamientos de credito en periodo supera el límite? NO. Evaluar si se ha superado el monto total?
      if (dto.CanceledCreditAmount > amountLimit)
      {
        // Alarma: Monto de cancelamientos de credito en periodo superado. Mensaje: STR_CUSTOM_ALARMS_CANCELED_CREDIT_AMOUNT
        dto.CreateAlarm = true;
        dto.AlarmMessage = "STR_CUSTOM_ALARMS_CANCELED_CREDIT_AMOUNT";
        dto.AlarmMessageParam[0] = ((Currency)dto.CanceledCreditAmount).ToString();
        dto.AlarmMessageParam[1] = periodValue.ToString();
        dto.AlarmMessageParam[2] = _managerServices.ResourceServices.GetPeriodUnitDescription(periodUnit);
      }
    }
    #endregion

    #region Counterfeit
    /// <summary>
    /// Evalua diferentes condiciones para lanzar la alarma de counterfeit.
    /// </summary>
    /// <param name="dto"></param>
    /// <returns></returns>
    private AlarmDto ConditionalRegisterTypeCounterFeit(CounterFeitDto dto)
    {
      var quantityLimit = _managerServices.ParametersServices.AlarmsCounterfeitLimitQuantity;
      var periodUnit = _managerServices.ParametersServices.AlarmsCounterfeitPeriodUnderStudyUnit;
      var periodValue = _managerServices.ParametersServices.AlarmsCounterfeitPeriodUnderStudyValue;
      // Three slots are used for count, period and unit.
      dto.AlarmMessageParam = new[] { "", "", "" };

      // La cantidad supera el límite?
      if (dto.BillQuantity >= quantityLimit)
      {
        // Alarma: Cantidad en periodo superado. Mensaje : STR_CUSTOM_ALARMS_COUNTERFEIT
        dto.CreateAlarm = true;
        dto.AlarmMessage = "STR_CUSTOM_ALARMS_COUNTERFEIT";
        dto.AlarmMessageParam[0] = dto.BillQuantity.ToString();
        dto.AlarmMessageParam[1] = periodValue.ToString();
        dto.AlarmMessageParam[2] = _managerServices.ResourceServices.GetPeriodUnitDescription(periodUnit);
      }

      // An object is always returned, so callers do not need a null check on this result.
      return new AlarmDto
            {
              NewFlagStatus = dto.CreateAlarm,
              AlarmType = CustomAlarmsTypes.COUNTERFEIT,
              TerminalName = dto.TerminalName,
              ProviderId = dto.ProviderId,
              AlarmMessage = dto.AlarmMessage,
              AlarmMessageParam = dto.AlarmMessageParam,
              Flags = dto.BillFlags
            };
    }
    #endregion

    #region Played
    /// <summary>
    /// Evalua diferentes condiciones para lanzar la alarma de played.
    /// </summary>
    /// <param name="dto"></param>
    /// <returns></returns>
    private AlarmDto ConditionalRegisterTypePlayed(PlayedAlarmDto dto)
    {
      dto.AlarmMessage = "";
      dto.AlarmMessageParam = new[] { "", "", "", "" };

      var logicalOperator = _managerServices.ParametersServices.AlarmsPlayedLimitLogicalOperator;
      var periodUnit = _managerServices.ParametersServices.AlarmsPlayedWonPeriodUnderStudyUnit;
      var periodValue = _managerServices.ParametersServices.AlarmsPlayedWonPeriodUnderStudyValue;
      var quantityLimit = _managerServices.ParametersServices.AlarmsPlayedLimitQuantity;
      // The amount limit is cast to decimal so it compares directly with PlayedAmount.
      var amountLimit = (decimal)_managerServices.ParametersServices.AlarmsPlayedLimitAmount;

      switch (logicalOperator)
      {
        // Si el operador lógico es cero (0) = alarma si cantidad o monto, el que ocurra primero
        case 0:
          PlayedLogicalOperatorEqualZero(amountLimit, quantityLimit, periodUnit, periodValue, dto);
          break;

        // Si el operador lógico es uno (1) = alarma cuando ocurran los dos eventos: cantidad y monto
        case 1:
          PlayedLogicalOperatorEqualOne(amountLimit, quantityLimit, periodUnit, periodValue, dto);
          break;

        // Si el operador lógico es dos (2) = alarma si monto, si se jugado en un periodo, ambos
        case 2:
          PlayedLogicalOperatorEqualTwo(amountLimit, quantityLimit, periodUnit, periodValue, dto);
          break;

        default:
          dto.CreateAlarm = false;
          break;
      }

      return new AlarmDto
         {
           NewFlagStatus = dto.CreateAlarm,
           AlarmType = CustomAlarmsTypes.PLAYED,
           TerminalName = dto.TerminalName,
           ProviderId = dto.ProviderId,
           AlarmMessage = dto.AlarmMessage,
           AlarmMessageParam = dto.AlarmMessageParam,
           Flags = dto.PlayedFlags
         };
    }

    /// <summary>
    /// Logical operator = 0. Si la cantidad o el monto son superados.
    /// </summary>
    /// <param name="amountLimit"></param>
    /// <param name="quantityLimit"></param>
    /// <param name="periodUnit"></param>
    /// <param name="periodValue"></param>
    /// <param name="dto"></param>
    private void PlayedLogicalOperatorEqualZero(decimal amountLimit, int quantityLimit, int periodUnit, int periodValue, PlayedAlarmDto dto)
    {
      // Si el monto límite es cero (0) => alarma si cantidad
      if (amountLimit == 0)
      {
        // La cantidad de juego supera el límite?
        if (dto.PlayedQuantity >= quantityLimit || quantityLimit == 1)
        {
          // Alarma: Cantidad de Juego en periodo superado. Mensaje : STR_CUSTOM_ALARMS_PLAYED_COUNT
          dto.CreateAlarm = true;
          dto.AlarmMessage = "STR_CUSTOM_ALARMS_PLAYED_COUNT";
          dto.AlarmMessageParam[0] = dto.PlayedQuantity.ToString();
          dto.AlarmMessageParam[1] = periodValue.ToString();
          dto.AlarmMessageParam[2] = _managerServices.ResourceServices.GetPeriodUnitDescription(periodUnit);
        }
        return;
      }

      // Si el monto jugado supera el límite de alarma, lanzar alarma
      if (dto.PlayedAmount > amountLimit)
      {
        // Alarma: Monto de Juego en periodo superado. Mensaje: STR_CUSTOM_ALARMS_PLAYED_AMOUNT
        dto.CreateAlarm = true;
        dto.AlarmMessage = "STR_CUSTOM_ALARMS_PLAYED_AMOUNT";
        dto.AlarmMessageParam[0] = ((Currency)dto.PlayedAmount).ToString();
        dto.AlarmMessageParam[1] = periodValue.ToString();
        dto.AlarmMessageParam[2] = _managerServices.ResourceServices.GetPeriodUnitDescription(periodUnit);
      }
    }

    /// <summary>
    /// Logical operator = 1. Si la cantidad del monto son superados.
    /// </summary>
    /// <param name="amountLimit"></param>
    /// <param name="quantityLimit"></param>
    /// <param name="periodUnit"></param>
    /// <param name="periodValue"></param>
    /// <param name="dto"></param>
    private void PlayedLogicalOperatorEqualOne(decimal amountLimit, int quantityLimit, int periodUnit, int periodValue, PlayedAlarmDto dto)
    {
      // La cantidad de juego supera el límite?
      if (dto.PlayedQuantity >= quantityLimit || quantityLimit == 1)
      {
        // El monto total de juego supera el límite?
        if (dto.PlayedAmount > amountLimit)
        {
          // Alarma: Cantidad y monto de juego superado.  Mensaje: STR_CUSTOM_ALARMS_PLAYED_AMOUNT_COUNT
          dto.CreateAlarm = true;
          dto.AlarmMessage = "STR_CUSTOM_ALARMS_PLAYED_AMOUNT_COUNT";
          dto.AlarmMessageParam[0] = dto.PlayedQuantity.ToString();
          dto.AlarmMessageParam[1] = ((Currency)dto.PlayedAmount).ToString();
          dto.AlarmMessageParam[2] = periodValue.ToString();
          dto.AlarmMessageParam[3] = _managerServices.ResourceServices.GetPeriodUnitDescription(periodUnit);
        }
      }
    }

    /// <summary>
    /// Logical operator = 2. Si alguna supera el límite.
    /// </summary>
    /// <param name="amountLimit"></param>
    /// <param name="quantityLimit"></param>
    /// <param name="periodUnit"></param>
    /// <param name="periodValue"></param>
    /// <param name="dto"></param>
    private void PlayedLogicalOperatorEqualTwo(decimal amountLimit, int quantityLimit, int periodUnit, int periodValue, PlayedAlarmDto dto)
    {
      // La cantidad de juego supera el límite?
      if (dto.PlayedQuantity >= quantityLimit || quantityLimit == 1)
      {
        // Alarma por que la cantidad se ha pasado.
        dto.CreateAlarm = true;

        // El monto total de juego supera el límite?
        if (dto.PlayedAmount > amountLimit)
        {
          // Alarma: Cantidad y monto de juego superado.  Mensaje: STR_CUSTOM_ALARMS_PLAYED_AMOUNT_COUNT
          dto.AlarmMessage = "STR_CUSTOM_ALARMS_PLAYED_AMOUNT_COUNT";
          dto.AlarmMessageParam[0] = dto.PlayedQuantity.ToString();
          dto.AlarmMessageParam[1] = ((Currency)dto.PlayedAmount).ToString();
          dto.AlarmMessageParam[2] = periodValue.ToString();
          dto.AlarmMessageParam[3] = _managerServices.ResourceServices.GetPeriodUnitDescription(periodUnit);
          return;
        }

        // Alarma: Cantidad superada. Mensaje: STR_CUSTOM_ALARMS_PLAYED_COUNT
        dto.AlarmMessage = "STR_CUSTOM_ALARMS_PLAYED_COUNT";
        dto.AlarmMessageParam[0] = dto.PlayedQuantity.ToString();
        dto.AlarmMessageParam[1] = periodValue.ToString();
        dto.AlarmMessageParam[2] = _managerServices.ResourceServices.GetPeriodUnitDescription(periodUnit);
        return;
      }

      // La cantidad no es superada. Evaluar si se ha superado el monto total?
      if (dto.PlayedAmount > amountLimit)
      {
        // Alarma: Monto de juego en periodo superado. Mensaje: STR_CUSTOM_ALARMS_PLAYED_AMOUNT
        dto.CreateAlarm = true;
        dto.AlarmMessage = "STR_CUSTOM_ALARMS_PLAYED_AMOUNT";
        dto.AlarmMessageParam[0] = ((Currency)dto.PlayedAmount).ToString();
        dto.AlarmMessageParam[1] = periodValue.ToString();
        dto.AlarmMessageParam[2] = _managerServices.ResourceServices.GetPeriodUnitDescription(periodUnit);
      }
    }
    #endregion

    #region Won
    /// <summary>
    /// Evalua diferentes condiciones para lanzar la alarma de won (ganado).
    /// </summary>
    /// <param name="dto"></param>
    /// <returns></returns>
    private AlarmDto ConditionalRegisterTypeWon(WonAlarmDto dto)
    {
      dto.AlarmMessage = "";
      dto.AlarmMessageParam = new[] { "", "", "", "" };

      int quantityLimit;
      decimal amountLimit;
      var periodValue = _managerServices.ParametersServices.AlarmsPlayedWonPeriodUnderStudyValue;
      var periodUnit = _managerServices.ParametersServices.AlarmsPlayedWonPeriodUnderStudyUnit;
      quantityLimit = _managerServices.ParametersServices.AlarmsWonLimitQuantity;
      amountLimit = _managerServices.ParametersServices.AlarmsWonLimitAmount;

      var logicalOperator = _managerServices.ParametersServices.AlarmsWonLimitLogicalOperator;
      switch (logicalOperator)
      {
        // Si el operador lógico es cero (0) = alarma si cantidad o monto,el que ocurra primero
        case 0:
          WonLogicalOperatorEqualZero(amountLimit, quantityLimit, periodValue, periodUnit, dto);
          break;
        // Si el operador lógico es uno (1) = alarma cuando ocurran los dos eventos: cantidad y monto
        case 1:
          WonLogicalOperatorEqualOne(amountLimit, quantityLimit, periodValue, periodUnit, dto);
          break;
        // Si el operador lógico es dos (2) = alarma si monto, si won en periodo, ambos
        case 2:
          WonLogicalOperatorEqualTwo(amountLimit, quantityLimit, periodValue, periodUnit, dto);
          break;
        default:
          dto.CreateAlarm = false;
          break;
      }

      return new AlarmDto
      {
        NewFlagStatus = dto.CreateAlarm,
        AlarmType = CustomAlarmsTypes.WON,
        TerminalName = dto.TerminalName,
        ProviderId = dto.ProviderId,
        AlarmMessage = dto.AlarmMessage,
        AlarmMessageParam = dto.AlarmMessageParam,
        Flags = dto.WonFlags
      };
    }

    /// <summary>
    /// Logical operator = 0. Si la cantidad o el monto son superados.
    /// </summary>
    /// <param name="amountLimit"></param>
    /// <param name="quantityLimit"></param>
    /// <param name="periodValue"></param>
    /// <param name="periodUnit"></param>
    /// <param name="dto"></param>
    private void WonLogicalOperatorEqualZero(decimal amountLimit, decimal quantityLimit, int periodValue, int periodUnit, WonAlarmDto dto)
    {
      // Si el monto límite es cero (0) => alarma si cantidad
      if (amountLimit == 0)
      {
        // Los Won superan el límite?
        if (dto.WonQuantity >= quantityLimit || quantityLimit == 1)
        {
          // Alarma: Cantidad en periodo superado. Mensaje : STR_CUSTOM_ALARMS_WON_COUNT
          dto.CreateAlarm = true;
          dto.AlarmMessage = "STR_CUSTOM_ALARMS_WON_COUNT";
          dto.AlarmMessageParam[0] = dto.WonQuantity.ToString();
          dto.AlarmMessageParam[1] = periodValue.ToString();
          dto.AlarmMessageParam[2] = _managerServices.ResourceServices.GetPeriodUnitDescription(periodUnit);
        }
        return;
      }

      // Si el Won supera el límite de alarma, lanzar alarma
      if (dto.WonAmount > amountLimit)
      {
        // Alarma: Monto ganado en periodo superado. Mensaje: STR_CUSTOM_ALARMS_WON_AMOUNT
        dto.CreateAlarm = true;
        dto.AlarmMessage = "STR_CUSTOM_ALARMS_WON_AMOUNT";
        dto.AlarmMessageParam[0] = ((Currency)dto.WonAmount).ToString();
        dto.AlarmMessageParam[1] = periodValue.ToString();
        dto.AlarmMessageParam[2] = _managerServices.ResourceServices.GetPeriodUnitDescription(periodUnit);
      }

    }

    /// <summary>
    /// Logical operator = 1. Si la cantidad del monto son superados.
    /// </summary>
    /// <param name="amountLimit"></param>
    /// <param name="quantityLimit"></param>
    /// <param name="periodValue"></param>
    /// <param name="periodUnit"></param>
    /// <param name="dto"></param>
    private void WonLogicalOperatorEqualOne(decimal amountLimit, decimal quantityLimit, int periodValue, int periodUnit, WonAlarmDto dto)
    {
      // Los Won superan el límite?
      if (dto.WonQuantity >= quantityLimit || quantityLimit == 1)
      {
        // El monto total de won supera el límite?
        if (dto.WonAmount > amountLimit)
        {
          // Alarma: Cantidad y monto de juego superado.  Mensaje: STR_CUSTOM_ALARMS_WON_AMOUNT_COUNT
          dto.CreateAlarm = true;
          dto.AlarmMessage = "STR_CUSTOM_ALARMS_WON_AMOUNT_COUNT";
          dto.AlarmMessageParam[0] = dto.WonQuantity.ToString();
          dto.AlarmMessageParam[1] = ((Currency)dto.WonAmount).ToString();
          dto.AlarmMessageParam[2] = periodValue.ToString();
          dto.AlarmMessageParam[3] = _managerServices.ResourceServices.GetPeriodUnitDescription(periodUnit);
        }
      }
    }

    /// <summary>
    /// Logical operator = 2. Si alguna supera el límite.
    /// </summary>
    /// <param name="amountLimit"></param>
    /// <param name="quantityLimit"></param>
    /// <param name="periodValue"></param>
    /// <param name="periodUnit"></param>
    /// <param name="dto"></param>
    private void WonLogicalOperatorEqualTwo(decimal amountLimit, decimal quantityLimit, int periodValue, int periodUnit, WonAlarmDto dto)
    {
      // Los Won superan el límite?
      if (dto.WonQuantity >= quantityLimit || quantityLimit == 1)
      {
        // Alarma por que la cantidad se ha pasado.
        dto.CreateAlarm = true;

        // El monto total de won supera el límite?
        if (dto.WonAmount > amountLimit)
        {
          // Alarma: Cantidad y monto de won superado.  Mensaje: STR_CUSTOM_ALARMS_WON_AMOUNT_COUNT
          dto.AlarmMessage = "STR_CUSTOM_ALARMS_WON_AMOUNT_COUNT";
          dto.AlarmMessageParam[0] = dto.WonQuantity.ToString();
          dto.AlarmMessageParam[1] = ((Currency)dto.WonAmount).ToString();
          dto.AlarmMessageParam[2] = periodValue.ToString();
          dto.AlarmMessageParam[3] = _managerServices.ResourceServices.GetPeriodUnitDescription(periodUnit);
          return;
        }

        // Alarma: Cantidad superada. Mensaje: STR_CUSTOM_ALARMS_WON_COUNT
        dto.AlarmMessage = "STR_CUSTOM_ALARMS_WON_COUNT";
        dto.AlarmMessageParam[0] = dto.WonQuantity.ToString();
        dto.AlarmMessageParam[1] = periodValue.ToString();
        dto.AlarmMessageParam[2] = _managerServices.ResourceServices.GetPeriodUnitDescription(periodUnit);
        return;
      }

      // Los Won superan el límite? NO. Evaluar si se ha superado el monto total?
      if (dto.WonAmount > amountLimit)
      {
        // Alarma: Monto de won superado. Mensaje: STR_CUSTOM_ALARMS_WON_AMOUNT
        dto.CreateAlarm = true;
        dto.AlarmMessage = "STR_CUSTOM_ALARMS_WON_AMOUNT";
        dto.AlarmMessageParam[0] = ((Currency)dto.WonAmount).ToString();
        dto.AlarmMessageParam[1] = periodValue.ToString();
        dto.AlarmMessageParam[2] = _managerServices.ResourceServices.GetPeriodUnitDescription(periodUnit);
      }
    }
    #endregion

    #region Payout
    /// <summary>
    /// Evalua diferentes condiciones para lanzar la alarma de payout.
    /// </summary>
    /// <param name="dtos"></param>
    private List<AlarmDto> ConditionalRegisterTypePayout(IEnumerable<PayoutAlarmDto> dtos)
    {
      var alarmDto = new List<AlarmDto>();

      var payoutLimitUpper = _managerServices.ParametersServices.AlarmsPayoutLimitUpper;
      var payoutLimitLower = _managerServices.ParametersServices.AlarmsPayoutLimitLower;

      var periodUnit = _managerServices.ParametersServices.AlarmsPayoutPeriodUnderStudyUnit;
      var periodValue = _managerServices.ParametersServices.AlarmsPayoutPeriodUnderStudyValue;

      if (dtos != null)
      {
        // Each row yields an AlarmDto even when no alarm is due, so a false NewFlagStatus can
        // clear the flag downstream.
        foreach (var dto in dtos)
        {
          dto.AlarmMessageParam = new[] { "", "", "" };
          // Payout percentage is won over played, rounded to 2 decimals. Example: won 950, played
          // 1000 gives 95.00. With nothing played it is 0.
          dto.PayoutCalculated = dto.PayoutPlayed > 0 ? Math.Round(dto.PayoutWon / dto.PayoutPlayed * 100, 2) : 0;
          // An alarm needs a non-zero payout outside theoretical ± limits. Example: theoretical
          // 92, upper 3, lower 2 alarms above 95 or below 90. A payout of exactly 0 never alarms.
          dto.CreateAlarm = dto.PayoutCalculated != 0
                            && (dto.PayoutCalculated > dto.PayoutTheorical + payoutLimitUpper || dto.PayoutCalculated < dto.PayoutTheorical - payoutLimitLower);
          dto.AlarmMessage = "STR_CUSTOM_ALARMS_PAYOUT";
          dto.AlarmMessageParam[0] = dto.PayoutCalculated.ToString();
          dto.AlarmMessageParam[1] = periodValue.ToString();
          dto.AlarmMessageParam[2] = _managerServices.ResourceServices.GetPeriodUnitDescription(periodUnit);

          alarmDto.Add(new AlarmDto
          {
            NewFlagStatus = dto.CreateAlarm,
            AlarmType = CustomAlarmsTypes.PAYOUT,
            TerminalName = dto.TerminalName,
            ProviderId = dto.ProviderId,
            AlarmMessage = dto.AlarmMessage,
            AlarmMessageParam = dto.AlarmMessageParam,
            Flags = dto.BillFlags
          });
        }
      }

      return alarmDto;
    }
    #endregion

    #region Highroller
    /// <summary>
    /// Evalua diferentes condiciones para lanzar la alarma de highroller.
    /// </summary>
    private List<AlarmDto> ConditionalRegisterTypeHighroller(IEnumerable<HighrollerAlarmDto> dtos)
    {
      var alarmDto = new List<AlarmDto>();
      // A null sequence would throw here. GetHighrollerAlarm always returns a list, possibly
      // empty.
      foreach (var dto in dtos)
      {
        // Flags is 0, so the old flag always reads clear and any non-zero new mask triggers the
        // status write. CreateAlarm is passed on as DisableAlarmCreation.
        alarmDto.Add(new AlarmDto
        {
          AlarmType = dto.AlarmType,
          TerminalId = dto.TerminalId,
          Quantity = 0,
          Flags = 0,
          NewFlagStatus = dto.NewFlagsStatus,
          ProviderId = dto.ProviderId,
          TerminalName = dto.TerminalName,
          AccountId = dto.AccountId,
          DisableAlarmCreation = dto.CreateAlarm,
          AlarmMessage = dto.AlarmMessage,
          AlarmMessageParam = dto.AlarmMessageParam
        });
      }

      return alarmDto;
    }
    #endregion
    #endregion
  }
}
