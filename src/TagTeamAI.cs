using UnityEngine;

/// <summary>
/// Tag-team switching for an opponent squad of more than one robot, on the squad object. When the
/// fighting member is low on health and idle it tags out to the next member, if that one stands
/// (SquadManager.SwitchMember, which also keeps the settling time between switches). Whenever the
/// active member changes, by a tag or after a knockout, the incoming robot takes over the HUD bars,
/// and the game camera's opponent point from the outgoing one.
/// </summary>
public class TagTeamAI : MonoBehaviour
{
	/// <summary>
	/// Health share under which the active member tags out.
	/// </summary>
	public const float SWITCH_HEALTH_PERCENTAGE = 0.3f;

	public GameCamera gameCamera;

	private SquadManager m_squad;
	private StateManager m_linkedMember;

	void Start()
	{
		m_squad = GetComponent<SquadManager>();
		if (m_squad != null)
			m_linkedMember = m_squad.ActiveSquadMember;
	}

	void Update()
	{
		if (m_squad == null || m_linkedMember == null)
			return;

		StateManager active = m_squad.ActiveSquadMember;
		if (active != m_linkedMember)
		{
			LinkMember(m_linkedMember, active);
			m_linkedMember = active;
			return;
		}

		if (ShouldTagOut(active) && m_squad.SwitchMember())
		{
			LinkMember(m_linkedMember, m_squad.ActiveSquadMember);
			m_linkedMember = m_squad.ActiveSquadMember;
		}
	}

	private bool ShouldTagOut(StateManager member)
	{
		if (!member.IsReadyToFight || !member.IsIdle || member.IsInSpecialMove)
			return false;
		if (member.OpponentSM == null || member.OpponentSM.IsInSpecialMove)
			return false;
		if (member.HealthMgr.Health <= 0f || member.HealthMgr.MaxHealth <= 0f)
			return false;
		if (member.HealthMgr.Health / member.HealthMgr.MaxHealth > SWITCH_HEALTH_PERCENTAGE)
			return false;

		// Only worth it while the next member, the one SwitchMember tries, is still standing with more
		// health (one not switched in yet has not started: no health set, fresh).
		int active = m_squad.SquadMemebers.FindIndex(squad => squad.sm == member);
		SquadManager.Squad next = m_squad.SquadMemebers[(active + 1) % m_squad.SquadMemebers.Count];
		return next.sm != member && !next.IsDead && (next.sm.HealthMgr.MaxHealth <= 0f || next.sm.HealthMgr.Health > member.HealthMgr.Health);
	}

	private void LinkMember(StateManager outgoing, StateManager incoming)
	{
		incoming.HealthMgr.UnitType = eUnitType.Opponent;
		incoming.HealthMgr.HealthBar = outgoing.HealthMgr.HealthBar;
		incoming.HealthMgr.LowHealthBar = outgoing.HealthMgr.LowHealthBar;
		incoming.AbilityMgr.AbilityBar = outgoing.AbilityMgr.AbilityBar;
		incoming.RevengeMgr.RevengeBar = outgoing.RevengeMgr.RevengeBar;

		if (gameCamera != null)
			gameCamera.Point2 = incoming.transform;

		// The incoming robot joins the bout in the state the opponent is in.
		if (incoming.OpponentSM != null)
			incoming.IsReadyToFight = incoming.OpponentSM.IsReadyToFight;
	}
}
