/*
 * Plain data holder for one character state. It holds the state, clip, next-state and state-type
 * names, plus float timing, distance, damage, point, speed, displacement and capsule values. Every
 * property is a direct get/set of its backing field with no checks, so callers fill it in after
 * construction.
 */
using UnityEngine;

/// <summary>
/// This class represents a state of the character as inside game. This is a separate class by itself because this will also
/// update the animation
/// </summary>
public class StateInfo
{
	/// <summary>
	/// The class never checks that these names refer to loaded clips or existing states.
	/// </summary>
	private string 	m_stateName;
	private string 	m_clipName;
	private string 	m_nextState;
	private string 	m_stateType;
	private float 	m_hitFrameTime;
	private float 	m_hitDist;
	private float 	m_damage;
	private float 	m_abilityPoint;
	private float 	m_revengePoint;
	private float 	m_transitionTime;
	private float 	m_animOverTime;
	private float 	m_animationSpeed;
	private float 	m_backDisplacementVal;
	private float	m_capsuleMultipler;
	
	/// <summary>
	/// Sets nothing, so the strings stay null and the floats stay 0 until they are assigned through
	/// the properties.
	/// </summary>
	public StateInfo ()
	{
		
	}
	
	public string StateName
	{
		get{ return m_stateName;}
		set{ m_stateName = value;}
	}
	
	public string ClipName
	{
		get{ return m_clipName;}
		set{ m_clipName = value;}
	}
	
	public string NextState
	{
		get{ return m_nextState;}
		set{ m_nextState = value;}
	}
	
	public string StateType
	{
		get{ return m_stateType;}
		set{ m_stateType = value;}
	}
	
	public float HitFrameTime
	{
		get{ return m_hitFrameTime;}
		set{ m_hitFrameTime = value;}
	}
	
	public float HitDistance
	{
		get{ return m_hitDist;}
		set{ m_hitDist = value;}
	}
	
	public float Damage
	{
		get{ return m_damage;}
		set{ m_damage = value;}
	}
	
	public float AbilityPoint
	{
		get{ return m_abilityPoint;}
		set{ m_abilityPoint = value;}
	}
	
	public float RevengePoint
	{
		get{ return m_revengePoint;}
		set{ m_revengePoint = value;}
	}
	
	public float StateTransitionTime
	{
		get{ return m_transitionTime;}
		set{ m_transitionTime = value;}
	}
	
	public float AnimOverTime
	{
		get{ return m_animOverTime;}
		set{ m_animOverTime = value;}
	}
	
	public float AnimationSpeed
	{
		get{ return m_animationSpeed;}
		set{ m_animationSpeed = value;}
	}
	
	public float BackDisplacementValue
	{
		get{ return m_backDisplacementVal;}
		set{ m_backDisplacementVal = value;}
	}
	
	public float CapsuleMultipler
	{
		get{ return m_capsuleMultipler;}
		set{ m_capsuleMultipler = value;}
	}	
}
