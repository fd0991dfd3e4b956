/*
 * Checks that cameras carry copies of their group's and server's names. The names are filled in
 * when the camera is inserted and left null when the group id matches no row. A renamed group or
 * server rewrites them only on its own cameras. Each insert, update and read runs in its own
 * scope, so every assertion reads what was saved to the database.
 */
using Xunit;
using Zalvotia.Ics.Monitor.Cameras;
using Zalvotia.Ics.Monitor.Groups;
using Zalvotia.Ics.Monitor.Servers;

namespace Zalvotia.Ics.Monitor.Tests
{
    public class MonitorEventHandlerTests : MonitorTestBase
    {
        [Fact]
        public async Task Inserted_camera_gets_its_group_and_server_names()
        {
            var group = await InsertAsync(new MonitorGroup { Name = "Lobby" });
            var server = await InsertAsync(new MonitorServer { Name = "NVR-1" });
            // The names are not set on the camera here; the read below finds them filled in from
            // the saved group and server.
            var camera = await InsertAsync(new MonitorCamera { Name = "Door", GroupId = group.Id, ServerId = server.Id });

            var read = await GetAsync<MonitorCamera>(camera.Id);
            Assert.Equal(("Lobby", "NVR-1"), (read.GroupName, read.ServerName));
        }

        [Fact]
        public async Task Camera_with_an_unknown_group_is_saved_without_names()
        {
            var server = await InsertAsync(new MonitorServer { Name = "NVR-1" });
            var camera = await InsertAsync(new MonitorCamera { Name = "Door", GroupId = Guid.NewGuid(), ServerId = server.Id });

            var read = await GetAsync<MonitorCamera>(camera.Id);
            // With the group id unknown, ServerName also stays null, even though the server
            // exists.
            Assert.Equal(("Door", null, null), (read.Name, read.GroupName, read.ServerName));
        }

        [Fact]
        public async Task Group_rename_reaches_only_the_cameras_of_that_group()
        {
            var lobby = await InsertAsync(new MonitorGroup { Name = "Lobby" });
            var yard = await InsertAsync(new MonitorGroup { Name = "Yard" });
            var server = await InsertAsync(new MonitorServer { Name = "NVR-1" });
            var door = await InsertAsync(new MonitorCamera { GroupId = lobby.Id, ServerId = server.Id });
            var gate = await InsertAsync(new MonitorCamera { GroupId = yard.Id, ServerId = server.Id });

            lobby.Name = "Hall";
            // Only Name changes. Saving the group must rewrite GroupName on door to Hall and leave
            // gate, in the Yard group, untouched.
            await UpdateAsync(lobby);

            Assert.Equal("Hall", (await GetAsync<MonitorCamera>(door.Id)).GroupName);
            Assert.Equal("Yard", (await GetAsync<MonitorCamera>(gate.Id)).GroupName);
        }

        [Fact]
        public async Task Server_rename_reaches_only_the_cameras_of_that_server()
        {
            var group = await InsertAsync(new MonitorGroup { Name = "Lobby" });
            var first = await InsertAsync(new MonitorServer { Name = "NVR-1" });
            var second = await InsertAsync(new MonitorServer { Name = "NVR-2" });
            var door = await InsertAsync(new MonitorCamera { GroupId = group.Id, ServerId = first.Id });
            var gate = await InsertAsync(new MonitorCamera { GroupId = group.Id, ServerId = second.Id });

            first.Name = "NVR-9";
            // NVR-1 becomes NVR-9 on door, while gate, on the second server, keeps NVR-2.
            await UpdateAsync(first);

            Assert.Equal("NVR-9", (await GetAsync<MonitorCamera>(door.Id)).ServerName);
            Assert.Equal("NVR-2", (await GetAsync<MonitorCamera>(gate.Id)).ServerName);
        }
    }
}
