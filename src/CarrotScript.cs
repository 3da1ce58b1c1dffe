using UnityEngine;

public class CarrotScript : MonoBehaviour
{
    public GameObject carrotSpawnEffect;
    
    public 	Vector3 carrotRotationOffset;
    
    // Use this for initialization
    private void Start()
    {
        // Uses the parent's local rotation, so a root carrot with no parent throws here before any
        // effect spawns.
        var spawned = Instantiate(carrotSpawnEffect, transform.position, transform.parent.localRotation);
        // Multiplying on the right applies the offset in the effect's own axes, after the parent
        // rotation.
        spawned.transform.localRotation *= Quaternion.Euler(carrotRotationOffset);
    }

    // Update is called once per frame
    private void Update()
    {
        
    }
}
