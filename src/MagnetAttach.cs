/*
 * A button toggles a magnet flag. While this object stays in a Magnet-tagged trigger, the flag
 * decides whether it snaps under that magnet's second child as a kinematic child, or is released
 * back to physics. The two car objects swap visibility to match. Resting unparented inside a
 * DropPoint trigger reports task completion once.
 */
using UnityEngine;
using UnityEngine.UI;

public class MagnetAttach : MonoBehaviour
{
    public Button attach_car;
    public GameObject att_car;
    public GameObject att_car1;
    private bool mag;
    // Start is called before the first frame update
    void Start()
    {
        mag = false;
        attach_car.onClick.AddListener(() => { MagIns(); });
    }

    public void MagIns()
    {
        if (mag)
        {
            mag = false;

        }
        else
        {
            mag = true;
        }

    }
    int count;
    void OnTriggerStay(Collider col)
    {
        if (col.gameObject.tag == "Magnet")
        {
            if (mag)
            {
                if (gameObject.transform.parent == null)
                {
                    att_car.SetActive(false);
                    att_car1.SetActive(true);
                    GameObject con = col.gameObject.transform.GetChild(1).gameObject;
                    // Places the object just below the anchor child: its y is the anchor's y minus
                    // half its own local y scale, so an anchor at 10 with scale 2 gives 9.
                    this.gameObject.transform.position = new Vector3(con.transform.position.x, con.transform.position.y - this.gameObject.transform.localScale.y / 2, con.transform.position.z);
                    this.gameObject.transform.rotation = Quaternion.identity;
                    this.gameObject.transform.parent = col.gameObject.transform;
                    GetComponent<Rigidbody>().isKinematic = true;
                    GetComponent<bl_Hud>().Hide();

                }
            }
            else
            {
                if (gameObject.transform.parent != null)
                {
                    att_car.SetActive(true);
                    att_car1.SetActive(false);
                    this.gameObject.transform.parent = null;
                    GetComponent<Rigidbody>().isKinematic = false;
                }
            }
        }
        if (col.gameObject.tag == "DropPoint")
        {
            // The counter stops repeated reports while the object keeps overlapping the drop
            // point.
            if (gameObject.transform.parent == null && count < 1)
            {
                GameManager.Instance.TaskComplete();
                count++;
            }
        }

    }
}
