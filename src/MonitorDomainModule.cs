/*
 * ABP module for the domain layer that configures nothing itself.
 */
using Volo.Abp.Modularity;

namespace Zalvotia.Ics.Monitor
{
    public class MonitorDomainModule : AbpModule
    {
    }
}
