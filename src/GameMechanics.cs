/*
 * Runs the water-spraying mechanic for a level. On levels 1 and 8, Start hides the sprayer and the
 * water and fire UI; on other levels it binds the emission of the WaterPar-tagged particle system,
 * which WaterButton toggles. While water is active and spraying, Update drains the water gauge,
 * and it also drains the fire gauge whenever the player's TriggerSystem reports Above_Fire. An
 * empty fire gauge destroys that fire and starts a delayed check that completes the task if no
 * Fire-tagged object remains.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameMechanics : MonoBehaviour {

	public Image fill;
	public Image fire_fill;
	public Text Above_Fire;

	public GameObject abv_fire;
	public GameObject distance;

	public GameObject Water, water_button, water_button1;
	public GameObject Fire, magnet_button, magnet_button1;

	public GameObject att_car, wat_butt;
	public GameObject att_car1, wat_butt1;


	private ParticleSystem.EmissionModule em;
	private GameObject sprayer;
	void Start(){
		// The sprayer is the seventh child of the Player-tagged object, so the child order under
		// that object matters.
		sprayer = GameObject.FindGameObjectWithTag ("Player").transform.GetChild (6).gameObject;
		if (GameManager.Instance.CurrentLevel == 1 || GameManager.Instance.CurrentLevel == 8) {
			sprayer.SetActive (false);
			abv_fire.SetActive (false);
			distance.SetActive (false);
			att_car.SetActive (false);
			wat_butt.SetActive (false);
			att_car1.SetActive (false);
			wat_butt1.SetActive (false);
			Fire.SetActive (false);
			Water.SetActive (false);
		} else {
			em = GameObject.FindGameObjectWithTag ("WaterPar").GetComponent<ParticleSystem> ().emission;
		}
	}

	public void WaterButton(){
		// Each press flips emission and shows only the button object that matches the new state.
		if (em.enabled) {
			water_button.SetActive (true);
			water_button1.SetActive (false);
			em.enabled = false;
		} else {
			water_button.SetActive (false);
			water_button1.SetActive (true);
			em.enabled = true;
		}
	}
	void Update(){
		if (Above_Fire != null) {
			if (GameObject.FindGameObjectWithTag ("Player").GetComponent<TriggerSystem> ().Above_Fire) {
				Above_Fire.text = "Above Fire: Yes";
			} else {
				Above_Fire.text = "Above Fire: No";
			}
		}
		// Levels 1 and 8 hide the water and leave em unbound.
		if (Water.activeSelf && em.enabled) {
			if (fill.fillAmount > 0) {
				// The gauge drains per frame, not per second: a full gauge empties after 500
				// frames of spraying.
				fill.fillAmount -= 0.002f;
			}
			// fillAmount clamps to 0..1, so repeated subtraction reaches exactly 0, and an empty
			// tank forces spraying off.
			if (fill.fillAmount == 0) {
				water_button.SetActive (true);
				water_button1.SetActive (false);
				em.enabled = false;
			}
			if (GameObject.FindGameObjectWithTag ("Player").GetComponent<TriggerSystem> ().Above_Fire) {
				if (fire_fill.fillAmount > 0) {
					fire_fill.fillAmount -= 0.01f;
				}
				if (fire_fill.fillAmount == 0) {
					// The gauge is refilled before the fire is destroyed, so the next fire starts
					// from full after its 100 frames of drain.
					fire_fill.fillAmount = 1;
					GameObject.FindGameObjectWithTag ("Player").GetComponent<TriggerSystem> ().Above_Fire = false;
					Destroy (GameObject.FindGameObjectWithTag ("Player").GetComponent<TriggerSystem> ().Fire);
					// Destroy takes effect at the end of the frame, and the one-second wait lets
					// the Fire-tag lookup see it gone.
					StartCoroutine (WaitForLevelEnd (1f));
				}
			}
		}
	}

	IEnumerator WaitForLevelEnd(float time){
		yield return new WaitForSeconds (time);
		if (!GameObject.FindGameObjectWithTag ("Fire")) {
			fire_fill.fillAmount = 0;
			GameManager.Instance.TaskComplete ();
		}
	}

	public void TaskComplete(){
		GameManager.Instance.TaskComplete ();
	}
}
