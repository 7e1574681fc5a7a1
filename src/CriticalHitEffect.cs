/*
 * Wraps a GameNotificationEffect on the same object. ShowEffect activates it and places this
 * object at the given world position.
 */
using UnityEngine;

public class CriticalHitEffect : PlayMotionBehaviour
{

    private GameNotificationEffect m_notiEffect;

    protected override void Awake()
    {
        base.Awake();

        m_notiEffect = GetComponent<GameNotificationEffect>();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();


    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

    }

    public void ShowEffect(Vector3 pos)
    {
        m_notiEffect.Activate();

        transform.position = pos;


    }
}
