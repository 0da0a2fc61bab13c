/*
 * Gives the two server kinds, HTTP and ConnectOnly, as enum values.
 */
namespace SysAlive_3 {
    enum ServerType
    {
        HTTP,
        ConnectOnly
    }
}
