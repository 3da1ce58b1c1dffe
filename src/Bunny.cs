using UnityEngine;

public class Bunny : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

        // Check if current state of the Bunny is in "Run" to be controled by script
        if (this.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Run"))
        {
            // Replays the planet rotation from layer 0 on every frame the bunny stays in "Run", so
            // the planet only turns while the bunny runs.
            GameObject.Find("Planet").GetComponent<Animator>().Play("worldAnimation_Rotate", 0);
        }
    }
}
