/*
 * Tracks whether the object is inside a Fire-tagged trigger: entering sets Above_Fire and
 * remembers that fire, leaving clears the flag but keeps Fire.
 */
using UnityEngine;

public class TriggerSystem : MonoBehaviour
{
    public bool Above_Fire;
    public GameObject Fire;

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Fire")
        {
            Above_Fire = true;
            Fire = col.gameObject;
        }
    }

    private void OnTriggerExit(Collider col)
    {
        if (col.gameObject.tag == "Fire")
        {
            Above_Fire = false;
        }
    }
}
