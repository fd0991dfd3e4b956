/*
 * Gives MonitorGroup the generic ABP EF Core repository operations and adds no custom queries.
 * MonitorCameraEventHandler uses its GetAsync to read a group's current name. IncludeDetails
 * returns the queryable it was given, whatever the flag.
 */
using Zalvotia.Ics.Monitor.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Zalvotia.Ics.Monitor.Groups
{
    public static class MonitorGroupEfCoreQueryableExtensions
    {
        public static IQueryable<MonitorGroup> IncludeDetails(
            this IQueryable<MonitorGroup> queryable,
            bool include = true)
        {
            return queryable;
        }
    }

    public class MonitorGroupRepository : EfCoreRepository<IMonitorDbContext, MonitorGroup, Guid>, IMonitorGroupRepository
    {
        public MonitorGroupRepository(
            IDbContextProvider<IMonitorDbContext> dbContextProvider)
            : base(dbContextProvider)
        {
        }
    }
}
