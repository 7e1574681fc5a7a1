using UnityEngine;

/// <summary>
/// Bone look-up for effect spawning.
/// </summary>
public class EffectManagerHelper
{
	/// <summary>
	/// Finds the transform named boneName anywhere under root (root itself included). An empty
	/// name means the root. The robot art is not shipped, so a bone the model would hold but this
	/// one lacks also gives the root: the effect then plays at the robot.
	/// </summary>
	public static Transform getBone(Transform root, string boneName)
	{
		if (root == null)
			return null;

		if (string.IsNullOrEmpty(boneName))
			return root;

		Transform bone = FindRecursive(root, boneName);
		return (bone != null) ? bone : root;
	}

	private static Transform FindRecursive(Transform node, string boneName)
	{
		if (node.name == boneName)
			return node;

		for (int i = 0; i < node.childCount; i++)
		{
			Transform found = FindRecursive(node.GetChild(i), boneName);
			if (found != null)
				return found;
		}

		return null;
	}
}
