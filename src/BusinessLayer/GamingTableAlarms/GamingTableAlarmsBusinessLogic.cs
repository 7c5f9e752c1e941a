/*
 * Computes inputs for gaming table alarms: loss totals for a terminal or for a cashier session,
 * whether and how recently an account bought chips, and alarm general parameters. Both loss checks
 * follow one path. Each reads the regional currency code and fetches movement rows from the DAO
 * inside the caller's transaction. It maps them to DTOs, then adds each amount after passing it
 * through the caller's exchange function. The loss and chips checks catch every exception, log it
 * and return a ResultKO response with the message, so callers must inspect the response rather
 * than catch. The parameter getters only trace and delegate to the parameters service, and the
 * Int32 variant also clamps the value to a range.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Bralavia.Alarms.Application.BusinessLayer.Dtos;
using Bralavia.Alarms.Application.BusinessLayer.GamingTableAlarms.Dtos;
using Bralavia.Alarms.Application.BusinessLayer.GamingTableAlarms.Interfaces;
using Bralavia.Alarms.Application.CoreFramework;
using Bralavia.Alarms.Application.DataAccessLayer.Interfaces;
using Bralavia.Alarms.Application.DataAccessLayer.Services.Interfaces;
using Bralavia.Alarms.Application.Services.Interfaces;
using Bralavia.Drawings.Application.BusinessLayer.Mappers.Interfaces;
using Bralavia.Logger;
using WSI.Common;

namespace Bralavia.Alarms.Application.BusinessLayer.GamingTableAlarms
{
    public class GamingTableAlarmsBusinessLogic : IGamingTableAlarmsBusinessLogic
    {
        private readonly IExtendedLogger _logger;
        private readonly IGamingTableAlarmsDao _gamingTableAlarmsDao;
        private readonly IParametersServices _parametersServices;
        private readonly IGamingTableAlarmsMapper _gamingTableAlarmsMapper;
        private readonly IResponseManager _responseManager;

        public GamingTableAlarmsBusinessLogic(IExtendedLogger logger, IGamingTableAlarmsDao gamingTableAlarmsDao, IParametersServices parametersServices, IGamingTableAlarmsMapper gamingTableAlarmsMapper, IResponseManager responseManager)
        {
            _logger = logger;
            _gamingTableAlarmsDao = gamingTableAlarmsDao;
            _parametersServices = parametersServices;
            _gamingTableAlarmsMapper = gamingTableAlarmsMapper;
            _responseManager = responseManager;
        }

        /// <summary>
        /// Sums loss movements selected by the terminal's TerminalId, not the session id. Example:
        /// a row of 100 already in the regional code, plus a row in another code that the exchange
        /// function turns into 110, gives 210. No rows give 0.
        /// </summary>
        public ResponseDto<Currency> CheckForAlarmGamblingTable3DaysLossFor(CashierSessionInfoDto cashierSessionInfoDto, CoreFramework.Func<Currency, string, string, IDbTransaction, Currency> getExchangeFunction, IDbTransaction transaction)
        {
            _logger.Trace(string.Format("Enter GamingTableAlarmsBusinessLogic.CheckForAlarmGamblingTable3DaysLossFor(cashierSessionInfoDto: '{0}')", cashierSessionInfoDto));

            Currency amountInCurrencyLocalChips = 0;

            ResponseDto<Currency> responseDto = _responseManager.ResultOK(amountInCurrencyLocalChips);

            try
            {
                // The null check throws inside the try, so the caller gets a ResultKO response
                // with this message rather than an exception.
                if (cashierSessionInfoDto == null)
                {
                    throw new Exception("CashierSessionInfoDto is null");
                }

                // The regional code is passed to the DAO query and is also the target code given
                // to the exchange function, so every added amount is in that one currency.
                string currencyIso = _parametersServices.RegionalOptionsCurrencyIsoCode;

                IEnumerable<GamingTableCashierMovementsDto> cashierLossMovementsDtos =
                    _gamingTableAlarmsMapper.Map(_gamingTableAlarmsDao.GetGamblingTable3DaysLossFor(cashierSessionInfoDto.TerminalId, currencyIso, transaction));

                // If the DAO, the mapper or the exchange function throws at any step, the partial
                // sum is discarded and the catch block builds the response instead.
                foreach (GamingTableCashierMovementsDto gamingTableCashierMovementsDto in cashierLossMovementsDtos)
                {
                    amountInCurrencyLocalChips +=
                        getExchangeFunction(gamingTableCashierMovementsDto.Amount, gamingTableCashierMovementsDto.CurrencyIsoCode, currencyIso, transaction);
                }

                // The response is rebuilt after the loop so that it carries the final sum, not the
                // zero used for the initial response.
                responseDto = _responseManager.ResultOK(amountInCurrencyLocalChips);
            }
            catch (Exception exception)
            {
                // Only the exception message goes into the response; the exception object itself
                // is handed to the logger.
                responseDto = _responseManager.ResultKO<Currency>(exception.Message);
                _logger.Exception(exception);
            }
            finally
            {
                // Runs on success and on failure, so the returned response is always traced.
                _logger.Trace(string.Format("Leave GamingTableAlarmsBusinessLogic.CheckForAlarmGamblingTable3DaysLossFor().Return: {0}", responseDto));
            }

            return responseDto;
        }

        /// <summary>
        /// Performs the same computation as the terminal check, but rows are selected by
        /// CashierSessionId through GetAlarmSessionLossFor. Null input, conversion and failure
        /// handling behave the same way.
        /// </summary>
        public ResponseDto<Currency> CheckForAlarmSessionLossFor(CashierSessionInfoDto cashierSessionInfoDto, CoreFramework.Func<Currency, string, string, IDbTransaction, Currency> getExchangeFunction, IDbTransaction transaction)
        {
            _logger.Trace(string.Format("Enter GamingTableAlarmsBusinessLogic.CheckForAlarmSessionLossFor(cashierSessionInfoDto: '{0}')", cashierSessionInfoDto));
            Currency amountInCurrencyLocalChips = 0;

            ResponseDto<Currency> responseDto = _responseManager.ResultOK(amountInCurrencyLocalChips);

            try
            {
                if (cashierSessionInfoDto == null)
                {
                    throw new Exception("CashierSessionInfoDto is null");
                }

                string currencyIso = _parametersServices.RegionalOptionsCurrencyIsoCode;

                IEnumerable<GamingTableCashierMovementsDto> cashierLossMovementsDtos =
                    _gamingTableAlarmsMapper.Map(_gamingTableAlarmsDao.GetAlarmSessionLossFor(cashierSessionInfoDto.CashierSessionId, currencyIso, transaction));

                foreach (GamingTableCashierMovementsDto gamingTableCashierMovementsDto in cashierLossMovementsDtos)
                {
                    // Each amount is passed with its own currency code and the regional code, so a
                    // session with mixed currencies still sums in one unit.
                    amountInCurrencyLocalChips +=
                        getExchangeFunction(gamingTableCashierMovementsDto.Amount, gamingTableCashierMovementsDto.CurrencyIsoCode, currencyIso, transaction);
                }

                responseDto = _responseManager.ResultOK(amountInCurrencyLocalChips);
            }
            catch (Exception exception)
            {
                responseDto = _responseManager.ResultKO<Currency>(exception.Message);
                _logger.Exception(exception);
            }
            finally
            {
                _logger.Trace(string.Format("Leave GamingTableAlarmsBusinessLogic.CheckForAlarmSessionLossFor().Return: {0}", responseDto));
            }

            return responseDto;
        }

        /// <summary>
        /// Uses Int32.MaxValue as a "no sale" sentinel. If the DAO returns null, the sentinel stays
        /// and HasCustomerChipsPurchases is false. If it returns 15, the minutes become 15 and the
        /// flag is true. A DAO value equal to Int32.MaxValue is reported as no purchase.
        /// </summary>
        public ResponseDto<CustomerChipsPurchasesOutDto> HasCustomerChipsPurchases(long accountId, IDbTransaction transaction)
        {
            _logger.Trace(string.Format("Enter GamingTableAlarmsBusinessLogic.HasCustomerChipsPurchases(accountId: '{0}')", accountId));

            CustomerChipsPurchasesOutDto customerChipsPurchasesOutDto = new CustomerChipsPurchasesOutDto
            {
                MinutesFromLastChipsSale = Int32.MaxValue
            };

            ResponseDto<CustomerChipsPurchasesOutDto> responseDto = _responseManager.ResultOK(customerChipsPurchasesOutDto);

            try
            {
                int? minutesFromLastChipsSale = _gamingTableAlarmsDao.GetMinutesFromLastChipsSale(accountId, transaction);

                if (minutesFromLastChipsSale.HasValue)
                {
                    customerChipsPurchasesOutDto.MinutesFromLastChipsSale = minutesFromLastChipsSale.Value;
                }

                // The flag is derived from the sentinel, not from HasValue, so it always agrees
                // with MinutesFromLastChipsSale.
                customerChipsPurchasesOutDto.HasCustomerChipsPurchases =
                    (customerChipsPurchasesOutDto.MinutesFromLastChipsSale != Int32.MaxValue);

                responseDto = _responseManager.ResultOK(customerChipsPurchasesOutDto);
            }
            catch (Exception exception)
            {
                // On failure the pre-filled DTO is dropped and the ResultKO response is built from
                // the message alone.
                responseDto = _responseManager.ResultKO<CustomerChipsPurchasesOutDto>(exception.Message);
                _logger.Exception(exception);
            }
            finally
            {
                _logger.Trace(string.Format("Leave GamingTableAlarmsBusinessLogic.HasCustomerChipsPurchases().Return: {0}", responseDto));
            }

            return responseDto;
        }

        /// <summary>
        /// A traced pass-through with no try, so any exception from the parameters service reaches
        /// the caller.
        /// </summary>
        public T GetGeneralParamAlarmsGamingTables<T>(string name)
        {
            _logger.Trace(string.Format("{0}(name: '{1}')", "Enter GamingTableAlarmsBusinessLogic.GetGeneralParamAlarmsGamingTables", name));

            T generalParamValue = _parametersServices.GetGeneralParamAlarmsGamingTables<T>(name);

            _logger.Trace(string.Format("Leave GamingTableAlarmsBusinessLogic.GetGeneralParamAlarmsGamingTables().Return: {0}",
                generalParamValue));

            return generalParamValue;


        }

        /// <summary>
        /// Works like the one-argument overload, with defaultValue forwarded to the parameters
        /// service unchanged.
        /// </summary>
        public T GetGeneralParamAlarmsGamingTables<T>(string name, T defaultValue)
        {
            _logger.Trace(string.Format("{0}(name: '{1}', defaultValue: '{2}')", "Enter GamingTableAlarmsBusinessLogic.GetGeneralParamAlarmsGamingTables", name, defaultValue));

            T generalParamValue = _parametersServices.GetGeneralParamAlarmsGamingTables(name, defaultValue);

            _logger.Trace(string.Format("Leave GamingTableAlarmsBusinessLogic.GetGeneralParamAlarmsGamingTables().Return: {0}",
                generalParamValue));

            return generalParamValue;
        }

        /// <summary>
        /// Reads an Int32 parameter and clamps it into [min, max]. Example: with min 1 and max 60,
        /// a stored 90 becomes 60, 0 becomes 1, and 30 is returned unchanged.
        /// </summary>
        public int GetInt32GeneralParamAlarmsGamingTables(string name, int defaultValue, int min, int max)
        {
            _logger.Trace(string.Format("{0}(name: '{1}',defaultValue: '{2}',min: {3} ,max: {4})", "Enter GamingTableAlarmsBusinessLogic.GetIntegerGeneralParamAlarmsGamingTables", name, defaultValue, min, max));

            int value = _parametersServices.GetGeneralParamAlarmsGamingTables(name, defaultValue);
            if (value > max || value < min)
            {
                // The upper bound is tested first, so any value above max returns max even when
                // min is larger than max.
                if (value > max)
                {
                    value = max;
                }
                else
                {
                    value = min;
                }
            }

            _logger.Trace(string.Format("Leave GamingTableAlarmsBusinessLogic.GetIntegerGeneralParamAlarmsGamingTables().Return: {0}", value));
            return value;
        }
    }
}
