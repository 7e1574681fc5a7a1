using UnityEngine;
using System.Collections.Generic;

public class MyRobotCollectionItems : MenuBaseScreen {
	/// <summary>
	/// Robot image slots, assigned in the inspector.
	/// </summary>
	public List<Transform> m_LstOfRobotImage;

	#region Monobehaviour Functions
	/// <summary>
	/// Awake
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
	}
	
	/// <summary>
	/// Use this for initialization
	/// </summary>
	protected override void Start()
	{
		base.Start();
	}
	
	/// <summary>
	/// Update is called once per frame
	/// </summary>
	protected override void Update()
	{
		base.Update();
	}
	#endregion
}
