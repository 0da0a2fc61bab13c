/*
 * Gives five status values: online, offline, unknown, checking and warn.
 */
namespace SysAlive_3 {
    enum State
    {
        online,
        offline,
        unknown,
        checking,
        warn
    }
}
