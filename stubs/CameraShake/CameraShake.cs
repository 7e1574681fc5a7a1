// Replacement for the Thinksquirrel Camera Shake asset (Thinksquirrel.Utilities.CameraShake): shakes the transform it is on for the asked time, offsetting it randomly within the asked amounts, then puts it back.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Thinksquirrel.Utilities
{
	public class CameraShake : MonoBehaviour
	{
		public enum ShakeType
		{
			CameraMatrix
		}

		private Vector3 m_rotationAmount;
		private Vector3 m_translationAmount;
		private float m_magnitude;
		private float m_timeToPeak;
		private float m_timeToRest;
		private bool m_easeOut;
		private float m_elapsed;
		private bool m_shaking;
		private Vector3 m_appliedOffset = Vector3.zero;
		private Quaternion m_appliedRotation = Quaternion.identity;

		// The shake rises to full strength over timeToPeak, then dies down over timeToRest; each frame in
		// between, the transform takes a new random offset (up to magnitude * translationAmount, and up
		// to rotationAmount degrees), scaled by the strength. A new shake restarts the time.
		public void Shake(ShakeType shakeType, int level, Vector3 rotationAmount, Vector3 translationAmount, float magnitude, int numberOfShakes, float timeToPeak, float timeToRest, bool easeOut)
		{
			m_rotationAmount = rotationAmount;
			m_translationAmount = translationAmount;
			m_magnitude = magnitude;
			m_timeToPeak = Math.Max(0f, timeToPeak);
			m_timeToRest = Math.Max(0f, timeToRest);
			m_easeOut = easeOut;
			m_elapsed = 0f;
			m_shaking = true;
		}

		void Update()
		{
			if (!m_shaking)
				return;
			RemoveOffset();
			m_elapsed += Time.deltaTime;
			float duration = m_timeToPeak + m_timeToRest;
			if (m_elapsed >= duration)
			{
				m_shaking = false;
				return;
			}
			float strength;
			if (m_elapsed < m_timeToPeak)
				strength = m_elapsed / m_timeToPeak;
			else
			{
				strength = m_timeToRest > 0f ? 1f - (m_elapsed - m_timeToPeak) / m_timeToRest : 0f;
				if (m_easeOut)
					strength = strength * strength;
			}
			m_appliedOffset = new Vector3(RandomSigned() * m_translationAmount.x, RandomSigned() * m_translationAmount.y, RandomSigned() * m_translationAmount.z) * (m_magnitude * strength);
			m_appliedRotation = Quaternion.Euler(RandomSigned() * m_rotationAmount.x * strength, RandomSigned() * m_rotationAmount.y * strength, RandomSigned() * m_rotationAmount.z * strength);
			transform.localPosition = transform.localPosition + m_appliedOffset;
			transform.localRotation = transform.localRotation * m_appliedRotation;
		}

		void OnDisable()
		{
			RemoveOffset();
			m_shaking = false;
		}

		private void RemoveOffset()
		{
			transform.localPosition = transform.localPosition - m_appliedOffset;
			transform.localRotation = transform.localRotation * Quaternion.Inverse(m_appliedRotation);
			m_appliedOffset = Vector3.zero;
			m_appliedRotation = Quaternion.identity;
		}

		private static float RandomSigned()
		{
			return UnityEngine.Random.Range(-1f, 1f);
		}
	}
}
