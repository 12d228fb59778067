/*
 * Plays the shared interface clips on the player's SFX audio source at whatever volume each caller
 * passes.
 */
using UnityEngine;

/// <summary>
/// Class that stores sounds that need to be called from other scripts.
/// </summary>
public class SoundManager : Core.Singleton<SoundManager>
{

	[Header("Sound Effects")]
	[Tooltip("Sound Effect to play when closing Text Windows.")]
	[SerializeField] public AudioClip TextWindowClickSFX;
	[Tooltip("Sound to play when opening a text window.")]
	[SerializeField] public AudioClip WindowOpenSFX;
	[Tooltip("Sound to play when a closing a text window.")]
	[SerializeField] public AudioClip WindowCloseSFX;

	private Core.Player player;

	private void OnEnable()
	{
		// The player is cached on enable, so the player singleton must exist before this component
		// is enabled.
		player = Core.Singleton<Core.Player>.Instance;
	}

	public void PlayTextWindowClickSFX(float volume)
	{
		// PlayOneShot lets clips overlap on the one source instead of cutting each other off.
		player.SFXAudioSource.PlayOneShot(TextWindowClickSFX, volume);
	}

	public void PlayWindowOpenSFX(float volume)
	{
		player.SFXAudioSource.PlayOneShot(WindowOpenSFX, volume);
	}

	public void PlayWindowCloseSFX(float volume)
	{
		player.SFXAudioSource.PlayOneShot(WindowCloseSFX, volume);
	}
}
