// Small working replacements for two asset-store tools the scenes use: Reporter (the in-game log
// viewer; here only its frame-rate meter) and Skidmarks (a ring buffer of tyre marks).
using UnityEngine;

public class Reporter : MonoBehaviour
{
    public float fps;
    private int frames;
    private float since = -1f;

    /// <summary>Frames counted against real time, refreshed every half second.</summary>
    private void Update()
    {
        if (since < 0)
        {
            since = Time.realtimeSinceStartup;
            return;
        }
        frames++;
        float elapsed = Time.realtimeSinceStartup - since;
        if (elapsed >= 0.5f)
        {
            fps = frames / elapsed;
            frames = 0;
            since = Time.realtimeSinceStartup;
        }
    }
}

public class Skidmarks : MonoBehaviour
{
    internal struct Mark
    {
        public Vector3 pos;
        public Vector3 normal;
        public float intensity;
        public int lastIndex;
    }

    public int maxMarks = 1024;
    internal Mark[] marks;
    internal int count;
    private int next;

    /// <summary>Stores a mark joined to lastIndex and returns its index; -1 when intensity is 0 or less.</summary>
    public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, int lastIndex)
    {
        if (intensity <= 0f) return -1;
        if (marks == null) marks = new Mark[maxMarks];
        int index = next;
        marks[index] = new Mark { pos = pos, normal = normal, intensity = intensity > 1f ? 1f : intensity, lastIndex = lastIndex };
        next = (next + 1) % maxMarks;
        if (count < maxMarks) count++;
        return index;
    }

    public void Reset()
    {
        marks = new Mark[maxMarks];
        count = 0;
        next = 0;
    }
}
