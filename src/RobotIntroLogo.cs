/*
 * Shows a robot's logo on a button. GetAllHandler runs from Awake and caches the logo button and
 * its pro_robot child. Either Set method then toggles that child and swaps the logo textures for
 * the given robot.
 */
using System;
using System.Linq;
using System.Xml.XPath;
using UnityEngine;
public class RobotIntroLogo : MenuBaseScreen
{
    private GameObject m_proRobotText;
    private UIButton m_robotLogo;
    protected override void Awake()
    {
        base.Awake();
        GetAllHandler();
    }
   
    protected override void Start()
    {
        base.Start();
    }
    protected override void Update()
    {
        base.Update();
    }
    public void GetAllHandler()
    {
        m_robotLogo = transform.Find("robot_logo").GetComponent<UIButton>();
        m_proRobotText = transform.Find("robot_logo/pro_robot").gameObject;
    }
    public void SetPlayerStats(RobotInfo robot)
    {
        // The pro_robot label is shown only when the robot's Name contains "_se".
        if(robot.Name.Contains("_se"))
        {
            m_proRobotText.SetActive(true);
        }
        else
        {
            m_proRobotText.SetActive(false);
        }
        // Both textures are loaded from Resources under menu_prefabs/robot_logo. The main texture
        // is named by StateManagerDataName, and the _AlphaTex slot gets the same name plus
        // "_Alpha".
        m_robotLogo.GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load("menu_prefabs/robot_logo/" + robot.StateManagerDataName);
        m_robotLogo.GetComponent<Renderer>().material.SetTexture("_AlphaTex", (Texture)Resources.Load("menu_prefabs/robot_logo/" + robot.StateManagerDataName+"_Alpha"));
    }
    public void SetOpponentStats(RobotInfo robot, float rating)
    {
        if(robot.Name.Contains("_se"))
        {
            m_proRobotText.SetActive(true);
        }
        else
        {
            m_proRobotText.SetActive(false);
        }
        m_robotLogo.GetComponent<Renderer>().material.mainTexture = Resources.Load("menu_prefabs/robot_logo/" + robot.StateManagerDataName) as Texture;
        m_robotLogo.GetComponent<Renderer>().material.SetTexture("_AlphaTex", (Texture)Resources.Load("menu_prefabs/robot_logo/" + robot.StateManagerDataName + "_Alpha"));
    }    

    /// <summary>
    /// Destroys the whole GameObject this component is on.
    /// </summary>
    public void DestroyLogo()
    {
        Destroy(gameObject);
    }
}
