/*
 * Handles local change events for a camera by copying its group's and its server's current names
 * into the camera's GroupName and ServerName. Both parent records are loaded by id first, and a
 * name is assigned only when it differs. The camera instance from the event is changed in place,
 * and this handler makes no update call of its own. Any failure is logged and not rethrown,
 * including a missing group or server.
 */
using Zalvotia.Ics.Monitor.Cameras;
using Zalvotia.Ics.Monitor.Groups;
using Zalvotia.Ics.Monitor.Servers;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities.Events;
using Volo.Abp.EventBus;

namespace Zalvotia.Ics.Monitor.LocalEventHandlers
{
    /// <summary>
    /// 枪机数据同步事件处理
    /// </summary>
    public class MonitorCameraEventHandler :
        ILocalEventHandler<EntityChangedEventData<MonitorCamera>>,
        ITransientDependency
    {
        private readonly ILogger<MonitorCameraEventHandler> _logger;
        private readonly IMonitorGroupRepository _monitorGroupRepository;
        private readonly IMonitorServerRepository _monitorServerRepository;

        public MonitorCameraEventHandler(ILogger<MonitorCameraEventHandler> logger,
            IMonitorGroupRepository monitorGroupRepository,
            IMonitorServerRepository monitorServerRepository)
        {
            _logger = logger;
            _monitorGroupRepository = monitorGroupRepository;
            _monitorServerRepository = monitorServerRepository;
        }

        public async Task HandleEventAsync(EntityChangedEventData<MonitorCamera> eventData)
        {
            MonitorCamera entity = eventData.Entity;
            try
            {
                // ABP's GetAsync throws EntityNotFoundException when no row has this id. That
                // exception goes to the catch below, and the server lookup and both name checks
                // are skipped.
                MonitorGroup group = await _monitorGroupRepository.GetAsync(entity.GroupId);
                MonitorServer server = await _monitorServerRepository.GetAsync(entity.ServerId);
                // When the names already match, for example both "Lobby", nothing is assigned and
                // the entity is left as it was.
                if (entity.GroupName != group.Name)
                {
                    entity.GroupName = group.Name;
                }
                if (entity.ServerName != server.Name)
                {
                    entity.ServerName = server.Name;
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the caller that raised the event sees
                // no exception.
                _logger.LogError("数据同步失败：" + ex.Message);
            }
        }
    }
}
