// Stand-in for the Unity engine's physics (UnityEngine.Collider/Physics/LayerMask): there is no physics world, casts hit nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		private bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class CapsuleCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public Vector3 center { get; set; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
	}

	public static class Physics
	{
		// No colliders are simulated: nothing is ever hit.
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	public struct LayerMask
	{
		// Unity's built-in layers; the project's own layers get fixed numbers from 8 up, further names the next free one.
		private static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
			{ "GUI", 8 }, { "HideGUI", 9 }, { "CharacterCapsule", 10 }, { "Ring", 11 },
		};

		private int m_Mask;

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
			{
				return -1;
			}
			lock (s_Layers)
			{
				int layer;
				if (!s_Layers.TryGetValue(layerName, out layer))
				{
					layer = 12 + s_Layers.Count - 9;
					if (layer > 31)
					{
						return -1;
					}
					s_Layers[layerName] = layer;
				}
				return layer;
			}
		}

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int mask) { LayerMask m = new LayerMask(); m.m_Mask = mask; return m; }
	}
}
