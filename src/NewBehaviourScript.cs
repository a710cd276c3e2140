/*
 * Each frame spins the object around Y at rotatespeed degrees per second and moves it along world
 * forward at speed units per second; R snaps it back to the origin.
 */
using UnityEngine;

public class NewBehaviourScript : MonoBehaviour
{
    public float rotatespeed = 10;
    public float speed = 10;
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            transform.position = Vector3.zero;
        }
        transform.eulerAngles += new Vector3(0, Time.deltaTime * rotatespeed, 0);
        transform.position += Vector3.forward * Time.deltaTime * speed;
    }
}
