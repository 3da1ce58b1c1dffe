using UnityEngine;

/// <summary>
/// Turns its object about axis at speed degrees per second. Spawned items sit under one, and the
/// player's and the fissure generator's spheres are rotators too; FissureGenerator changes the axis.
/// </summary>
public class Rotator : MonoBehaviour
{
    // Axis in the object's own space, and degrees turned per second
    public Vector3 axis;
    public float speed;

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(axis, speed * Time.deltaTime);
    }
}
