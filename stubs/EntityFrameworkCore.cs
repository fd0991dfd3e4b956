// Stands in for ABP's Volo.Abp.EntityFrameworkCore package, which no registry here serves.
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Volo.Abp.Data;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities.Events;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.EventBus;
using Volo.Abp.Modularity;

namespace Volo.Abp.EntityFrameworkCore
{
    public interface IEfCoreDbContext
    {
        DbSet<TEntity> Set<TEntity>() where TEntity : class;

        Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
    }

    public abstract class AbpDbContext<TDbContext> : DbContext, IEfCoreDbContext
        where TDbContext : DbContext
    {
        protected AbpDbContext(DbContextOptions<TDbContext> options)
            : base(options)
        {
        }

        internal IServiceProvider ServiceProvider { get; set; } = null!;

        /// <summary>
        /// After the save, each added, changed or deleted entity raises EntityChangedEventData for
        /// its own class; what the handlers then change on tracked entities is saved in turn.
        /// </summary>
        public override async Task<int> SaveChangesAsync(bool acceptAllChangesOnSuccess, CancellationToken cancellationToken = default)
        {
            var entries = ChangeTracker.Entries()
                .Where(x => x.State is EntityState.Added or EntityState.Modified or EntityState.Deleted)
                .ToList();
            foreach (var entity in entries.Where(x => x.State == EntityState.Modified).Select(x => x.Entity).OfType<IHasConcurrencyStamp>())
            {
                entity.ConcurrencyStamp = Guid.NewGuid().ToString("N");
            }

            var count = await base.SaveChangesAsync(acceptAllChangesOnSuccess, cancellationToken);
            foreach (var entry in entries)
            {
                await PublishEntityChangedAsync(entry.Entity);
            }
            if (ChangeTracker.HasChanges())
            {
                count += await SaveChangesAsync(acceptAllChangesOnSuccess, cancellationToken);
            }
            return count;
        }

        /// <summary>
        /// Only EntityChangedEventData is raised in this stub, with handlers called directly; ABP
        /// also raises EntityCreated, EntityUpdated and EntityDeleted event data and routes them
        /// through its local event bus.
        /// </summary>
        private async Task PublishEntityChangedAsync(object entity)
        {
            var eventType = typeof(EntityChangedEventData<>).MakeGenericType(entity.GetType());
            var handlerType = typeof(ILocalEventHandler<>).MakeGenericType(eventType);
            var eventData = Activator.CreateInstance(eventType, entity);
            foreach (var handler in ServiceProvider.GetServices(handlerType))
            {
                await (Task)handlerType.GetMethod(nameof(ILocalEventHandler<object>.HandleEventAsync))!
                    .Invoke(handler, new[] { eventData })!;
            }
        }
    }

    public interface IDbContextProvider<TDbContext>
        where TDbContext : IEfCoreDbContext
    {
        Task<TDbContext> GetDbContextAsync();
    }

    /// <summary>
    /// The DI scope is the unit of work: each scope has one context.
    /// </summary>
    public class ScopedDbContextProvider<TDbContext> : IDbContextProvider<TDbContext>
        where TDbContext : IEfCoreDbContext
    {
        private readonly IServiceProvider _serviceProvider;

        public ScopedDbContextProvider(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public Task<TDbContext> GetDbContextAsync()
        {
            return Task.FromResult(_serviceProvider.GetRequiredService<TDbContext>());
        }
    }

    public class AbpDbContextConfigurationContext
    {
        public AbpDbContextConfigurationContext(string connectionString, DbContextOptionsBuilder dbContextOptions)
        {
            ConnectionString = connectionString;
            DbContextOptions = dbContextOptions;
        }

        public string ConnectionString { get; }

        public DbContextOptionsBuilder DbContextOptions { get; }
    }

    /// <summary>
    /// The host picks the database provider here.
    /// </summary>
    public class AbpDbContextOptions
    {
        internal Action<AbpDbContextConfigurationContext>? Configurator { get; private set; }

        public void Configure(Action<AbpDbContextConfigurationContext> action)
        {
            Configurator = action;
        }
    }

    public class AbpDbContextRegistrationOptions
    {
        private readonly IServiceCollection _services;

        public AbpDbContextRegistrationOptions(IServiceCollection services)
        {
            _services = services;
        }

        public void AddRepository<TEntity, TRepository>()
            where TRepository : class
        {
            foreach (var serviceType in typeof(TRepository).GetInterfaces())
            {
                _services.AddTransient(serviceType, typeof(TRepository));
            }
        }
    }

    public static class AbpEfCoreServiceCollectionExtensions
    {
        /// <summary>
        /// Registers one context per DI scope, opened on the connection string that its
        /// [ConnectionStringName] names; each IEfCoreDbContext interface it implements resolves to
        /// that instance.
        /// </summary>
        public static IServiceCollection AddAbpDbContext<TDbContext>(this IServiceCollection services, Action<AbpDbContextRegistrationOptions> optionsBuilder)
            where TDbContext : AbpDbContext<TDbContext>
        {
            optionsBuilder(new AbpDbContextRegistrationOptions(services));
            services.AddScoped(serviceProvider =>
            {
                var name = typeof(TDbContext).GetCustomAttribute<ConnectionStringNameAttribute>()!.Name;
                var builder = new DbContextOptionsBuilder<TDbContext>();
                // If no connection string has that name, null goes to the configurator in this
                // stub; ABP's connection string resolver falls back to the Default connection
                // string instead.
                serviceProvider.GetRequiredService<IOptions<AbpDbContextOptions>>().Value.Configurator?.Invoke(
                    new AbpDbContextConfigurationContext(serviceProvider.GetRequiredService<IConfiguration>().GetConnectionString(name)!, builder));
                var dbContext = ActivatorUtilities.CreateInstance<TDbContext>(serviceProvider, builder.Options);
                dbContext.ServiceProvider = serviceProvider;
                return dbContext;
            });
            foreach (var serviceType in typeof(TDbContext).GetInterfaces().Where(typeof(IEfCoreDbContext).IsAssignableFrom))
            {
                services.AddScoped(serviceType, serviceProvider => serviceProvider.GetRequiredService<TDbContext>());
            }
            return services;
        }
    }

    public class AbpEntityFrameworkCoreModule : AbpModule
    {
        public override void PreConfigureServices(ServiceConfigurationContext context)
        {
            // Conventional registration exposes a class only under itself and the interfaces named
            // after it, so the contexts could not find the local event handlers.
            context.Services.OnExposing(exposing => exposing.ExposedTypes.AddRange(exposing.ImplementationType.GetInterfaces()
                .Where(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(ILocalEventHandler<>))
                .Select(x => new ServiceIdentifier(x))));
        }

        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            context.Services.AddTransient(typeof(IDbContextProvider<>), typeof(ScopedDbContextProvider<>));
        }
    }
}

namespace Volo.Abp.Domain.Repositories.EntityFrameworkCore
{
    public class EfCoreRepository<TDbContext, TEntity, TKey> : IRepository<TEntity, TKey>
        where TDbContext : IEfCoreDbContext
        where TEntity : class
    {
        private readonly IDbContextProvider<TDbContext> _dbContextProvider;

        public EfCoreRepository(IDbContextProvider<TDbContext> dbContextProvider)
        {
            _dbContextProvider = dbContextProvider;
        }

        public async Task<IQueryable<TEntity>> GetQueryableAsync()
        {
            return (await _dbContextProvider.GetDbContextAsync()).Set<TEntity>();
        }

        public async Task<TEntity> GetAsync(TKey id)
        {
            var dbContext = await _dbContextProvider.GetDbContextAsync();
            // A missing id throws InvalidOperationException in this stub, where ABP's repository
            // throws EntityNotFoundException.
            return await dbContext.Set<TEntity>().FindAsync(id)
                ?? throw new InvalidOperationException($"There is no {typeof(TEntity).Name} with id {id}.");
        }

        /// <summary>
        /// Each insert, update and update-many saves at once in this stub; ABP's versions take an
        /// autoSave flag, false by default, and otherwise leave saving to the unit of work.
        /// </summary>
        public Task<TEntity> InsertAsync(TEntity entity)
        {
            return SaveAsync(x => x.Add(entity), entity);
        }

        public Task<TEntity> UpdateAsync(TEntity entity)
        {
            return SaveAsync(x => x.Update(entity), entity);
        }

        public Task UpdateManyAsync(IEnumerable<TEntity> entities)
        {
            return SaveAsync(x => x.UpdateRange(entities), entities);
        }

        private async Task<T> SaveAsync<T>(Action<DbSet<TEntity>> change, T result)
        {
            var dbContext = await _dbContextProvider.GetDbContextAsync();
            change(dbContext.Set<TEntity>());
            await dbContext.SaveChangesAsync();
            return result;
        }
    }
}

namespace Volo.Abp.EntityFrameworkCore.Modeling
{
    public class AbpModelBuilderConfigurationOptions
    {
        public AbpModelBuilderConfigurationOptions(string tablePrefix, string? schema)
        {
            TablePrefix = tablePrefix;
            Schema = schema;
        }

        public string TablePrefix { get; set; }

        public string? Schema { get; set; }
    }

    public static class AbpEntityTypeBuilderExtensions
    {
        /// <summary>
        /// Only marks ConcurrencyStamp as a concurrency token in this stub; ABP's method also
        /// applies its other conventions, such as mapping ExtraProperties.
        /// </summary>
        public static void ConfigureByConvention(this EntityTypeBuilder b)
        {
            if (typeof(IHasConcurrencyStamp).IsAssignableFrom(b.Metadata.ClrType))
            {
                b.Property(nameof(IHasConcurrencyStamp.ConcurrencyStamp)).IsConcurrencyToken();
            }
        }
    }
}
