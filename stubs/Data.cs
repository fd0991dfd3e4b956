// Stands in for ABP's Volo.Abp.Data package, which no registry here serves.
namespace Volo.Abp.Data
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public class ConnectionStringNameAttribute : Attribute
    {
        public ConnectionStringNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public interface IHasConcurrencyStamp
    {
        string ConcurrencyStamp { get; set; }
    }
}
