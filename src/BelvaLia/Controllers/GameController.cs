/*
 * Spawns the player and keeps it connected to the scene's controllers, respawning it after each
 * death. On Awake it publishes itself in the static runtime field, looks up any controller
 * reference left empty in the Inspector, makes sure the current level has a spawn point, and
 * creates the first player. SetPlayer hands the new player to input, UI, camera and, when present,
 * radar, then raises OnAddPlayer. When the player's OnDestroyAction fires, DestroyPlayer tells the
 * same controllers to drop it, raises OnDestroyPlayer and schedules CreateNewPlayer three seconds
 * later. Only the radar is checked for null; UI and camera must exist.
 */
using System;
using UnityEngine;
using BelvaLia.Radar;
using BelvaLia.InputModel;
namespace BelvaLia.Controllers
{
	public class GameController : MonoBehaviour
	{
		public static GameController runtime;			
		public Transform PlayerPrefab;
		public Transform[] PlayerInstancePosition;
		private PlayerController playerController;
		
		public Action<PlayerController> OnAddPlayer;
		public Action<PlayerController> OnDestroyPlayer;
		//= = = = = = = = = = = = = = = = = = = = = = = = Controllers = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = 
		[Header ("Controllers")]
		public UIGameController UiGameController;
		public InputController InputController;
		public FollowTargetCamera FollowTargetCamera;
		public RadarSystem RadarSystem;
		//= = = = = = = = = = = = = = = = = = = = = = = = Controllers = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =




		void Awake ()
		{
			Initialize();
		}
		private void Initialize()
		{
			runtime = this;
			if(!UiGameController) UiGameController = FindObjectOfType<UIGameController>();
			if(!InputController) InputController = FindObjectOfType<InputController>();
			if(!FollowTargetCamera) FollowTargetCamera = FindObjectOfType<FollowTargetCamera>();
			if(!RadarSystem) RadarSystem = FindObjectOfType<RadarSystem>();
			// Spawn points are indexed by level number minus one, so level 1 uses element 0; the
			// array must have at least CurrentLevel entries, and an empty slot falls back to this
			// object's own transform.
			if (!PlayerInstancePosition [GameManager.Instance.CurrentLevel - 1]) {
				PlayerInstancePosition [GameManager.Instance.CurrentLevel - 1] = transform;
			}
			CreateNewPlayer ();

		}
		public void CreateNewPlayer()
		{
			Transform player = Instantiate (PlayerPrefab);
			player.position = PlayerInstancePosition [GameManager.Instance.CurrentLevel - 1].position;
			player.rotation = PlayerInstancePosition [GameManager.Instance.CurrentLevel - 1].rotation;
			SetPlayer(player.GetComponent<PlayerController>());
		}

		private void SetPlayer(PlayerController player)
		{
			// A prefab without a PlayerController is never subscribed to, so no destroy handling
			// or respawn follows for it.
			if(player == null) return;
			playerController = player;
			playerController.OnDestroyAction += DestroyPlayer;
			playerController.InputController = InputController;
			UiGameController.SetPlayer(playerController);
			FollowTargetCamera.SetPlayer(playerController);
			if(RadarSystem) RadarSystem.SetPlayer(playerController);
			if(OnAddPlayer != null) OnAddPlayer(playerController);

		}

		private void DestroyPlayer(AdventureBehaviour player)
		{
			// Removes the handler added in SetPlayer; the controllers below are then given the
			// stored playerController rather than the argument.
			player.OnDestroyAction -= DestroyPlayer;
			UiGameController.DeletePlayer(playerController);
			FollowTargetCamera.DeletePlayer(playerController);
			if(RadarSystem) RadarSystem.DeletePlayer(playerController);
			if(OnDestroyPlayer != null) OnDestroyPlayer(playerController);
			// Invoke finds the method by its name string, so renaming CreateNewPlayer stops the
			// respawn without any compile error.
			Invoke("CreateNewPlayer", 3.0f);
		}

	
		
			
	}
}
