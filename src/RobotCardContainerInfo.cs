/*
 * Drives one robot card in a menu: FillBasicInfo records the robot name and loads its textures,
 * and the other methods show or hide the tick mark, badge and selection frame. Showing and hiding
 * moves a part and all its descendants between the "GUI" and "HideGUI" layers.
 */
using UnityEngine;

public class RobotCardContainerInfo : MenuBaseScreen
{
	public UIButton robotImage;
	public UIButton m_tickMark;
	public UIButton m_selectedFrame;
	public UIButton m_badge;
	public string RobotName { get; set; }

	private void Awake()
	{
		base.Awake();
		RobotName = string.Empty;
	}

	// Use this for initialization
	private void Start()
	{
		base.Start();
	}

	// Update is called once per frame
	private void Update()
	{
		base.Update();
	}

	public UIButton GetClickableButton()
	{
		return robotImage;
	}

	public void EnableFrame(bool enable)
	{
		if (enable)
		{
			ChangeLayersRecursively(m_selectedFrame.transform, "GUI");
		}
		else
		{
			ChangeLayersRecursively(m_selectedFrame.transform, "HideGUI");
		}
	}
	
	public void UpdateCardStatusInfo()
	{
		// The tick mark depends on RobotName, which stays empty until FillBasicInfo runs, so call
		// that first.
		if (UserData.Instance.OwnedRobots.Contains(RobotName))
		{
			ChangeLayersRecursively(m_tickMark.transform, "GUI");
		}
		else
		{
			ChangeLayersRecursively(m_tickMark.transform, "HideGUI");
		}

		// Whatever the ownership result, the badge and the frame are both reset to hidden.
		ChangeLayersRecursively(m_badge.transform, "HideGUI");
		ChangeLayersRecursively(m_selectedFrame.transform, "HideGUI");
	}
	
	public void SetBoughtCardStatus()
	{
		ChangeLayersRecursively(m_tickMark.transform, "GUI");
	}

	public void EnableBadge(bool enable)
	{
		if(enable)
			ChangeLayersRecursively( m_badge.transform, "GUI");
		else
			ChangeLayersRecursively( m_badge.transform, "HideGUI");
	}

	public void FillBasicInfo(string name)
	{
		RobotName = name;
		gameObject.name = name;
		robotImage.GetComponent<Renderer>().material.mainTexture = Resources.Load("menu_prefabs/robot_card/" + name) as Texture;
		// The alpha texture comes from the same Resources path with "_Alpha" appended to the name.
		robotImage.GetComponent<Renderer>().material.SetTexture("_AlphaTex", (Texture)Resources.Load("menu_prefabs/robot_card/" + name + "_Alpha"));
	}

	void ChangeLayersRecursively(Transform trans, string layerName)
	{
		trans.gameObject.layer = LayerMask.NameToLayer(layerName);
		// Recursing into every child hides or shows the whole subtree, not just the top object.
		foreach (Transform child in trans)
			ChangeLayersRecursively(child, layerName);
	}
}
