/*
 * Places event, special event, exhibition and restriction-fight markers onto map node transforms
 * found under fixed child paths of this screen. GetAllHandler must run first: it loads the
 * prefabs, collects the node transforms and creates one instance of each marker, which
 * SetEventData and SetSpecialEventData then reparent to a node chosen from a 1-based node number
 * capped by player progression. CheckRestrictionEvents sets up the restricted fight nodes in
 * groups of three under the five group roots made in Awake, and ActivateRestrictionNodes later
 * refreshes those same nodes. Pressing the event button plays a menu sound, sets the fight
 * category to event fights and opens the event reward popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EventHandlerOnMap : MenuBaseScreen {
    #region Private Variables
    /// <summary>
    /// Each list holds the direct children of one map container in sibling order, so a zero-based
    /// node number indexes them directly.
    /// </summary>
    private List<Transform> m_eventNodes;
    private List<Transform> m_specialEventNodes;
    private List<Transform> m_restrictedNodes;
    private List<Transform> m_exhibitionNodes;
    private List<Transform> m_restrictedFights;

    private GameObject      eventImagePrefab;
    private GameObject      specialEventImagePrefab;
    private GameObject      exhibitionPrefab;
    
    private Transform       m_currentEventObject;
    private GameObject      m_specialEventObject;
    private Transform       m_currentExhibitionObject;
    
    private RestrictionModeManager m_restrictionNodeManager;
    /// <summary>
    /// Five group roots; SetEventData picks one with node / 3 and CheckRestrictionEvents fills them
    /// three fights at a time, so indices 0 to 4 are the valid range.
    /// </summary>
    private Transform[]     m_restrictionGroup;
    #endregion

    public RestrictionModeManager RestrictionFightManager { get { return m_restrictionNodeManager; } }
    #region Monobehaviour functions
    void Awake() {
        m_restrictionGroup = new Transform[5];
        for (int i = 0; i < 5; ++i) {
            // Each group starts as a root object in the scene and is reparented later by
            // SetEventData and CheckRestrictionEvents.
            m_restrictionGroup[i] = new GameObject("restriction_group" + i).transform;
            m_restrictionGroup[i].transform.localPosition = new Vector3(0, -20, 0);
        }
    }

    void EventButtonDelegate(IUIObject obj) {
        // The sound only plays once the SFX dictionary has entries.
        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
        Globals.FightCategory = eFightCategory.EVENT_FIGHT;
        MenuControllerObject.ShowPopupScreen("EventRewardScreen");
    }
    #endregion


    #region Public Functions

    public void GetAllHandler() {
        // Loading the prefabs for Events
        eventImagePrefab = Resources.Load("menu_prefabs/map/EventButton") as GameObject;
        specialEventImagePrefab = Resources.Load("menu_prefabs/map/SpecialEventButton") as GameObject;
        exhibitionPrefab = Resources.Load("menu_prefabs/map/ExhibitionFight") as GameObject;
        // The restriction manager must be on this same GameObject; CheckRestrictionEvents and
        // ActivateRestrictionNodes read its fight lists.
        m_restrictionNodeManager = GetComponent<RestrictionModeManager>();

        m_eventNodes = new List<Transform>();
        Transform eventNodes = transform.Find("BC/map/event_areas");
        // Enumerating a Transform yields only its direct children, so list order follows the
        // hierarchy's sibling order.
        foreach (Transform t in eventNodes) {
            m_eventNodes.Add(t);
        }

        m_specialEventNodes = new List<Transform>();
        Transform specialEventNodes = transform.Find("BC/map/special_event_areas");
        foreach (Transform t in specialEventNodes) {
            m_specialEventNodes.Add(t);
        }

        m_restrictedNodes = new List<Transform>();
        Transform restrictedNodes = transform.Find("BC/map/restricted_areas");
        foreach (Transform t in restrictedNodes) {
            m_restrictedNodes.Add(t);
        }

        m_restrictedFights = new List<Transform>();
        Transform restrictedNodesFightOBJ = transform.Find("BC/map/restricted_fights");
        foreach (Transform t in restrictedNodesFightOBJ) {
            m_restrictedFights.Add(t);
        }

        m_exhibitionNodes = new List<Transform>();
        Transform exhibitionNodes = transform.Find("BC/map/exhibition_areas");
        foreach (Transform t in exhibitionNodes) {
            m_exhibitionNodes.Add(t);
        }

        // Only one instance of each marker exists; the Set*Data methods move these instances
        // instead of creating new ones.
        m_currentEventObject = (Instantiate(eventImagePrefab) as GameObject).transform;
        m_currentEventObject.GetComponent<UIButton>().SetValueChangedDelegate(EventButtonDelegate);
        m_specialEventObject = (Instantiate(specialEventImagePrefab) as GameObject);
        m_currentExhibitionObject = (Instantiate(exhibitionPrefab) as GameObject).transform;

    }

    public void ShowScreen()
    {
        // The null checks let ShowScreen run before GetAllHandler has created the markers.
        if(m_currentEventObject != null)
            m_currentEventObject.GetComponent<EventButtonInfo>().ShowEvent();
        if (m_currentExhibitionObject != null)
        {
            m_currentExhibitionObject.GetComponent<ExhibitionFightInfo>().ShowScreen(false);
        }
        if(m_specialEventObject != null)
            m_specialEventObject.GetComponent<SpecialEventButtonInfo>().ShowEvent();
    }

    public void EnableExhibionEvent(bool enable) {
        if (m_currentExhibitionObject != null) {
            m_currentExhibitionObject.GetComponent<ExhibitionFightInfo>().EnableExhibitionFight(enable);
        }
    }

    public void SetEventData(int node) {
        if (EventManager.Instance.IsEventAssigned == false) {
            EventManager.Instance.ReadWeekDaysEvents();
        }
        // Converts the 1-based node number to a zero-based list index.
        --node;
        // Event Data
        int maxNodes = (PlayerProgression.Instance.CurrentProgressionLevel - 1) / 5; // The node will go to minimum of 0 so make sure to minus 1
        if(node > maxNodes) { // Don't display events which are not reached
            node = maxNodes;
        }
        // Checked again because ReadWeekDaysEvents above may have just assigned an event.
        if (EventManager.Instance.IsEventAssigned) {
            m_currentEventObject.parent = m_eventNodes[node].transform;
            m_currentEventObject.localPosition = Vector3.zero;
            m_currentEventObject.localRotation = Quaternion.identity;
            // The texture is loaded from events_images using the current event fight's name.
            m_currentEventObject.GetComponent<Renderer>().material.mainTexture = Resources.Load("events_images/" + EventManager.Instance.CurrentEventFight) as Texture2D;
            EventManager.Instance.EventPositionY = m_eventNodes[node].localPosition.y;
        }
        // Exhibition Data
        m_currentExhibitionObject.parent = m_exhibitionNodes[node];
        m_currentExhibitionObject.localPosition = Vector3.zero;
        m_currentExhibitionObject.localRotation = Quaternion.identity;
        // Restriction Data
        int index = node / 3;
        m_restrictionGroup[index].parent = m_restrictedNodes[node];
        m_restrictionGroup[index].localPosition = Vector3.zero;
        m_restrictionGroup[index].localRotation = Quaternion.identity;
    }

    public void SetSpecialEventData(int node){
        --node;
        // Special Event Data
        int maxNodes = (PlayerProgression.Instance.CurrentProgressionLevel - 1) / 5;
        if (node > maxNodes) { // Don't display events which are not reached
            node = maxNodes;
        }
        m_specialEventObject.transform.parent = m_specialEventNodes[node].transform;
        m_specialEventObject.transform.localPosition = Vector3.zero;
        m_specialEventObject.transform.localRotation = Quaternion.identity;
    }

    public void CheckRestrictionEvents() {
        // Starts at -1 so the increment at i = 0 selects group 0.
        int index = -1;
        Vector3 position = new Vector3(-1.80f, 0, 0);
        for (int i = 0; i < m_restrictedFights.Count; ++i) {
            if (i % 3 == 0) {
                index++;
                position = new Vector3(-1.80f, 0, 0);
            }
            // Every fight node starts hidden and is shown only when the manager has fight data at
            // the same index.
            m_restrictedFights[i].gameObject.SetActive(false);
            // A new RestrictionNode component is added on each call; ActivateRestrictionNodes
            // later finds it with GetComponent.
            RestrictionNode node = m_restrictedFights[i].gameObject.AddComponent<RestrictionNode>();
            node.NodeNumber = i;
            if (i < m_restrictionNodeManager.FightsDataList.Count)
            {
                m_restrictedFights[i].gameObject.SetActive(true);
                node.SetBasicData(ref m_restrictionNodeManager);
                // Disables the node once its current fight count reaches that entry's total
                // fights.
                if (m_restrictionNodeManager.CurrentFightNumberList[i] >= m_restrictionNodeManager.FightsDataList[i].TotalFights)
                    node.DisableButton();
            }
            m_restrictedFights[i].parent = m_restrictionGroup[index];
            m_restrictedFights[i].localPosition = position;
            m_restrictedFights[i].localRotation = Quaternion.identity;
            // Within a group of three the positions come out as (-1.8, 0), (0, 0.5), (1.8, 0): x
            // steps by 1.8 and y toggles between 0 and 0.5, and both reset at each new group.
            position.x += 1.80f;
            position.y = (position.y == 0) ? position.y + 0.50f : 0.0f;
        }
    }

    /// <summary>
    /// Relies on CheckRestrictionEvents having already added the RestrictionNode components; only
    /// indices that have fight data are refreshed and rechecked against their total fights.
    /// </summary>
    public void ActivateRestrictionNodes() {
        for (int i = 0; i < m_restrictedFights.Count; ++i) {
            if (i < m_restrictionNodeManager.FightsDataList.Count) {
                RestrictionNode node = m_restrictedFights[i].GetComponent<RestrictionNode>();
                node.UpdateData(ref m_restrictionNodeManager);
                if(m_restrictionNodeManager.CurrentFightNumberList[i] >= m_restrictionNodeManager.FightsDataList[i].TotalFights)
                    node.DisableButton();
            }
        }
    }
    
    public void UpdateEventFightInfo() {
        // Does nothing if GetAllHandler has not yet created the event button.
        if(m_currentEventObject != null)
            m_currentEventObject.GetComponent<EventButtonInfo>().UpdateInfo();
    }
    #endregion
}
