using UnityEngine;

/// <summary>
/// Destroys its GameObject once its AudioSource has finished, so sounds made with Instantiate clean
/// themselves up.
/// </summary>
public class AudioSourceAutoDestroy : MonoBehaviour
{

    private AudioSource audSource;
    // Start is called before the first frame update
    void Start()
    {
        audSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {

        // Destroy the audio source when the audio source is finished playing
        if (audSource && !audSource.isPlaying)
        {
            Destroy(gameObject);
        }
    }
}
