/*
 * Exposes the database helper's current time through IWgdbServices, reading WGDB.Now again on
 * every get with nothing cached.
 */
using System;
using Bralavia.Alarms.Application.DataAccessLayer.Services.Interfaces;
using BRALAVIADatabase = Bralavia.Database.WGDB;

namespace Bralavia.Alarms.Application.DataAccessLayer.Services
{
    public class WgdbServices : IWgdbServices
    {
        public DateTime Now
        {
            get
            {
                return BRALAVIADatabase.Now;
            }
        }
    }
}
