/*
 * Repository for monitor servers, adding nothing to the generic Guid-keyed repository.
 */
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.Monitor.Servers
{
    public interface IMonitorServerRepository : IRepository<MonitorServer, Guid>
    {
    }
}
