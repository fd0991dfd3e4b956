/*
 * Gives MonitorCamera the generic ABP EF Core repository operations and adds two lookups that
 * filter cameras by group id or by server id. The group and server event handlers use these
 * lookups to find the cameras whose stored names they rewrite. IncludeDetails returns the
 * queryable it was given, whatever the flag.
 */
using Zalvotia.Ics.Monitor.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Zalvotia.Ics.Monitor.Cameras
{
    public static class MonitorCameraEfCoreQueryableExtensions
    {
        public static IQueryable<MonitorCamera> IncludeDetails(
            this IQueryable<MonitorCamera> queryable,
            bool include = true)
        {
            return queryable;
        }
    }
    /// <summary>
    /// CameraRepository
    /// </summary>
    public class MonitorCameraRepository : EfCoreRepository<IMonitorDbContext, MonitorCamera, Guid>, IMonitorCameraRepository
    {
        public MonitorCameraRepository(
            IDbContextProvider<IMonitorDbContext> dbContextProvider)
            : base(dbContextProvider)
        {
        }
        public async Task<List<MonitorCamera>> GetListByGroupIdAsync(Guid groupId)
        {
            var queryable = await GetQueryableAsync();
            // The filter runs against the queryable from GetQueryableAsync and is read with a
            // synchronous ToList. An id with no matching cameras gives an empty list.
            return queryable.Where(x => x.GroupId == groupId).ToList();
        }

        public async Task<List<MonitorCamera>> GetListByServerIdAsync(Guid serverId)
        {
            var queryable = await GetQueryableAsync();
            // Works like the group lookup but matches on ServerId, for MonitorServerEventHandler.
            return queryable.Where(x => x.ServerId == serverId).ToList();
        }
    }
}
