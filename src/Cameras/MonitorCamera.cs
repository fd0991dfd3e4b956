/*
 * Camera aggregate keyed by Guid. It points at its group and server by id and also keeps copies of
 * their names, which the event-handler tests expect to follow renames.
 */
using Volo.Abp.Domain.Entities;

namespace Zalvotia.Ics.Monitor.Cameras
{
    public class MonitorCamera : AggregateRoot<Guid>
    {
        public string? Name { get; set; }
        public Guid GroupId { get; set; }
        public string? GroupName { get; set; }
        public string? DeviceSerial { get; set; }
        public Guid ServerId { get; set; }
        public string? ServerName { get; set; }
        public string? ChannelNo { get; set; }
        public string? ValidCode { get; set; }
        public string? Remark { get; set; }
        public string? AsyncId { get; set; }
        public string? Position { get; set; }
    }
}
