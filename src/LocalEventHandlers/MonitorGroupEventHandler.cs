/*
 * Handles local change events for a group by writing its current name into the GroupName of every
 * camera whose GroupId equals the group's Id. The cameras are fetched with the camera repository's
 * group filter, renamed in memory and saved together in one UpdateManyAsync call. When no cameras
 * match, nothing is saved. Any exception is logged by message only and not rethrown.
 */
using Zalvotia.Ics.Monitor.Cameras;
using Zalvotia.Ics.Monitor.Groups;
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
    /// 组数据同步事件处理
    /// </summary>
    public class MonitorGroupEventHandler :
        ILocalEventHandler<EntityChangedEventData<MonitorGroup>>,
        ITransientDependency
    {
        private readonly ILogger<MonitorGroupEventHandler> _logger;
        private readonly IMonitorCameraRepository _monitorCameraRepository;

        public MonitorGroupEventHandler(ILogger<MonitorGroupEventHandler> logger, IMonitorCameraRepository monitorCameraRepository)
        {
            _logger = logger;
            _monitorCameraRepository = monitorCameraRepository;
        }
        public async Task HandleEventAsync(EntityChangedEventData<MonitorGroup> eventData)
        {
            MonitorGroup entity = eventData.Entity;
            try
            {
                List<MonitorCamera> cameras = await _monitorCameraRepository.GetListByGroupIdAsync(entity.Id);
                // With no matching cameras the update call is skipped.
                if (cameras != null && cameras.Count > 0)
                {
                    foreach (MonitorCamera camera in cameras)
                    {
                        // Every matched camera is assigned, even one whose name already matches.
                        // With 3 cameras in the group, all 3 go to UpdateManyAsync.
                        camera.GroupName = entity.Name;
                    }
                    await _monitorCameraRepository.UpdateManyAsync(cameras);
                }
            }
            catch (Exception ex)
            {
                // If UpdateManyAsync throws, the error ends up here too and nothing is rethrown.
                _logger.LogError("同步失败：" + ex.Message);
            }
        }
    }
}
