using UnityEngine;

public class Fx_Destroy : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // The effect object removes itself 1 second after it spawns.
        Destroy(this.gameObject, 1);
    }
}
