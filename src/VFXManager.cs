using UnityEngine;

/// <summary>
/// Spawns eat and death particle effects where the player collides, rotated to match the world.
/// </summary>
public class VFXManager : MonoBehaviour
{

    // Used to popo up eating and dying effects depending on what the player collides with or when they are alive or not
    public GameObject eatEffect;
    public Vector3 eatEffectOffset = new Vector3(0, 0, 0);
    public GameObject deathEffect;
    public Vector3 deathEffectOffset = new Vector3(0, 0, 0);

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Method that pops up VFX depending on the action of the player
    /// </summary>
    /// <param name="action">Action passed in to determine which effect to play</param>
    /// <param name="position">The position of where the player collided with object</param>
    /// <param name="rotatorRotation">The rotation of the world relative to where the player collided with</param>
    public void Notify(Player.ActionState action, Vector3 position, Quaternion rotatorRotation)
    {
        switch (action)
        {
            // Case where player has eaten either a carrot or poop, eating effects will pop up
            case Player.ActionState.EATING_POOP:
                CreateEffect(eatEffect,eatEffectOffset, position, rotatorRotation);
                break;
            case Player.ActionState.EATING_CARROT:
                CreateEffect(eatEffect, eatEffectOffset, position, rotatorRotation);
                break;
            // Case where player has died and the death effect should pop up instead
            case Player.ActionState.DYING:
                CreateEffect(deathEffect, deathEffectOffset, position, rotatorRotation);
                break;
        }
    }

    /// <summary>
    /// Used to create the respective effect to popup at the screen
    /// </summary>
    /// <param name="effectPrefab">The specific effect to popup</param>
    /// <param name="offset">Rotation offset in euler angles applied to the effect relative to the original rotation</param>
    /// <param name="position">The position in world space of the instantiated particle effect</param>
    /// <param name="rotatorRotation">The rotation of the instantiated particle effect</param>
    private void CreateEffect(GameObject effectPrefab, Vector3 offset, Vector3 position, Quaternion rotatorRotation)
    {
        GameObject effect = Instantiate(effectPrefab, position, rotatorRotation);

        // Multiplying on the right turns by the offset around the effect's own axes, after the
        // rotator's rotation.
        effect.transform.localRotation *= Quaternion.Euler(offset);
    }
}
