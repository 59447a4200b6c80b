using UnityEngine;

public class DontDestroy : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Runs in Start, not Awake, so the object survives only loads triggered after its first
        // frame.
        DontDestroyOnLoad(gameObject);
    }
}
