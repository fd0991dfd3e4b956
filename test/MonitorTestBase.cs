/*
 * Test host. MonitorTestModule loads the Monitor EF Core module on SQLite, and MonitorTestBase
 * gives each test instance its own application. That application's configuration holds only the
 * Monitor connection string and telemetry turned off. xUnit calls InitializeAsync before each test
 * and DisposeAsync after it. The helpers run each repository call in a fresh DI scope, so each
 * call gets its own context.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Modularity;
using Xunit;
using Zalvotia.Ics.Monitor.EntityFrameworkCore;

namespace Zalvotia.Ics.Monitor.Tests
{
    [DependsOn(typeof(MonitorEntityFrameworkCoreModule))]
    public class MonitorTestModule : AbpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            Configure<AbpDbContextOptions>(options => options.Configure(c => c.DbContextOptions.UseSqlite(c.ConnectionString)));
        }
    }

    /// <summary>
    /// Each test gets its own application on its own SQLite file, created from the model.
    /// </summary>
    public abstract class MonitorTestBase : IAsyncLifetime
    {
        /// <summary>
        /// A new Guid per instance gives each test its own file in the temp folder, such as
        /// monitor- followed by 32 hex digits and .db.
        /// </summary>
        protected string ConnectionString { get; } = $"Data Source={Path.Combine(Path.GetTempPath(), $"monitor-{Guid.NewGuid():N}.db")}";

        private IAbpApplicationWithInternalServiceProvider _application = null!;

        public async Task InitializeAsync()
        {
            // ReplaceConfiguration swaps in an in-memory configuration, so the contexts get their
            // connection string from this dictionary.
            _application = await AbpApplicationFactory.CreateAsync<MonitorTestModule>(options =>
                options.Services.ReplaceConfiguration(new ConfigurationBuilder()
                    .AddInMemoryCollection(new Dictionary<string, string?>
                    {
                        ["ConnectionStrings:Monitor"] = ConnectionString,
                        ["Abp:Telemetry:IsEnabled"] = "false"
                    })
                    .Build()));
            await _application.InitializeAsync();
            // The tables are built from the model after InitializeAsync, since the context is
            // resolved from the application's services.
            await InScopeAsync(x => x.GetRequiredService<MonitorDbContext>().Database.EnsureCreatedAsync());
        }

        public async Task DisposeAsync()
        {
            await _application.ShutdownAsync();
            _application.Dispose();
            // Pooled SQLite connections can keep the file open; clearing the pools first lets
            // File.Delete remove it.
            SqliteConnection.ClearAllPools();
            File.Delete(new SqliteConnectionStringBuilder(ConnectionString).DataSource);
        }

        /// <summary>
        /// Disposing the scope disposes the context it created, so entities returned by one helper
        /// call are untracked in the next.
        /// </summary>
        protected async Task<T> InScopeAsync<T>(Func<IServiceProvider, Task<T>> action)
        {
            using var scope = _application.ServiceProvider.CreateScope();
            return await action(scope.ServiceProvider);
        }

        /// <summary>
        /// Resolves the generic IRepository&lt;TEntity, Guid&gt;, so any entity used with these
        /// helpers needs a Guid key and a registered repository.
        /// </summary>
        protected Task<TEntity> InsertAsync<TEntity>(TEntity entity)
            where TEntity : class
        {
            return InScopeAsync(x => x.GetRequiredService<IRepository<TEntity, Guid>>().InsertAsync(entity));
        }

        protected Task<TEntity> UpdateAsync<TEntity>(TEntity entity)
            where TEntity : class
        {
            return InScopeAsync(x => x.GetRequiredService<IRepository<TEntity, Guid>>().UpdateAsync(entity));
        }

        protected Task<TEntity> GetAsync<TEntity>(Guid id)
            where TEntity : class
        {
            return InScopeAsync(x => x.GetRequiredService<IRepository<TEntity, Guid>>().GetAsync(id));
        }
    }
}
