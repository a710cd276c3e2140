/*
 * Sets the global physics gravity vector, and times spans with a single shared stopwatch, so
 * StartWatch and StopWatch calls must pair up and not overlap.
 */
using UnityEngine;

public class SettingTools
{
    /// <summary>
    /// 设置重力
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="z"></param>
    public static void SetGravity(float x, float y, float z)
    {
        Physics.gravity = new Vector3(x, y, z);
    }

    /// <summary>
    /// StopWatch logs and returns milliseconds, so 1.5 s elapsed gives 1500.
    /// </summary>
    static System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();

    public static void StartWatch()
    {
        stopwatch.Restart();
    }

    public static double StopWatch()
    {
        stopwatch.Stop();
        System.TimeSpan ts = stopwatch.Elapsed;
        Debug.Log(ts.TotalMilliseconds);
        return ts.TotalMilliseconds;
    }
}
