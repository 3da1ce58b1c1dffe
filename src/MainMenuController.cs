using UnityEngine;

/// <summary>
/// Shows the rabbit and starts the music once the camera intro reaches "cameraAnimationIdle".
/// </summary>
public class MainMenuController : MonoBehaviour
{
    public GameObject rabbit;
    public AudioSource music;

    // Boolean to tell when rabbit is loaded
    private bool rabbitLoaded;
    private bool songPlayed;

    // Start is called before the first frame update
    void Start()
    {
        rabbitLoaded = false;
        songPlayed = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Check if user wants to quit
        if (Input.GetKey("escape"))
        {
            Application.Quit();
        }

        // Check if animation has gotten to the point to load rabit
        if(GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("cameraAnimationIdle"))
        {
            rabbitLoaded = true;
            // Runs every frame while idle; SetActive(true) on an active object changes nothing,
            // but the music needs its own flag.
            rabbit.SetActive(true);

            if (!songPlayed)
            {
                music.Play();
                songPlayed = true;
            }
        }
    }
}
