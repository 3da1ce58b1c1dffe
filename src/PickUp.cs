using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// After timeOffset, swaps one random item spawned by "PoopManager" for a carrot while the player
/// is not invincible.
/// </summary>
public class PickUp : MonoBehaviour
{
    public GameObject carrot;
    public float timeOffset;
    public float timeBetweenSpawn;

    [HideInInspector]
    public int carrotSpawned;

    private GameObject player;
    private float currentTimeBetweenSpawn;

    // Start is called before the first frame update
    void Start()
    {
        currentTimeBetweenSpawn = timeBetweenSpawn;
        player = GameObject.Find("Player");
        // Only 0 allows a spawn; Player lowers it when the carrot is eaten, so the next one can
        // come.
        carrotSpawned = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Waits timeOffset before attempting to spawn into the scene
        if(timeOffset <= 0)
        {
            // Only attempts to spawn if player is not invincible and its the first time carrot is spawning
            if(player.GetComponent<Player>().CurrentState != Player.PlayerState.INVINCIBLE && carrotSpawned == 0)
            {
                // Tries to spawn if the interval timer is at the end
                if (currentTimeBetweenSpawn <= 0)
                {
                    // Spawn manager stores the items and this class will switch out a random item to spawn a carrot at
                    List<GameObject> items = GameObject.Find("PoopManager").GetComponent<SpawnManager>().spawnedItems;

                    if (items.Count > 0)
                    {
                        // Random item at start state and if more than 1 item find random index to spawn a carrot at
                        GameObject item = items[0];

                        if (items.Count > 1)
                        {
                            // The int form of Random.Range excludes the upper bound, so any index
                            // can be chosen.
                            item = items[Random.Range(0, items.Count)];
                        }
                        
                        // Item is not null, so it attempts to find its place in the world and instantiate itself a pickup the same place
                        if (item != null)
                        {                         
                            
                            // The carrot takes the item's place and pose, then its parent, so it
                            // turns with the world as the item did.
                            GameObject pickUp = Instantiate(carrot, item.transform.position, item.transform.rotation);
                            
                            // Because multiple instantiations could result in multiple items at the same place, dont want that to happen (handles prevention)
                            carrotSpawned = carrotSpawned + 1;
                            
                            // Sets the spawned pick up to the parent of the item (so that it moves with the world)
                            pickUp.transform.parent = item.transform.parent;
                            
                            // Removes it from the list and destroys the item that was replaced by the pick up
                            items.Remove(item);
                            // Removed from the list before Destroy so later picks do not choose
                            // it, though Destroy only takes effect at the end of the frame.
                            Destroy(item);
                        }
                    }
                    
                    // Resets the time interval to try to spawn
                    currentTimeBetweenSpawn = timeBetweenSpawn;
                }
                else // Count down if timer isnt at 0
                {
                    currentTimeBetweenSpawn -= Time.deltaTime;
                }
            }
        }
        else // Count down timer before the pick up may be spawned
        {
            timeOffset -= Time.deltaTime;
        }
    }
}
