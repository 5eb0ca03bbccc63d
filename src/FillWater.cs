/*
 * Fills a UI image tagged WaterFill by 0.01 each physics step this object stays inside a collider
 * tagged WaterColl.
 */
using UnityEngine;
using UnityEngine.UI;

public class FillWater : MonoBehaviour
{

    private Image fill;
    // Start is called before the first frame update
    
    void Start()
    {
        fill = GameObject.FindGameObjectWithTag("WaterFill").GetComponent<Image>();
    }
    private void OnTriggerStay(Collider col)
    {
        if (col.gameObject.tag == "WaterColl")
        {
            if (fill.fillAmount <= 1)
                fill.fillAmount += 0.01f;
        }

    }
}
