using UnityEngine;

/// <summary>
/// Switches between background, invincibility and death music as the player's state changes.
/// </summary>
public class ThemeManager : MonoBehaviour
{
    // Audio Sources
    public AudioSource backgroundMusic;
    public AudioSource invincibilityMusic;
    public AudioSource deathMusic;

    // Start is called before the first frame update
    void Start()
    {
        // Background Music should always be playing at the start
        backgroundMusic.Play();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Stops Background Music
    /// </summary>
    public void StopMusic()
    {
        backgroundMusic.Stop();
    }

    /// <summary>
    /// Stops Background Music temporarily
    /// </summary>
    public void PauseMusic()
    {
        backgroundMusic.Pause();
    }

    /// <summary>
    /// Continues Background Music
    /// </summary>
    public void UnpauseMusic()
    {
        backgroundMusic.UnPause();
    }

    /// <summary>
    /// Restarts Background Music
    /// </summary>
    public void RestartMusic()
    {
        backgroundMusic.Play();
    }

    /// <summary>
    /// Notified player state is alerted to certain changes in music based on state
    /// </summary>
    /// <param name="state">Used to determine music to be played based on state</param>
    public void Notify(Player.PlayerState state)
    {
        switch (state)
        {
            // Case where player is normal and music should be resumed if not already playing
            case Player.PlayerState.NORMAL:
                // Resumes a paused track where it paused; calls Play only when it has stopped, so
                // a track already playing does not restart.
                backgroundMusic.UnPause();
                if (!backgroundMusic.isPlaying)
                {
                    backgroundMusic.Play();
                }
                // The invincibility track loops, so it is stopped here
                invincibilityMusic.Stop();
                break;
            // Case where player is invincible and music should be playing a different song
            case Player.PlayerState.INVINCIBLE:
                // Pause rather than Stop, so NORMAL can carry on where it paused.
                backgroundMusic.Pause();
                invincibilityMusic.Play();
                break;
            // Case where player is dead and the music should stop completely from playing
            case Player.PlayerState.DEAD:
                // Both looping tracks are stopped before the death music starts.
                backgroundMusic.Stop();
                invincibilityMusic.Stop();
                deathMusic.Play();
                break;
        }
    }
}
