/*
 * A command-line demo that stores one group and one server, named by the first two arguments, and
 * a camera for each further argument. It then lists the group's cameras with the group and server
 * names stored on each one. Writing happens in one DI scope and reading in a second, so the
 * listing comes from the database and not from the entities just inserted.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Zalvotia.Ics.Monitor.Cameras;
using Zalvotia.Ics.Monitor.EntityFrameworkCore;
using Zalvotia.Ics.Monitor.Example;
using Zalvotia.Ics.Monitor.Groups;
using Zalvotia.Ics.Monitor.Servers;

// A group name, a server name and at least one camera are required; with fewer arguments the
// program exits with code 1 before the application starts.
if (args.Length < 3)
{
    Console.Error.WriteLine("usage: dotnet run --project example -- <group> <server> <camera>...");
    return 1;
}

// appsettings.json and the database file lie beside the program.
Directory.SetCurrentDirectory(AppContext.BaseDirectory);
using var application = await AbpApplicationFactory.CreateAsync<MonitorExampleModule>();
await application.InitializeAsync();

Guid groupId;
using (var scope = application.ServiceProvider.CreateScope())
{
    // EnsureCreatedAsync builds the tables from the model only when the database is new; it does
    // not migrate an existing one.
    await scope.ServiceProvider.GetRequiredService<MonitorDbContext>().Database.EnsureCreatedAsync();
    var group = await scope.ServiceProvider.GetRequiredService<IMonitorGroupRepository>()
        .InsertAsync(new MonitorGroup { Name = args[0] });
    var server = await scope.ServiceProvider.GetRequiredService<IMonitorServerRepository>()
        .InsertAsync(new MonitorServer { Name = args[1] });
    var cameraRepository = scope.ServiceProvider.GetRequiredService<IMonitorCameraRepository>();
    foreach (var name in args.Skip(2))
    {
        await cameraRepository.InsertAsync(new MonitorCamera { Name = name, GroupId = group.Id, ServerId = server.Id });
    }
    // Only the id leaves this scope; the second scope looks the cameras up by it.
    groupId = group.Id;
}

using (var scope = application.ServiceProvider.CreateScope())
{
    foreach (var camera in await scope.ServiceProvider.GetRequiredService<IMonitorCameraRepository>().GetListByGroupIdAsync(groupId))
    {
        Console.WriteLine($"{camera.Name}: group {camera.GroupName}, server {camera.ServerName}");
    }
}

await application.ShutdownAsync();
return 0;
