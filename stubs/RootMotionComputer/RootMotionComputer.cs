// Replacement for the Root Motion Computer community script (RootMotionComputer): each frame, measures how far the playing clip moved the pelvis under rootNode and gives that as deltaPosition (XZ only in XZTranslation mode); blank clips move nothing, so it stays zero.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum RootMotionComputationMode
{
	XZTranslation
}

public class RootMotionComputer : MonoBehaviour
{
	public Transform rootNode;
	public Transform pelvis;
	public RootMotionComputationMode computationMode = RootMotionComputationMode.XZTranslation;
	public bool applyMotion = true;
	public bool isDebugMode;
	public bool disableRootMotion;
	public Vector3 deltaPosition = Vector3.zero;
	private Vector3 m_lastPelvisPosition;
	private bool m_hasLast;

	void OnEnable()
	{
		m_hasLast = false;
		deltaPosition = Vector3.zero;
	}

	// Runs after the animation has posed the pelvis for this frame.
	void LateUpdate()
	{
		if (pelvis == null || disableRootMotion)
		{
			deltaPosition = Vector3.zero;
			m_hasLast = false;
			return;
		}
		Vector3 pelvisPosition = pelvis.localPosition;
		deltaPosition = m_hasLast ? pelvisPosition - m_lastPelvisPosition : Vector3.zero;
		if (computationMode == RootMotionComputationMode.XZTranslation)
			deltaPosition.y = 0f;
		m_lastPelvisPosition = pelvisPosition;
		m_hasLast = true;
		if (applyMotion && rootNode != null && deltaPosition != Vector3.zero)
		{
			// The motion moves the root; the pelvis goes back to where it stood under it.
			rootNode.Translate(deltaPosition, Space.Self);
			pelvis.localPosition = pelvisPosition - deltaPosition;
			m_lastPelvisPosition = pelvis.localPosition;
		}
	}
}
