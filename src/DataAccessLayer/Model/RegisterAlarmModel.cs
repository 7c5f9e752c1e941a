/*
 * Carries the data for registering one alarm: its source code, id and name, an unsigned alarm
 * code, a description and a severity, all as plain properties.
 */
using System;
using Bralavia.Alarms.Application.Services;

namespace Bralavia.Alarms.Application.DataAccessLayer.Model
{
    public class RegisterAlarmModel : ObjectBase<RegisterAlarmModel>
    {
        public Int64 SourceCode { get; set; }
        public Int64 SourceId { get; set; }
        public String SourceName { get; set; }
        public UInt32 AlarmCode { get; set; }
        public String Description { get; set; }
        public Int32 Severity { get; set; }
    }
}
