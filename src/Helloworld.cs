using UnityEngine;
using XLua;

public class Helloworld : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Creates and disposes a Lua environment within this single Start call.
        LuaEnv luaenv = new LuaEnv();
        luaenv.DoString("CS.UnityEngine.Debug.Log('hello world')");
        luaenv.Dispose();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
