/*
 * Camera group aggregate whose name cameras copy into their GroupName.
 */
using Volo.Abp.Domain.Entities;

namespace Zalvotia.Ics.Monitor.Groups
{
    public class MonitorGroup : AggregateRoot<Guid>
    {
        public string? Name { get; set; }
        public string? Remark { get; set; }
        public string? AsyncId { get; set; }
    }
}
