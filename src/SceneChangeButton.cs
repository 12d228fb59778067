/*
 * A map pin that restarts the experience, opens the controls window or asks SceneChanger for its
 * scene, checked in that order.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Button to change scenes.
/// </summary>
public class SceneChangeButton : MonoBehaviour
{
	public string SceneNameToLoad;
	public bool IsRestartButton;
	public bool IsInformationButton;

	private SceneChanger sceneChanger;
	private ControlsManager controlsManager;
	private MeshRenderer meshRenderer;
	private Collider thisCollider;

	private void OnEnable()
	{
		meshRenderer = GetComponent<MeshRenderer>();
		thisCollider = GetComponent<Collider>();

		sceneChanger = Core.Singleton<SceneChanger>.Instance;
		controlsManager = Core.Singleton<ControlsManager>.Instance;
		// The pin for the scene already active is coloured as active and loses its collider, so it
		// can't be clicked.
		if(SceneManager.GetActiveScene().name == SceneNameToLoad)
		{
			// Reading material gives this renderer its own copy, so changing the pin colour does
			// not affect other objects.
			meshRenderer.material.color = sceneChanger.ActivePinColor;
			thisCollider.enabled = false;
		}
		else
		{
			meshRenderer.material.color = sceneChanger.DefaultPinColor;
			thisCollider.enabled = true;
		}


	}

	public void ButtonClickedOn()
	{
		if (IsRestartButton == true && sceneChanger)
		{
				sceneChanger.RestartExperience();
				return;
		}

		if (IsInformationButton == true && controlsManager)
		{
			controlsManager.ShowControlsWindow();
			return;
		}

		if (sceneChanger && SceneNameToLoad != null)
		{
			sceneChanger.ChangeScenes(SceneNameToLoad);
		}
	}
}
