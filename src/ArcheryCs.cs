/*
 * Loads an image on start, waits for the request to finish, then puts the downloaded texture on
 * this object's RawImage and logs it. A static helper reports whether a screen point lies over any
 * UI element by raycasting through the current EventSystem.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArcheryCs : MonoBehaviour
{
    [Range(0f, 1f)]
    public float range;

    public Transform parent;
    public Transform jianba;
    UnityEngine.UI.Button btn;
    UnityEngine.UI.Image img;
    Vector3 vec;
    Animator animator;
    List<Vector3> dirList = new List<Vector3>();

    RaycastHit hit;
    string str;
    AudioSource audio;

    RectTransform rect;
    UnityEngine.UI.RawImage rawImg;
    UnityEngine.U2D.SpriteAtlas atlas;
    UnityEngine.UI.Text text;

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, so the yield below suspends it across frames
    /// until the download completes instead of blocking.
    /// </summary>
    private IEnumerator Start()
    {
        WWW www = new WWW("D://uploads_20181214_db2faa2bdc3d84e69bdb18763e94e01a111.png");
        yield return www;
        GetComponent<UnityEngine.UI.RawImage>().texture = www.texture;
        Debug.Log(www.texture);
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 判断是否点击到UI 不适用于3D UI
    /// </summary>
    /// <param name="screenPoint"></param>
    /// <returns></returns>
    public static bool IsPointerOverUIObject(Vector3 screenPoint)
    {
        UnityEngine.EventSystems.PointerEventData eventDataCurrentPosition = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(screenPoint.x, screenPoint.y);
        List<UnityEngine.EventSystems.RaycastResult> results = new List<UnityEngine.EventSystems.RaycastResult>();
        // RaycastAll collects hits from every active raycaster, so one hit on any element, even
        // one hidden behind others, makes the method return true.
        UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }
}
