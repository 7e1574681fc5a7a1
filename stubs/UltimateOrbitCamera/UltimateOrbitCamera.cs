// Replacement for the Ultimate Orbit Camera asset (UltimateOrbitCamera): keeps the camera it is on orbiting its target at a distance within minDistance..maxDistance, zooming by zoomVelocity (which dies down).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UltimateOrbitCamera : MonoBehaviour
{
	public Transform target;
	public float minDistance = 3f;
	public float maxDistance = 10f;
	public float zoomVelocity;
	private float m_zoomDampening = 0.9f;
	private float m_yawAngle;
	private float m_pitchAngle = 15f;
	private float m_distance = -1f;

	void LateUpdate()
	{
		if (m_distance < 0f)
			m_distance = maxDistance;
		m_distance = Mathf.Clamp(m_distance + zoomVelocity * Time.deltaTime, minDistance, maxDistance);
		zoomVelocity *= m_zoomDampening;
		if (target == null)
			return;
		Quaternion rotation = Quaternion.Euler(m_pitchAngle, m_yawAngle, 0f);
		transform.rotation = rotation;
		transform.position = target.position - rotation * Vector3.forward * m_distance;
	}
}
