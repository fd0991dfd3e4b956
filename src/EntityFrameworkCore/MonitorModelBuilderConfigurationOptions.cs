/*
 * Holds the table prefix and schema that ConfigureMonitor applies. Without arguments the prefix is
 * empty and the schema is null.
 */
using Volo.Abp.EntityFrameworkCore.Modeling;

namespace Zalvotia.Ics.Monitor.EntityFrameworkCore
{
    public class MonitorModelBuilderConfigurationOptions : AbpModelBuilderConfigurationOptions
    {
        public MonitorModelBuilderConfigurationOptions(string tablePrefix = "", string? schema = null) : base(tablePrefix, schema)
        {
        }
    }
}
