/*
 * Gives MonitorServer the generic ABP EF Core repository operations and adds no custom queries.
 * MonitorCameraEventHandler uses its GetAsync to read a server's current name. IncludeDetails
 * returns the queryable it was given, whatever the flag.
 */
using Zalvotia.Ics.Monitor.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Zalvotia.Ics.Monitor.Servers
{
    public static class MonitorServerEfCoreQueryableExtensions
    {
        public static IQueryable<MonitorServer> IncludeDetails(
            this IQueryable<MonitorServer> queryable,
            bool include = true)
        {
            return queryable;
        }
    }

    public class MonitorServerRepository : EfCoreRepository<IMonitorDbContext, MonitorServer, Guid>, IMonitorServerRepository
    {
        public MonitorServerRepository(
            IDbContextProvider<IMonitorDbContext> dbContextProvider)
            : base(dbContextProvider)
        {
        }
    }
}
