/*
 * Server aggregate holding a name, an app key and a secret; cameras copy its name into ServerName.
 */
using Volo.Abp.Domain.Entities;

namespace Zalvotia.Ics.Monitor.Servers
{
    public class MonitorServer : AggregateRoot<Guid>
    {
        public string? Name { get; set; }
        public string? AppKey { get; set; }
        public string? Secret { get; set; }
        public string? Remark { get; set; }
        public string? AsyncId { get; set; }
    }
}
