using UnityEngine;

/// <summary>
/// The hologram over the shop's robot ("RobotDeliveryText"), upgrade ("UpgradeText") and
/// research ("ResearchText") bays. It shows whether the work is still running ("in_progress")
/// or done ("completed"), or is hidden.
/// </summary>
public class RobotShopHologram : MonoBehaviour
{
	private GameObject m_inProgress = null;
	private GameObject m_completed = null;

	/// <summary>
	/// "SetActiveTrue" shows the work as running, "Completed" as done, "SetActiveFalse" hides the
	/// hologram; any other status is ignored.
	/// </summary>
	public void Status(string status)
	{
		switch (status)
		{
			case "SetActiveFalse":
				gameObject.SetActive(false);
				break;

			case "SetActiveTrue":
				ShowState(false);
				break;

			case "Completed":
				ShowState(true);
				break;
		}
	}

	private void ShowState(bool completed)
	{
		gameObject.SetActive(true);
		SetChildActive(ref m_inProgress, "in_progress", !completed);
		SetChildActive(ref m_completed, "completed", completed);
	}

	private void SetChildActive(ref GameObject child, string name, bool active)
	{
		if (child == null)
		{
			Transform found = transform.Find(name);
			if (found == null)
			{
				return;
			}
			child = found.gameObject;
		}
		child.SetActive(active);
	}
}
