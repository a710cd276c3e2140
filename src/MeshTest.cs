/*
 * Context-menu helper that clones its own object one unit to the left and gives the clone the same
 * shared material.
 */
using UnityEngine;

public class MeshTest : MonoBehaviour {

    [ContextMenu("Copy")]
    void CopySelf()
    {
        GameObject copy = Instantiate(gameObject);

        copy.transform.position = transform.position + Vector3.left;

        copy.GetComponent<Renderer>().sharedMaterial = gameObject.GetComponent<Renderer>().sharedMaterial;
    }

}
