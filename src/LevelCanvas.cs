/*
 * Activates the child that matches the current level and leaves the other children as they are set
 * in the scene.
 */
using UnityEngine;

public class LevelCanvas : MonoBehaviour {
    private GameObject[] Level;
	void Start () {
        Level = new GameObject[transform.childCount];
        for(int i = 0; i < transform.childCount; i++)
        {
            Level[i] = transform.GetChild(i).gameObject;
            // Levels count from 1, so level 3 activates child index 2.
            if( i == (GameManager.Instance.CurrentLevel - 1))
            {
                Level[i].SetActive(true);
            }
        }
	}
}
