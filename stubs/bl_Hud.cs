// Stand-in for the HUD asset's marker over an object (bl_Hud): nothing is drawn; Hide hides it.
using UnityEngine;

public class bl_Hud : MonoBehaviour
{
	public bool hidden;

	public void Hide()
	{
		hidden = true;
	}
}
