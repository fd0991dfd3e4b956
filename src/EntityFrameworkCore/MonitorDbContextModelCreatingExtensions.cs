/*
 * Maps the group, server and camera entities to tables. An options object starts with the prefix
 * and schema from MonitorDbProperties, and an optional caller delegate may change them before any
 * entity is mapped. Each table name is that prefix followed by a fixed name. Each entity then gets
 * ABP's conventional configuration and maximum lengths on its text columns.
 */
using Zalvotia.Ics.Monitor.Cameras;
using Zalvotia.Ics.Monitor.Groups;
using Zalvotia.Ics.Monitor.Servers;
using Microsoft.EntityFrameworkCore;
using Volo.Abp;
using Volo.Abp.EntityFrameworkCore.Modeling;

namespace Zalvotia.Ics.Monitor.EntityFrameworkCore
{
    public static class MonitorDbContextModelCreatingExtensions
    {
        public static void ConfigureMonitor(this ModelBuilder builder, Action<MonitorModelBuilderConfigurationOptions>? optionsAction = null)
        {
            // A null builder throws ArgumentNullException before any options are created.
            Check.NotNull(builder, nameof(builder));

            var options = new MonitorModelBuilderConfigurationOptions(
                MonitorDbProperties.DbTablePrefix,
                MonitorDbProperties.DbSchema
            );

            // The delegate runs after the defaults are set, so it can override TablePrefix or
            // Schema. With no delegate the defaults stay.
            optionsAction?.Invoke(options);

            builder.Entity<MonitorGroup>(b =>
            {
                // With a prefix of "Mon" the table becomes "MonMonitorGroups". An empty prefix
                // leaves "MonitorGroups".
                b.ToTable(options.TablePrefix + "MonitorGroups", options.Schema);
                // ConfigureByConvention applies ABP's standard mappings for whatever ABP base
                // types and interfaces the entity has.
                b.ConfigureByConvention();
                b.Property(x => x.Name).HasMaxLength(64);
                b.Property(x => x.Remark).HasMaxLength(1024);
                b.Property(x => x.AsyncId).HasMaxLength(64);
            });

            builder.Entity<MonitorServer>(b =>
            {
                b.ToTable(options.TablePrefix + "MonitorServers", options.Schema);
                b.ConfigureByConvention();
                b.Property(x => x.Name).HasMaxLength(64);
                b.Property(x => x.AppKey).HasMaxLength(64);
                b.Property(x => x.Secret).HasMaxLength(64);
                b.Property(x => x.Remark).HasMaxLength(1024);
                b.Property(x => x.AsyncId).HasMaxLength(64);
            });

            builder.Entity<MonitorCamera>(b =>
            {
                b.ToTable(options.TablePrefix + "MonitorCameras", options.Schema);
                b.ConfigureByConvention();
                b.Property(x => x.Name).HasMaxLength(64);
                b.Property(x => x.GroupName).HasMaxLength(64);
                b.Property(x => x.DeviceSerial).HasMaxLength(64);
                b.Property(x => x.ServerName).HasMaxLength(64);
                // ChannelNo is limited to 8 characters, while the other short text columns here
                // allow 64.
                b.Property(x => x.ChannelNo).HasMaxLength(8);
                b.Property(x => x.ValidCode).HasMaxLength(64);
                b.Property(x => x.Remark).HasMaxLength(1024);
                b.Property(x => x.AsyncId).HasMaxLength(64);
                b.Property(x => x.Position).HasMaxLength(64);
            });
        }
    }
}
