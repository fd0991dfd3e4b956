/*
 * Handles local change events for a server by writing its current name into the ServerName of
 * every camera whose ServerId equals the server's Id. It mirrors the group handler. Cameras come
 * from the camera repository's server filter, are renamed in memory and saved in one
 * UpdateManyAsync call, and the save is skipped when none match. Failures are logged by message
 * only and are not rethrown to the code that raised the event.
 */
using Zalvotia.Ics.Monitor.Cameras;
using Zalvotia.Ics.Monitor.Servers;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities.Events;
using Volo.Abp.EventBus;

namespace Zalvotia.Ics.Monitor.LocalEventHandlers
{
    /// <summary>
    /// 服务器数据同步事件处理
    /// </summary>
    public class MonitorServerEventHandler :
        ILocalEventHandler<EntityChangedEventData<MonitorServer>>,
        ITransientDependency
    {
        private readonly ILogger<MonitorServerEventHandler> _logger;
        private readonly IMonitorCameraRepository _monitorCameraRepository;

        public MonitorServerEventHandler(ILogger<MonitorServerEventHandler> logger, IMonitorCameraRepository monitorCameraRepository)
        {
            _logger = logger;
            _monitorCameraRepository = monitorCameraRepository;
        }
        /// <summary>
        /// 事件处理
        /// </summary>
        public async Task HandleEventAsync(EntityChangedEventData<MonitorServer> eventData)
        {
            MonitorServer entity = eventData.Entity;
            try
            {
                List<MonitorCamera> cameras = await _monitorCameraRepository.GetListByServerIdAsync(entity.Id);
                // A count of zero skips the save, so a server with no cameras causes no write.
                if (cameras != null && cameras.Count > 0)
                {
                    foreach (MonitorCamera camera in cameras)
                    {
                        // Every matched camera is assigned, whether or not its ServerName already
                        // matches.
                        camera.ServerName = entity.Name;
                    }
                    await _monitorCameraRepository.UpdateManyAsync(cameras);
                }
            }
            catch (Exception ex)
            {
                // Lookup and save errors both land here, and only the exception message is
                // recorded.
                _logger.LogError("数据同步失败：" + ex.Message);
            }
        }
    }
}
