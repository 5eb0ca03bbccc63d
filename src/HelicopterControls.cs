using UnityEngine;
using UnityEngine.UI;

public class HelicopterControls : MonoBehaviour
{
    public GameObject Bell;
    // Start is called before the first frame update
    void Start()
    {
        // Enabling then disabling runs Bell's Awake and OnEnable once, leaving it hidden.
        Bell.SetActive(true);
        Bell.SetActive(false);
    }
}
