/*
 * Log severities passed to Manager.Log, from LL_ERROR (0) to LL_DEBUG (4).
 */
using System.Net.Sockets;



namespace dorvaVik.Network
{
    public enum LogLevel
    {
        LL_ERROR,
        LL_WARNING,
        LL_MESSAGE,
        LL_INFO,
        LL_DEBUG
    }
}
