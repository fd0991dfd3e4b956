/*
 * Table naming defaults: the "Ics" prefix gives IcsMonitorGroups, with no schema.
 */
namespace Zalvotia.Ics.Monitor
{
    public static class MonitorDbProperties
    {
        public static string DbTablePrefix { get; set; } = "Ics";

        public static string? DbSchema { get; set; } = null;
    }
}
