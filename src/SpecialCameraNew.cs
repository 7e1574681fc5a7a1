using UnityEngine;

/// <summary>
/// The camera of the win pose and the revenge special move, shared by both fighters. It holds the
/// clips "specialcamera@&lt;robot&gt;_win" and "specialcamera@&lt;robot&gt;_specialmove1_&lt;n&gt;"
/// (added by InitGame). PlaySpecialAnimation takes over from the orbiting game camera, placed on
/// the fighter, and plays the matching clip; SwitchGameCamera hands back to the game camera. The
/// special move's QTE pauses the clip and Resume continues it.
/// </summary>
public class SpecialCameraNew : MonoBehaviour
{
	public GameCamera gameCamera;

	private Animation m_Animation;
	private Camera m_camera;
	private string m_currentClip = string.Empty;

	void Awake()
	{
		m_Animation = GetComponent<Animation>();
		m_camera = GetComponent<Camera>();
		if (m_camera != null)
			m_camera.enabled = false;
	}

	/// <summary>
	/// move is "win" or "specialmove1". A robot with several special-move clips gets one of them at
	/// random. Without a clip the camera still takes over, so the game camera stops following.
	/// </summary>
	public void PlaySpecialAnimation(Transform fighter, string stateManagerDataName, string move)
	{
		transform.position = fighter.position;
		transform.rotation = fighter.rotation;

		m_currentClip = FindClip(stateManagerDataName, move);

		if (gameCamera != null)
			gameCamera.enabled = false;
		if (m_camera != null)
			m_camera.enabled = true;

		if (m_Animation != null && !string.IsNullOrEmpty(m_currentClip))
		{
			m_Animation.Stop();
			m_Animation.Play(m_currentClip);
		}
	}

	/// <summary>
	/// Continues a clip paused by the QTE.
	/// </summary>
	public void Resume()
	{
		AnimationState state = CurrentState;
		if (state != null && state.speed == 0f)
			state.speed = 1f;
	}

	/// <summary>
	/// Holds the clip while the QTE runs.
	/// </summary>
	public void Pause()
	{
		AnimationState state = CurrentState;
		if (state != null)
			state.speed = 0f;
	}

	public void SwitchGameCamera()
	{
		if (m_Animation != null)
			m_Animation.Stop();
		m_currentClip = string.Empty;

		if (m_camera != null)
			m_camera.enabled = false;
		if (gameCamera != null)
			gameCamera.enabled = true;
	}

	private AnimationState CurrentState
	{
		get
		{
			if (m_Animation == null || string.IsNullOrEmpty(m_currentClip))
				return null;
			return m_Animation[m_currentClip];
		}
	}

	private string FindClip(string stateManagerDataName, string move)
	{
		if (m_Animation == null)
			return string.Empty;

		string prefix = "specialcamera@" + stateManagerDataName + "_" + move;
		if (move == "win")
			return (m_Animation.GetClip(prefix) != null) ? prefix : string.Empty;

		int count = 0;
		while (m_Animation.GetClip(prefix + "_" + (count + 1)) != null)
			count++;

		if (count == 0)
			return string.Empty;

		return prefix + "_" + Random.Range(1, count + 1);
	}
}
