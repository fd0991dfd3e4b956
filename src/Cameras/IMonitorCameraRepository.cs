/*
 * Camera repository with two lookups: the cameras of one group id, or of one server id.
 */
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.Monitor.Cameras
{
    public interface IMonitorCameraRepository : IRepository<MonitorCamera, Guid>
    {
        Task<List<MonitorCamera>> GetListByGroupIdAsync(Guid groupId);

        Task<List<MonitorCamera>> GetListByServerIdAsync(Guid serverId);
    }
}
