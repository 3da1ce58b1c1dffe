using UnityEngine;

/// <summary>
/// Destroys its GameObject once the particle system and its children are no longer alive.
/// </summary>
public class ParticleSystemAutoDestroy : MonoBehaviour
{

    private ParticleSystem ps;

    // Start is called before the first frame update
    void Start()
    {
        ps = GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {

        // Destroy the particle effect when it is finished
        if (ps && !ps.IsAlive())
        {
            Destroy(gameObject);
        }
    }
}
