/*
 * Maps played alarms between the data-access model and the DTO both ways, singly or as sequences.
 * The overloads differ only in argument type.
 */
using System.Collections.Generic;
using Bralavia.Alarms.Application.BusinessLayer.CustomAlarms.Dtos;
using Bralavia.Alarms.Application.DataAccessLayer.Model;

namespace Bralavia.Alarms.Application.BusinessLayer.Mappers.Interfaces
{
    public interface IPlayedsMapper
    {
        PlayedAlarmDto Map(PlayedAlarm model);

        IEnumerable<PlayedAlarmDto> Map(IEnumerable<PlayedAlarm> models);

        PlayedAlarm Map(PlayedAlarmDto dto);

        IEnumerable<PlayedAlarm> Map(IEnumerable<PlayedAlarmDto> dtos);
    }
}
