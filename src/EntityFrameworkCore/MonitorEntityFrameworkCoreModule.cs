/*
 * Registers MonitorDbContext with ABP's dependency injection and ties each entity to the
 * repository class defined in this module. Repositories for groups, servers and cameras therefore
 * resolve to these EF Core implementations. DependsOn makes ABP configure the domain module and
 * its EF Core module before this one.
 */
using Zalvotia.Ics.Monitor.Cameras;
using Zalvotia.Ics.Monitor.Groups;
using Zalvotia.Ics.Monitor.Servers;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Modularity;

namespace Zalvotia.Ics.Monitor.EntityFrameworkCore
{
    [DependsOn(
        typeof(MonitorDomainModule),
        typeof(AbpEntityFrameworkCoreModule)
        )]
    public class MonitorEntityFrameworkCoreModule : AbpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            context.Services.AddAbpDbContext<MonitorDbContext>(options =>
            {
                options.AddRepository<MonitorGroup, MonitorGroupRepository>();
                options.AddRepository<MonitorServer, MonitorServerRepository>();
                options.AddRepository<MonitorCamera, MonitorCameraRepository>();
            });
        }
    }
}
