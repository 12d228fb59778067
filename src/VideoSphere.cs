/*
 * A clickable sphere that asks VideoManager to play the video named in VideoName and can draw a
 * line between two transforms. When displayLines is set, it registers with RPCUpdateManager while
 * enabled and updates the line ends in ManagedUpdate.
 */
using UnityEngine;
using Core.RapidPrototype;

/// <summary>
/// Class for finding video links in the video system.
/// </summary>
public class VideoSphere : MonoBehaviour
{
	public string VideoName;

	[SerializeField] private bool displayLines = false;
	[SerializeField] private LineRenderer lineRenderer;
	[SerializeField] private Transform lineStart;
	[SerializeField] private Transform lineEnd;

	private VideoManager videoManager;

	private void OnEnable()
	{
		videoManager = Core.Singleton<VideoManager>.Instance;

		if(displayLines && Core.Singleton<RPCUpdateManager>.Instance != null)
			Core.Singleton<RPCUpdateManager>.Instance.AddVideoSphere(this);

		ToggleVideoSphereLines(displayLines);
	}

	private void OnDisable()
	{
		if (displayLines && Core.Singleton<RPCUpdateManager>.Instance != null)
			Core.Singleton<RPCUpdateManager>.Instance.RemoveVideoSphere(this);
	}

	public void VideoSphereClickedOn()
	{
		// The extension is appended to the field itself, so later clicks reuse the completed name.
		if (VideoName.Contains(".mp4") == false)
			VideoName = VideoName + ".mp4";

		// The manager is fetched again here in case it was not available when this object was
		// enabled.
		if(!videoManager)
		{
			videoManager = Core.Singleton<VideoManager>.Instance;
		}

		if(videoManager)
		{
			videoManager.LoadVideo(VideoName);
		}
	}

	public void ToggleVideoSphereLines(bool state)
	{
		if (lineRenderer)
		{
			lineRenderer.enabled = state;
		}
	}

	public void ManagedUpdate()
	{
		if(displayLines && lineRenderer)
		{
			lineRenderer.SetPosition(0, lineStart.position);
			lineRenderer.SetPosition(1, lineEnd.position);
		}
	}
}
