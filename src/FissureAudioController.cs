using UnityEngine;

/// <summary>
/// Fades a fissure's sound in up to maxVolume and mutes it when the player dies.
/// </summary>
public class FissureAudioController : MonoBehaviour
{
    AudioSource audioSource;
    GameObject player;

    // The current value of the time
    private float currTime;

    [Range(0f,1f)]
    public float maxVolume; // Is the max volume value from 0 to 1 that you want the audio to reach
    /// <summary>
    /// At 0 or below, currTime is clamped on the first frame and InverseLerp gives 0, so the volume
    /// stays at 0.
    /// </summary>
    public float timeToMaxVolume; // is the time in seconds (from start) that you want the audio to reach max volume

    // Use this for initialization
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.volume = 0; // Set the startvolume to 0 and increment

        // Start the fissure timer at 0
        currTime = 0;

        player = GameObject.FindGameObjectWithTag("Player");
    }

    // Update is called once per frame
    void Update()
    {

        UpVolume();

        // Stop the fissure sound after the player is dead
        if (player.GetComponent<Player>().CurrentState == Player.PlayerState.DEAD)
        {
            // Disabling the AudioSource stops it; UpVolume carries on setting a volume that is
            // never heard.
            audioSource.enabled = false;
        }
    }


    void UpVolume()
    {
        // Raises the volume until the max volume time is reached
        if (currTime != timeToMaxVolume)
        {
            currTime += Time.deltaTime; // adds delta time to the current time
                                        // cap the time
            if (currTime > timeToMaxVolume)
            {
                currTime = timeToMaxVolume;
            }

            // E.g. 1.5 s of 3 s gives 0.5, so a maxVolume of 0.8 gives a volume of 0.4.
            float perc = Mathf.InverseLerp(0, timeToMaxVolume, currTime); // gets the percentage of currTime over timetoMaxVolume

            audioSource.volume = Mathf.Lerp(0, maxVolume, perc);
        }
    }
}
