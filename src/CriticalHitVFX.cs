/*
 * At Awake, loads one critical-hit particle prefab from Resources and instantiates a single copy.
 * SetParentVFX attaches that copy under a transform at its position. ShowCriticalHitVFX plays the
 * particle system on each direct child of the copy.
 */
using UnityEngine;

public class CriticalHitVFX : MonoBehaviour
{
    private GameObject m_criticalHit_VFX;

    void Awake()
    {
        
        GameObject m_prefab = Resources.Load("Effects/criticalhit_vfx/critical_vfx") as GameObject;
        m_criticalHit_VFX = (GameObject)Instantiate(m_prefab);
  
    }

    public void SetParentVFX(Transform trans)
    {
        m_criticalHit_VFX.transform.parent = trans;
        m_criticalHit_VFX.transform.position = trans.position;
    }

    public void ShowCriticalHitVFX()
    {
        PlayVFX();
    }

    private void PlayVFX()
    {
        // Iterating a Transform visits only direct children, so the root and grandchildren are not
        // played.
        foreach (Transform tr in m_criticalHit_VFX.transform)
        {
            if (tr.GetComponent<ParticleSystem>() != null)
            {
                tr.GetComponent<ParticleSystem>().Play();
            }
        }
    }

}
