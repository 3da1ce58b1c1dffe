using UnityEngine;

/// <summary>
/// Every movementTimer seconds, sets the parent Rotator's axis to one of four directions picked at
/// random.
/// </summary>
public class FissureGenerator : MonoBehaviour
{
    public float movementTimer;

    // Transform of the player. Is used to set fissure generator child to same position if collided with
    public Transform player;

    private float currentTimer;
    // Start is called before the first frame update
    void Start()
    {
        currentTimer = movementTimer;
    }

    // Update is called once per frame
    void Update()
    {
        currentTimer -= Time.deltaTime;

        // When time has elapsed, change to a random rotation axis
        if(currentTimer <= 0)
        {
            // The int form of Random.Range(0, 4) gives 0 to 3, one for each case.
            switch(Random.Range(0,4))
            {
                case 0:
                    // Uses the Rotator found on this object or its nearest parent; there is no
                    // null check.
                    gameObject.GetComponentInParent<Rotator>().axis = new Vector3(1, 0, 0);
                    break;

                case 1:
                    gameObject.GetComponentInParent<Rotator>().axis = new Vector3(-1, 0, 0);
                    break;

                case 2:
                    gameObject.GetComponentInParent<Rotator>().axis = new Vector3(0, 0, -1);
                    break;

                case 3:
                    gameObject.GetComponentInParent<Rotator>().axis = new Vector3(0, 0, 1);
                    break;
            }

            // Reset the timer
            currentTimer = movementTimer;
        }
    }

    /// <summary>
    /// OnTriggerEnter is called when the Collider other enters the trigger.
    /// Used to determine whether its supposedly blocked off by the player (poop)
    /// </summary>
    /// <param name="other">The other Collider involved in this collision.</param>
    private void OnTriggerEnter(Collider other)
    {
        // Change the status of the effect based on where it has travelled
        if (other.gameObject.tag == "Poop")
        {
            // Move to the player's local position
            gameObject.transform.localPosition = player.transform.localPosition;

            // this object is a child of the transparent sphere, the transform.parent is the trasnparent sphere
            transform.parent.transform.localRotation = player.parent.gameObject.transform.localRotation;
        }
    }
}
