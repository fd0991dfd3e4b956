/*
 * Defines the EF Core context contract the repositories are built on. It exposes the group, server
 * and camera sets, and the "Monitor" attribute tells ABP which connection string to use.
 */
using Zalvotia.Ics.Monitor.Cameras;
using Zalvotia.Ics.Monitor.Groups;
using Zalvotia.Ics.Monitor.Servers;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Data;
using Volo.Abp.EntityFrameworkCore;

namespace Zalvotia.Ics.Monitor.EntityFrameworkCore
{
    [ConnectionStringName("Monitor")]
    public interface IMonitorDbContext : IEfCoreDbContext
    {
        DbSet<MonitorGroup> MonitorGroups { get; set; }
        DbSet<MonitorServer> MonitorServers { get; set; }
        DbSet<MonitorCamera> MonitorCameras { get; set; }
    }
}
