/*
 * Turns a DataTable into a list of T, where T needs a parameterless constructor.
 */
using System.Collections.Generic;
using System.Data;

namespace Bralavia.Alarms.Application.DataAccessLayer.Services
{
    public interface IDataSetConverter
    {
        IList<T> Convert<T>(DataTable table) where T : class, new();
    }
}
