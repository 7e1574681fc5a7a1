/*
 * Swaps the game camera for an intro camera that plays a one-shot "userintro" or "oppintro"
 * animation at a given position. DisableSpecialCamera swaps back and snaps the game camera.
 */
using UnityEngine;


public class SpecialCamera : MonoBehaviour
{
	public GameObject m_SpecialCamera;
	public GameObject m_GameCamera;

	private Animation m_SpecialCameraAnim;

	void Awake ()
	{
		m_SpecialCameraAnim = m_SpecialCamera.GetComponent<Animation>();
		m_SpecialCameraAnim["userintro"].wrapMode = WrapMode.Once;
		m_SpecialCameraAnim["oppintro"].wrapMode = WrapMode.Once;
		m_SpecialCamera.SetActive(false);
	}

	public float ActivatePlayerIntroCam(Vector3 position, float rotationY)
	{
		m_GameCamera.SetActive(false);
		m_SpecialCamera.SetActive(true);
		m_SpecialCamera.transform.position = position;
		// Only the yaw is replaced; the camera's current local x and z angles are kept.
		m_SpecialCamera.transform.rotation = Quaternion.Euler(m_SpecialCamera.transform.localEulerAngles.x, rotationY, m_SpecialCamera.transform.localEulerAngles.z);
		m_SpecialCameraAnim.Play("userintro");
		// Returns the clip length in seconds, which is how long the intro plays.
		return m_SpecialCameraAnim["userintro"].length;
	}

	public float ActivateOpponentIntroCam(Vector3 position, float rotationY)
	{
		m_GameCamera.SetActive(false);
		m_SpecialCamera.SetActive(true);
		m_SpecialCamera.transform.position = position;
		// Unlike the player intro, the rotation is left as it was.
		m_SpecialCameraAnim.Play("oppintro");
		return m_SpecialCameraAnim["oppintro"].length;
	}

	public void DisableSpecialCamera()
	{
		m_SpecialCamera.SetActive(false);
		m_GameCamera.SetActive(true);
		m_GameCamera.GetComponent<GameCamera>().Snap();
	}

	void OnGUI()
	{

	}

}
