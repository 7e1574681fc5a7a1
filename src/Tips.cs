/*
 * Shows a random loading tip from the localized "game_tips_" texts, replaced by a fight hint for
 * players who have not yet reached the first fight tutorial stage.
 */
using UnityEngine;

public class Tips : PlayMotionBehaviour
{
	const int m_iTotalTipsCount = 20;

	AsyncOperation ao;
	private SpriteText m_tips;

	public Tips()
	{
	}


	private void Awake()
	{
		m_tips = GameObject.Find ("tips").GetComponent<SpriteText>();
	}

	private void Start()
	{
		// The int version of Random.Range excludes its upper bound, so the id runs from 1 to 19.
		int iTipsValue = Random.Range (1, m_iTotalTipsCount);
		m_tips.Text = MenuBaseScreen.GetTextByTextID("game_tips_" + iTipsValue);
		
		// Players before PLAY_FIRST_FIGHT_STAGE see the tutorial hint instead of the random tip.
		if(!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE < eFTUE_STAGE.PLAY_FIRST_FIGHT_STAGE)
		{
			m_tips.Text = MenuBaseScreen.GetTextByTextID("npc_learn_fight_taunt");
		}
	}

}
