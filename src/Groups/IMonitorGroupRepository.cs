/*
 * Repository for monitor groups, adding nothing to the generic Guid-keyed repository.
 */
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.Monitor.Groups
{
    public interface IMonitorGroupRepository : IRepository<MonitorGroup, Guid>
    {
    }
}
