/*
 * Moves the object along a sine-wave path and feeds its position to Skidmarks each frame. Update
 * advances z by speed per second, takes x from Movefunc and yaw from Kfunc, then adds a mark
 * unless paused.
 */
using UnityEngine;



public class Move : MonoBehaviour {
    public Skidmarks Skidmarks;
    public float intensity = 0.1f;
    int lastIndex;
    private bool pause = false;
    public Vector3 direct = Vector3.forward;
    public float speed = 10;
    GUIStyle style = new GUIStyle();
    bool forward = true;
    float z;
    float x;
    public float wavespeed = 1;
    private float θ;

    private void Awake()
    {
        style.fontSize = 36;
    }

    // Update is called once per frame
    void Update () {
        if (Input.GetKeyDown(KeyCode.Space)) { pause = !pause; }
        if (Input.GetKeyDown(KeyCode.Q)) { Skidmarks.Reset(); }

        x = Movefunc();
        z = forward ? this.transform.position.z + speed * Time.deltaTime : this.transform.position.z - speed * Time.deltaTime;
        this.transform.position = new Vector3(x, 0, z);
        θ = (Time.realtimeSinceStartup * wavespeed) % (Mathf.PI * 2);
        this.transform.eulerAngles = new Vector3(0, Kfunc(), 0);

        // Pausing stops only new marks; the movement above still runs.
        if (pause) { return; }

        Vector3 pos = this.transform.position;
        // The returned index is kept and passed back on the next call.
        lastIndex = Skidmarks.AddSkidMark(pos, Vector3.up, intensity, lastIndex);
    }

    private float Movefunc()
    {
        return forward ? Mathf.Sin(Time.realtimeSinceStartup * wavespeed) : Mathf.Cos(Time.realtimeSinceStartup * wavespeed);
    }


    private float Kfunc()
    {
        // Converts atan(cos θ) to degrees and scales it by 0.25: at θ = 0, atan(1) is 45°, giving
        // 11.25° of yaw.
        return forward ? Mathf.Atan(Mathf.Cos(θ)) * 180f * 0.25f / Mathf.PI : Mathf.Atan(Mathf.Sin(θ)) * 180f * 0.25f / Mathf.PI;
    }

    private void OnGUI()
    {
        GUI.Label(new Rect(50.0f, 20.0f, 300.0f, 80.0f), "按Q清除 Space暂停", style);
    }
}
