using UnityEngine;

/// <summary>
/// Shrinks the world once fissures exist and keeps the spawned items on its surface at the new
/// size.
/// </summary>
public class ShrinkManager : MonoBehaviour
{
    // References to objects used to acquire data and manipulate in other objects
    public GameObject worldObjects;
    public GameObject world;
    public GameObject fissurePrefab;

    // Subtracted each second, per fissure, from current scale of world to shrink
    public float shrinkRate;

    // The minimum scale of the world where game is too difficulate to play
    public float minShrinkScale;

    // World starting radius
    private float worldStartRadius;

    // Fissure starting radius
    private float fissureStartXRadius;
    private float fissureStartZRadius;
    private float fissureStartYRadius;

    // Stored scales to avoid many get calls
    public Vector3 birthStartScale;
    public Vector3 pingStartScale;
    public Vector3 fissureModelParticleScale;

    // Stores spawn count for fissures to accumulate into one integer
    public SpawnManager fissureManager;

    // Start is called before the first frame update
    void Start()
    {
        // Absolute value of shrink since a negative rate would grow the world
        shrinkRate = Mathf.Abs(shrinkRate);

        // Stores original scales as reference for later usage
        fissureStartXRadius = fissurePrefab.transform.localScale.x;
        fissureStartZRadius = fissurePrefab.transform.localScale.z;
        fissureStartYRadius = fissurePrefab.transform.localScale.y;
        // World size is read from x alone, so the world is taken to be scaled evenly on all axes.
        worldStartRadius = world.transform.localScale.x;

        // Retrieve reference to fissure SpawnManager script
        fissureManager = GameObject.Find("FissureManager").GetComponent<SpawnManager>();
    }

    // Update is called once per frame
    void Update()
    {
        // To make sure shrinking doesnt occur at the start where there are currently no fissures
        if (fissureManager.spawnCount > 0)
        {
            // The limit is checked before the step, so the last step can take the scale below
            // minShrinkScale.
            if (world.transform.localScale.x > minShrinkScale)
            {
                Shrink();
            }
        }
    }

    /// <summary>
    /// Method called to shrink the world and spawned objects relative to world position
    /// </summary>
    private void Shrink()
    {
        // Variables reused within for loop (better to do memory alloc outside)
        Transform worldObjectTransform;
        Transform item;
        float newItemYPos;

        // Accumulates spawn point count from fissure manager and multiplies shrinkage (level of difficulty with spawn count factor), over this frame's deltaTime
        float shrinkAmount = shrinkRate * fissureManager.spawnCount * Time.deltaTime;

        // Ensure that shrinkRate is subtracted from all axes (clips world to keep shrinking)
        world.transform.localScale = new Vector3(world.transform.localScale.x - shrinkAmount,
                               world.transform.localScale.y - shrinkAmount,
                               world.transform.localScale.z - shrinkAmount);

        // Calculate new scaling factor based on the current size of the world relative to its original sizing
        float newScaleFactor = world.transform.localScale.x / worldStartRadius;

        // All spawned objects will be placed as children of "WorldObjects" gameobject, iterate through all children
        for (int i = 0; i < worldObjects.transform.childCount; i++)
        {
            // Because of rotator script creation, child objects map as follows: WorldObjects > Rotator > Item
            worldObjectTransform = worldObjects.transform.GetChild(i);
            // Expects every child of worldObjects to have at least one child; GetChild(0) throws
            // on an empty rotator.
            item = worldObjectTransform.transform.GetChild(0);

            // Item is moved down by half of the shrinkage to stay on the world surface
            newItemYPos = item.localPosition.y - (shrinkAmount / 2);

            // Applies new position to every spawned item
            item.localPosition = new Vector3(item.localPosition.x, newItemYPos, item.localPosition.z); 

            // If found object is a fissure, scale by new scaling factor
            if (item.tag == "Fissure")
            {
                // Simple scaling of the fissure collider
                item.transform.localScale = new Vector3(newScaleFactor * fissureStartXRadius,
                                               newScaleFactor * fissureStartYRadius,
                                               newScaleFactor * fissureStartZRadius);

                // Each fissure object has these children particle systems attached that also need to be scaled
                foreach (Transform itemChild in item.transform)
                {
                    if (itemChild.tag == "FissureBirth")
                    {
                        // Value saved before and then scaled to avoid costly calls + division and multiplications
                        itemChild.transform.localScale = birthStartScale * newScaleFactor;
                    } 
                    else if (itemChild.tag == "FissurePing")
                    {
                        // Value saved before and then scaled to avoid costly calls + division and multiplications
                        itemChild.transform.localScale = pingStartScale * newScaleFactor;
                    }
                    else if (itemChild.tag == "FissureModel")
                    {
                        // Value saved before and then scaled to avoid costly calls + division and multiplications
                        itemChild.GetChild(1).transform.localScale = fissureModelParticleScale * newScaleFactor;
                    }
                }
            }
        }
    }
}
