/*
 * On Start, gathers this object's direct children, in hierarchy order, into a private array.
 */
using UnityEngine;

public class CheckPoints : MonoBehaviour
{
    private GameObject[] check_points;
    
    private void Start()
    {
        // The array is sized once, so children added after Start are not included.
        check_points = new GameObject[transform.childCount];

        for (int i = 0; i < transform.childCount; i++)
        {
            check_points[i] = transform.GetChild(i).gameObject;
        }
    }
}
