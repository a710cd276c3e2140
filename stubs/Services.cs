// Stand-ins for the crash-report service (Bugly's BuglyAgent) and the analytics service (Umeng):
// they only log what the game hands them.
using UnityEngine;

public static class BuglyAgent
{
    public static void EnableExceptionHandler()
    {
        Debug.Log("Bugly: exception handler enabled");
    }
}

namespace Umeng
{
    public static class Analytics
    {
        public static void Event(string eventId)
        {
            Debug.Log("Umeng event: " + eventId);
        }
    }
}
