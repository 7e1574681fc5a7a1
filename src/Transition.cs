/*
 * Slides and scales an object relative to its parent between an on-screen and an off-screen
 * placement. Each Transit call picks a resting point from the parent's position plus or minus a
 * translate offset, sets a first point 5% of the offset past that along the offset, and Update
 * moves there at constant speed, then on to the resting point, while easing the scale toward the
 * chosen target. An on-screen transition also runs its callback after a fifth of TransitionTime.
 */
using UnityEngine;

public class Transition : PlayMotionBehaviour 
{
    public Vector3 scaleOnScreenOffset = Vector3.one;
    public Vector3 scaleOffScreenOffset = Vector3.one;
    public Vector3 translateOnScreenOffset;
    public Vector3 translateOffScreenOffset;
    public float TransitionTime = 1.0f;
    
    bool transition;
    Vector3 basePos;
    Vector3 targetPos;
    Vector3 tempPos;
    float speed;
    float tempSpeed;
    Vector3 targetScale;
    Vector3 vel = Vector3.zero;
    Transform m_myTransform;
    System.Action m_callback;

    protected override void Awake()
    {
        base.Awake();
        m_myTransform = transform;
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        basePos = m_myTransform.position;
        // Target and resting point both start at the current position, so Update idles until a
        // transition is requested.
        tempPos = m_myTransform.position;
        targetPos = tempPos;
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
        // Idle only when sitting on the resting point with no first point pending.
        if (m_myTransform.position == targetPos && targetPos == tempPos)
        {
            return;
        }

        // Reaching the first point retargets to the resting point; speed is kept, so the return
        // leg moves at the same rate.
        if (Vector3.Distance(m_myTransform.position, targetPos) == 0)
        {
            targetPos = tempPos;
        }
        m_myTransform.position = Vector3.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);
        // The Lerp factor uses the movement speed and is clamped to 1, so at high speed the scale
        // snaps to its target.
        m_myTransform.localScale = Vector3.Lerp(m_myTransform.localScale, targetScale, speed * Time.deltaTime);
    }

    void OnComplete()
    {
        if (m_callback != null)
        {
            m_callback();
        }
    }

    public void TransitToOnScreen(System.Action callback = null)
    {
        m_callback = callback;
        tempPos = transform.parent.position + translateOnScreenOffset;
        // Depth is kept so only x and y change.
        tempPos.z = transform.position.z;
        // An offset of (10,0,0) gives a resting point at parent+(10,0,0) and a first point at
        // parent+(10.5,0,0).
        targetPos = tempPos + (translateOnScreenOffset * 0.05f);
        // Speed comes from the distance to the overshoot point, so that leg takes TransitionTime.
        speed = Vector3.Distance(m_myTransform.position, targetPos)/TransitionTime;
        targetScale = scaleOnScreenOffset;
        // The callback runs on a fixed delay, whether or not the movement has finished by then.
        Invoke("OnComplete", TransitionTime * 0.2f);
    }

    public void TransitToOffScreen(System.Action callback = null)
    {
        m_callback = callback;
        tempPos = transform.parent.position - translateOffScreenOffset;
        tempPos.z = transform.position.z;
        // Because the offset is subtracted above, this first point lies 5% of the offset short of
        // the resting point on the parent's side; (10,0,0) gives parent-(9.5,0,0) then
        // parent-(10,0,0).
        targetPos = tempPos + (translateOffScreenOffset * 0.05f);
        speed = Vector3.Distance(m_myTransform.position, targetPos)/TransitionTime;
        targetScale = scaleOffScreenOffset;
    }
}
