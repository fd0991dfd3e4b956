/*
 * Concrete ABP DbContext for the module, bound to the "Monitor" connection string. It implements
 * IMonitorDbContext so the repositories can work against the interface. Its model comes from ABP's
 * base configuration followed by ConfigureMonitor.
 */
using Zalvotia.Ics.Monitor.Cameras;
using Zalvotia.Ics.Monitor.Groups;
using Zalvotia.Ics.Monitor.Servers;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Data;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore.Modeling;

namespace Zalvotia.Ics.Monitor.EntityFrameworkCore
{
    [ConnectionStringName("Monitor")]
    public class MonitorDbContext : AbpDbContext<MonitorDbContext>, IMonitorDbContext
    {
        public DbSet<MonitorGroup> MonitorGroups { get; set; }
        public DbSet<MonitorServer> MonitorServers { get; set; }

        public DbSet<MonitorCamera> MonitorCameras { get; set; }
        public MonitorDbContext(DbContextOptions<MonitorDbContext> options)
        : base(options)
        {
        }
        protected override void OnModelCreating(ModelBuilder builder)
        {
            // The base call runs first so ABP's own model setup is in place before the module maps
            // its entities.
            base.OnModelCreating(builder);
            // No options delegate is passed, so the table prefix and schema come from
            // MonitorDbProperties.
            builder.ConfigureMonitor();
        }
    }
}
