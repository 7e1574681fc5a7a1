/*
 * Restarts the sprite's "anim" animation every time this object is enabled.
 */
using UnityEngine;

public class PackedAnimation : MonoBehaviour {
	
    PackedSprite m_spriteVFX;
    
	void Awake () {
        m_spriteVFX = GetComponent<PackedSprite>();
	}
	
	void OnEnable () {
        m_spriteVFX.PlayAnim("anim");
	}
}
