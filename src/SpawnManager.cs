using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns spawnObject under a new rotator on a timer, skipping the spawn when the saved position is
/// already occupied.
/// </summary>
public class SpawnManager : MonoBehaviour
{
    // Used to know which objects to spawn at and where
    public Transform location;
    public GameObject world;
    public GameObject worldObjects;

    // Used to spawn in the respective object and its rotator parent
    public GameObject spawnObject;
    public GameObject rotator;

    // List of different sound effects
    public AudioSource[] soundEffects;

    public List<GameObject> spawnedItems;

    // How often spawn manager spawns in objects
    public float resetTimer;
    private float currTimer;

    // To delay and wait for the world object rotation to complete for correct world collider snap in place
    public float offsetTimer;
    private float currOffsetTimer;

    // Any offset that and be added to spawn objects to fix collider not placing object where its desired to spawn at
    public float radiusOffset;
    private Vector3 vectorOffset;

    // To save spawn location and rotation before rotator anchor is rotated
    private Vector3 savedPosition;
    private Quaternion savedRotation;

    // To check if current location and rotation are saved
    private bool saved;

    /// <summary>
    /// Read by ShrinkManager, where a count above 0 starts the shrinking and also scales its rate.
    /// </summary>
    public int spawnCount = 0;

    // Start is called before the first frame update
    void Start()
    {
        currTimer = ResetTimer();
        currOffsetTimer = offsetTimer;
        vectorOffset = new Vector3(0, radiusOffset, 0);
        spawnedItems = new List<GameObject>();
        spawnCount = 0;
    }

    // Update is called once per frame
    void Update()
    {

        // current Timer is set to the script's reset timer, which is set in the inspector
        if (currTimer > 0)
        {
            currTimer -= Time.deltaTime;
        }
        else
        { 
            if (!saved)
            {
                // Save the current location and rotation before they are changed by rotators 
                savedPosition = location.transform.position;
                // The parent's local rotation is saved, which becomes the rotation of both the new
                // rotator and the new object.
                savedRotation = location.transform.parent.localRotation;
                saved = true;
            }

            // Creates a delay before instantiating a new rotator anchor to create a newly spawned object under it
            if (currOffsetTimer > 0)
            {
                currOffsetTimer -= Time.deltaTime;
            }
            else
            {

                // Finding one collider is allowed, which is taken to be the spawn marker itself;
                // two or more mean the spot is taken.
                Collider[] colliders = Physics.OverlapSphere(savedPosition, 0.05f);

                if (colliders.Length <= 1)
                {
                    // If no other collider is found, spawn one on the new location
                    var newRotator = Instantiate(rotator, world.transform.position, savedRotation);
                    var newSpawnObject = Instantiate(spawnObject, savedPosition, savedRotation);
                    // Objects destroyed elsewhere can leave null entries here, which is why PickUp
                    // checks for null.
                    spawnedItems.Add(newSpawnObject);

                    // Increment spawn count
                    spawnCount++;

                    // Play sound 
                    PlaySound();

                    newSpawnObject.transform.parent = newRotator.transform;
                    // vectorOffset is applied after parenting, so it moves the object along the
                    // rotator's local y axis.
                    newSpawnObject.transform.localPosition = newSpawnObject.transform.localPosition + vectorOffset;

                    // Parent each new spawn object to the world Object
                    newRotator.transform.parent = worldObjects.transform;
                }

                // Reset Timer
                currTimer = ResetTimer();
                // The timers reset even when the spawn is skipped, so a blocked spot waits a full
                // cycle before the next try.
                currOffsetTimer = offsetTimer;

                // Sets save to false so that spawned object doesnt spawn when rotation is finished
                saved = false;
            }
        }
    }

    /// <summary>
    /// Plays a random sound effect from the list of sounds attached to the item
    /// </summary>
    void PlaySound()
    {
        if(soundEffects.Length > 0)
        {
            int index = 0;

            if(soundEffects.Length > 1)
            {
                // The int form of Random.Range excludes the upper bound, so the index is always
                // valid.
                index = Random.Range(0, soundEffects.Length);
            }

            soundEffects[index].Play();
        }
    }

    /// <summary>
    /// Returns the value the spawn timer is reset to
    /// </summary>
    /// <returns>The timer reset value</returns>
    float ResetTimer()
    {
        return resetTimer;
    }
}
