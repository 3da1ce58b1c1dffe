using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Title-screen carrot: touching it reveals the title and start button, and any input after the
/// button starts to blink loads the "main" scene.
/// </summary>
public class Carrot : MonoBehaviour
{
    public GameObject mainTitle;
    public GameObject startButton;
    public GameObject pickUpSound;
    public AudioSource music;

    private bool once = false;
    private bool musicPlayed;

    // Start is called before the first frame update
    void Start()
    {
        once = false;
        musicPlayed = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Check if start button is activated
        if (startButton.activeSelf)
        {
            // Input is ignored until the button reaches its "Blink" state, so a press made while
            // it is still animating in does not start the game.
            if (startButton.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Blink"))
            {
                // Update runs every frame in "Blink", so this flag keeps the music from being
                // restarted each frame.
                if (!musicPlayed)
                {
                    music.Play();
                    musicPlayed = true;
                }

                // Check if input was a keyboard tap or a touch on mobile device
                if (Input.anyKey && !Input.GetKey("escape") || Input.touchCount > 0)
                {
                    SceneManager.LoadScene("main");
                }
            }
        }
    }

    /// <summary>
    /// Callback invoked when GameObject collider is touched by another object's trigger collider
    /// </summary>
    /// <param name="other">Collider of object colliding with GameObject with Carrot.cs script attached</param>
    void OnTriggerEnter(Collider other)
    {
        // Activate main title and start game buttons
        mainTitle.SetActive(true);
        startButton.SetActive(true);

        // PickUp object particle effect and object is disabled. Only pick up sound is played and nothing else
        transform.Find("carrotPickupEffect2").gameObject.SetActive(true);
        // Only the carrot model is hidden; this object stays active so Update keeps polling for
        // the start input.
        transform.Find("Carrot").gameObject.SetActive(false);

        // Pick up sound is only played once
        if (!once)
        {
            // The trigger can fire again when another collider enters, so the flag limits the
            // pick-up sound to one spawn.
            Instantiate(pickUpSound, transform.position, Quaternion.identity);
            once = true;
        }
    }
}
