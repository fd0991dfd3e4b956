/*
 * Host module for the example: it loads the Monitor EF Core module and has each context it opens
 * use SQLite on the connection string resolved for it.
 */
using Microsoft.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Modularity;
using Zalvotia.Ics.Monitor.EntityFrameworkCore;

namespace Zalvotia.Ics.Monitor.Example
{
    [DependsOn(typeof(MonitorEntityFrameworkCoreModule))]
    public class MonitorExampleModule : AbpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            Configure<AbpDbContextOptions>(options => options.Configure(c => c.DbContextOptions.UseSqlite(c.ConnectionString)));
        }
    }
}
