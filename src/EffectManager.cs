using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scene object "EffectManager": the table of fight and garage visual effects by name. The effect
/// art is not shipped, so an effect asked for by name that the table lacks is added with a blank
/// prefab: an object carrying the effect behaviours (Effect, MissileEffect, EffectAbilities,
/// EffectAbilitiesSteps) and a "Spotlight" child with LightFadeOut. The prefabs are kept under an
/// inactive holder, so they never run themselves; their spawned copies do.
/// </summary>
public class EffectManager : MonoBehaviour
{
	public List<EffectType> effects = new List<EffectType>();

	private Transform m_templateHolder;

	void Awake()
	{
		GetTemplateHolder();
	}

	public EffectType getEffect(string effectName)
	{
		if (string.IsNullOrEmpty(effectName))
			return null;

		for (int i = 0; i < effects.Count; i++)
		{
			if (effects[i].effectName == effectName)
				return effects[i];
		}

		EffectType effect = new EffectType();
		effect.effectName = effectName;
		effect.boneReference = string.Empty;
		effect.attach = true;
		effect.assetBundleReference = CreateBlankEffect(effectName);
		effects.Add(effect);

		return effect;
	}

	private Transform GetTemplateHolder()
	{
		if (m_templateHolder == null)
		{
			GameObject holder = new GameObject("EffectTemplates");
			holder.transform.parent = transform;
			holder.SetActive(false);
			m_templateHolder = holder.transform;
		}

		return m_templateHolder;
	}

	private GameObject CreateBlankEffect(string effectName)
	{
		GameObject effect = new GameObject(effectName);
		effect.transform.parent = GetTemplateHolder();
		effect.AddComponent<Effect>();
		effect.AddComponent<MissileEffect>();
		effect.AddComponent<EffectAbilities>();
		effect.AddComponent<EffectAbilitiesSteps>();

		GameObject spotlight = new GameObject("Spotlight");
		spotlight.transform.parent = effect.transform;
		spotlight.AddComponent<LightFadeOut>();

		return effect;
	}
}
