/*
 * Maps customer-player records between the data-access model and the DTO both ways, singly or as
 * sequences. CustomerPlayerDto is also the input of GetHighrollerAlarm.
 */
using System.Collections.Generic;
using Bralavia.Alarms.Application.BusinessLayer.CustomAlarms.Dtos;
using Bralavia.Alarms.Application.DataAccessLayer.Model;

namespace Bralavia.Alarms.Application.BusinessLayer.Mappers.Interfaces
{
    public interface ICustomerPlayerMapper
    {
        CustomerPlayerDto Map(CustomerPlayer model);

        IEnumerable<CustomerPlayerDto> Map(IEnumerable<CustomerPlayer> models);

        CustomerPlayer Map(CustomerPlayerDto dto);

        IEnumerable<CustomerPlayer> Map(IEnumerable<CustomerPlayerDto> dtos);
    }
}
