/*
 * Activates the GameNotificationEffect on this object, moves the object to a world position and
 * writes a number into the first child SpriteText.
 */
using UnityEngine;

public class DamageNumberEffect : PlayMotionBehaviour
{

    private GameNotificationEffect m_notiEffect;
    private SpriteText m_stNumber;

    protected override void Awake()
    {
        base.Awake();

        m_notiEffect = GetComponent<GameNotificationEffect>();
        m_stNumber = GetComponentInChildren<SpriteText>();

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

    public void ShowNumber(Vector3 pos, float number)
    {
        m_notiEffect.Activate();

        transform.position = pos;
        // The custom "####" format rounds to a whole number with no forced zeros. For example,
        // 12.6 shows "13" and 0 shows an empty string.
        m_stNumber.Text = number.ToString("####");


    }
}
