/*
 * Spins the object it is on around the world Y axis from one-finger horizontal swipes inside a
 * screen region, with optional slow auto-rotation. Each frame, Update adds to a velocity, rotates
 * by it and then decays it. It does nothing while shopanim1 plays or while IsRobotAbleToRotate is
 * false.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using UnityEngine;

public class RobotRotation : MonoBehaviour 
{
    public bool autoRotateOn;

    private float screenHeight = 960f;
    private float screenWidth = 640f;
    private bool mouseControl = true;
    private string mouseAxisX = "Mouse X";
    #region FLOAT VALUES FOR ROTATION
    private float xSpeed = 0.4f;
    private float xVelocity = 0f;
    private float dampeningX = 0.9f;    
    #endregion
    public bool leftClickToRotate = true;    
    public float autoRotateSpeed = 0.1f;    
    private Transform thisTransform;
    private float invertXValue = 1f;
    private Rect scrollingArea = new Rect(0, 0, 100, 100);
    private float untouchableBottomY = 200f;
    public Animation AnimComp;
    private float untouchableSideX = 240f;
    public bool IsRobotAbleToRotate
    {
        get;
        set;
    }
    void Start() 
    {
        thisTransform = transform;
        IsRobotAbleToRotate = true;
        // The touch region scales from a 640x960 layout and leaves out a bottom strip and a
        // right-hand strip. On a 1280x1920 screen it starts 400 px up and is 800 px wide.
        scrollingArea = new Rect(0, untouchableBottomY * (Screen.height / screenHeight), Screen.width - untouchableSideX * (Screen.width / screenWidth), Screen.height);
    }

    void Update() 
    {
        if (thisTransform == null)
        {
            return;
        }
        if (AnimComp != null)
        {
            if (AnimComp.IsPlaying("shopanim1"))
            {
                return;
            }
        }

        if (!IsRobotAbleToRotate)
        {
            return;
        }
        if (autoRotateOn)
        {
            xVelocity += autoRotateSpeed * invertXValue * Time.deltaTime;
        }

        if (Input.touches.Length == 1)
        {
            if (scrollingArea.Contains(Input.GetTouch(0).position))
            {
                float value = Input.GetTouch(0).deltaPosition.x;
                // A 10 px swipe to the right adds 10*0.4*-0.2 = -0.8 degrees per frame and sets
                // invertXValue to -1, so auto-rotation continues in the same direction.
                xVelocity += value * xSpeed * -0.2f;
                invertXValue = value >= 0f ? -1f : 1f;
            }
        }

        thisTransform.Rotate(new Vector3(0f, xVelocity, 0f), Space.World);
        // Velocity decays by a factor of 0.9 each frame, so -0.8 becomes -0.72 on the next frame.
        xVelocity *= dampeningX;      
    }
    
    public void ResetRotation()
    {
        thisTransform.rotation = Quaternion.identity;
        AnimComp = GetComponentInChildren<Animation>();
        // With invertXValue at zero, auto-rotation adds nothing until the next touch sets it
        // again.
        invertXValue = 0f;
    }
}
