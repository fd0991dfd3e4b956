/*
 * Checks the EF Core wiring on a fresh SQLite file per test. A scope must yield one context under
 * both its class and its interface, along with the three concrete repositories. The database must
 * hold the prefixed tables and the mapped column size, and the options action of ConfigureMonitor
 * must rename the tables and set the schema. The repositories must insert, read and update by id
 * and filter cameras by group or server. Each helper from MonitorTestBase runs in its own DI
 * scope, so a read after a write sees the database and not the context that wrote.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using Zalvotia.Ics.Monitor.Cameras;
using Zalvotia.Ics.Monitor.EntityFrameworkCore;
using Zalvotia.Ics.Monitor.Groups;
using Zalvotia.Ics.Monitor.Servers;

namespace Zalvotia.Ics.Monitor.Tests
{
    public class MonitorEntityFrameworkCoreTests : MonitorTestBase
    {
        [Fact]
        public async Task Module_resolves_one_context_and_the_repositories_in_a_scope()
        {
            await InScopeAsync(x =>
            {
                var dbContext = x.GetRequiredService<MonitorDbContext>();
                // Assert.Same shows that the interface resolves to the same scoped instance and
                // not to a second context.
                Assert.Same(dbContext, x.GetRequiredService<IMonitorDbContext>());
                // The only connection string in the test configuration sits under Monitor, so a
                // match shows that the context reads that name.
                Assert.Equal(ConnectionString, dbContext.Database.GetConnectionString());
                Assert.IsType<MonitorGroupRepository>(x.GetRequiredService<IMonitorGroupRepository>());
                Assert.IsType<MonitorServerRepository>(x.GetRequiredService<IMonitorServerRepository>());
                Assert.IsType<MonitorCameraRepository>(x.GetRequiredService<IMonitorCameraRepository>());
                return Task.FromResult(dbContext);
            });
        }

        [Fact]
        public async Task Database_holds_the_prefixed_tables_with_the_mapped_sizes()
        {
            var (tables, channelNo) = await InScopeAsync(async x =>
            {
                var dbContext = x.GetRequiredService<MonitorDbContext>();
                // sqlite_master lists every table in the file, and ORDER BY name fixes the order
                // that the array below is compared against.
                return (await dbContext.Database
                        .SqlQueryRaw<string>("SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY name").ToListAsync(),
                    dbContext.Model.FindEntityType(typeof(MonitorCamera))!.FindProperty(nameof(MonitorCamera.ChannelNo))!);
            });
            // Exactly these three tables exist, each named with the Ics prefix followed by the
            // entity's table name.
            Assert.Equal(new[] { "IcsMonitorCameras", "IcsMonitorGroups", "IcsMonitorServers" }, tables);
            // The maximum length is read from the model metadata, not from the SQLite schema.
            Assert.Equal(8, channelNo.GetMaxLength());
        }

        [Fact]
        public void ConfigureMonitor_options_action_overrides_prefix_and_schema()
        {
            // A bare ModelBuilder with no context or database is enough, since only the model
            // metadata is inspected.
            var builder = new ModelBuilder();
            builder.ConfigureMonitor(x =>
            {
                x.TablePrefix = "Cctv";
                x.Schema = "video";
            });

            var entityType = builder.Model.FindEntityType(typeof(MonitorGroup))!;
            Assert.Equal(("CctvMonitorGroups", "video"), (entityType.GetTableName(), entityType.GetSchema()));
        }

        [Fact]
        public async Task Repository_inserts_reads_and_updates_by_id()
        {
            var server = await InsertAsync(new MonitorServer { Name = "NVR-1", AppKey = "key" });
            server.Remark = "rack 2";
            // UpdateAsync runs in a new scope, so the server is no longer tracked there and is
            // attached and saved as modified, Remark included.
            await UpdateAsync(server);

            var read = await GetAsync<MonitorServer>(server.Id);
            Assert.Equal(("NVR-1", "key", "rack 2"), (read.Name, read.AppKey, read.Remark));
            // An unknown id makes GetAsync throw rather than return null.
            await Assert.ThrowsAsync<InvalidOperationException>(() => GetAsync<MonitorServer>(Guid.NewGuid()));
        }

        [Fact]
        public async Task Camera_lookups_return_the_cameras_of_one_group_or_server()
        {
            // No group or server rows are inserted; the lookups match on the stored id values
            // alone.
            Guid lobby = Guid.NewGuid(), yard = Guid.NewGuid(), first = Guid.NewGuid(), second = Guid.NewGuid();
            var door = await InsertAsync(new MonitorCamera { GroupId = lobby, ServerId = first });
            var hall = await InsertAsync(new MonitorCamera { GroupId = lobby, ServerId = second });
            var gate = await InsertAsync(new MonitorCamera { GroupId = yard, ServerId = second });

            // door and hall share lobby, so the group lookup returns those two, while gate in yard
            // is left out.
            Assert.Equal(new[] { door.Id, hall.Id }.Order(), await IdsAsync(x => x.GetListByGroupIdAsync(lobby)));
            Assert.Equal(new[] { hall.Id, gate.Id }.Order(), await IdsAsync(x => x.GetListByServerIdAsync(second)));
            // first is a server id, so looking it up as a group finds nothing; likewise lobby used
            // as a server id.
            Assert.Empty(await IdsAsync(x => x.GetListByGroupIdAsync(first)));
            Assert.Empty(await IdsAsync(x => x.GetListByServerIdAsync(lobby)));
        }

        private Task<Guid[]> IdsAsync(Func<IMonitorCameraRepository, Task<List<MonitorCamera>>> lookup)
        {
            // The ids are sorted here as well as on the expected side, so the comparison does not
            // depend on the order the repository returns.
            return InScopeAsync(async x => (await lookup(x.GetRequiredService<IMonitorCameraRepository>())).Select(c => c.Id).Order().ToArray());
        }
    }
}
