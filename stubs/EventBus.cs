// Stands in for ABP's Volo.Abp.EventBus package, which no registry here serves.
namespace Volo.Abp.EventBus
{
    public interface ILocalEventHandler<in TEvent>
    {
        Task HandleEventAsync(TEvent eventData);
    }
}
