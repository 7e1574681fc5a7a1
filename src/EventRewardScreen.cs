/*
 * Shows the reward ladder for the current event series: a regular event, a restriction fight or a
 * special event, chosen by Globals.FightCategory. The ladder has four blocks, and each block's
 * fight threshold and reward come from a comma-separated text resource. GetAllHandler binds the UI
 * and fills the static block table, and each ShowScreen rereads the file, redraws the bars and
 * tick marks, and sets the titles, the time left and the enter button. When the screen opens right
 * after a fight, a coroutine draws the earlier state, pauses, animates the newest progress and, on
 * a win that lands on a reward block, plays its animation and grants the reward. The buttons are
 * disabled on a win until the reward step ends, and HideScreen will not close the screen before
 * then.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventRewardScreen : PopupBase, IMenuScreen
{
    /// <summary>
    /// One ladder segment. The s_ fields hold the reward that will actually be granted, which
    /// FillDataInBlocks may have swapped for the alternate when the primary item is already owned.
    /// </summary>
    public class EventBlock
    {
        /// <summary>
        /// Key in eventBlocksDict, 1 to 4, matching the blockN child name under EventInfo/blocks.
        /// </summary>
        public int id;
        /// <summary>
        /// Filled from 0 to 1 by UpdateProgressLadder for the part of the series this block covers.
        /// </summary>
        public UIProgressBar progressBar;
        public UIButton btn_tick_mark;
        public SpriteText txt_reward_title;
        public SpriteText txt_reward_value;
        public SpriteText txt_fights_number;
        public UIButton btn_reward_icon;
        public UIButton btn_pro_icon;

        /// <summary>
        /// Compared against gems, gold, supportcard and robot when the block is drawn and when the
        /// reward is granted.
        /// </summary>
        public string s_rewardType;
        public string s_rewardValue;
        /// <summary>
        /// Used in place of the primary pair when a supportcard or robot reward is already owned.
        /// </summary>
        public string s_alternateRewardType;
        public string s_alternateRewardValue;
    }

    /// <summary>
    /// Backdrop button that closes the popup like m_closeButton. The two are disabled together
    /// while a won reward is presented.
    /// </summary>
    UIButton m_trans;
    UIButton m_closeButton;
    UIButton m_enterButton;

    SpriteText m_event_info_title;
    SpriteText m_time_left_text;
    SpriteText m_time_left_value;
    SpriteText m_event_info_description;

    /// <summary>
    /// Shown, together with m_getRobot, only in restriction mode when the required robot is not
    /// owned. It replaces the enter button.
    /// </summary>
    SpriteText m_restrictionRobotRequired;
    UIButton m_getRobot;


    /// <summary>
    /// Set by GrantReward when the XP from a won card or robot levels the player up. The
    /// congratulation popups read it to open LevelUpPopup and then clear it.
    /// </summary>
    public bool m_bIsLevelUp = false;
    /// <summary>
    /// Name of the last won card or robot, with robot names cut at the first underscore. The
    /// congratulation popups use it to build their text.
    /// </summary>
    public string m_reward = string.Empty;
    /// <summary>
    /// Analytics labels for the current category, set in ShowScreen. The delayed grant coroutine
    /// only runs after a yield, so by then ShowScreen has already set them.
    /// </summary>
    private string m_boughtByFightType = string.Empty;
    private string m_fightTypeReward = string.Empty;

    /// <summary>
    /// Seconds between the reward presentation steps. Update zeroes it on any touch, and the
    /// coroutine reassigns it only while it is nonzero, so after a touch the remaining waits last
    /// zero seconds.
    /// </summary>
    float m_waitTime = 1.0f;

    /// <summary>
    /// Static, so it is shared by all instances. GetAllHandler clears and refills it with keys 1 to
    /// 4, and the ladder methods index it directly by those keys.
    /// </summary>
    public static Dictionary<int, EventBlock> eventBlocksDict = new Dictionary<int, EventBlock>();

    /// <summary>
    /// Set outside this class before the screen is shown after a fight. ShowScreen reads it to
    /// choose the animated path and resets it at the end, so only the first show after a fight
    /// animates.
    /// </summary>
    public static bool isComingFromResultScreen = false;

    /// <summary>
    /// Set when a card or robot reward is granted, and cleared when a congratulation popup
    /// coroutine starts.
    /// </summary>
    public static bool IsPlayerWonReward { get; set; }

    /// <summary>
    /// Binding happens in Awake, so the block table and its data exist before the first ShowScreen.
    /// </summary>
    private void Awake()
    {
        base.Awake();
        GetAllHandler();
    }

    private void Start()
    {
        base.Start();
    }

    private void Update()
    {
        base.Update();

        // Any touch skips the remaining pauses of the reward presentation.
        if (Input.touchCount > 0)
        {
            m_waitTime = 0f;
        }
    }

    /// <summary>
    /// Finds labels and buttons by fixed child paths under EventInfo, and GetComponent on a missing
    /// path throws. It then wires the button delegates, rebuilds the four blocks from block1 to
    /// block4, and reads the current category's data file into them.
    /// </summary>
    public void GetAllHandler()
    {
        base.GetAllHandler();

        m_event_info_title = transform.Find("EventInfo/event_info_title").GetComponent<SpriteText>();
        m_time_left_text = transform.Find("EventInfo/time_left_text").GetComponent<SpriteText>();
        m_time_left_value = transform.Find("EventInfo/time_left_value").GetComponent<SpriteText>();
        m_event_info_description = transform.Find("EventInfo/event_info_description").GetComponent<SpriteText>();

        m_restrictionRobotRequired = transform.Find("EventInfo/restriction_robot_required").GetComponent<SpriteText>();

        m_trans = transform.Find("EventInfo/bg/trans").GetComponent<UIButton>();
        m_closeButton = transform.Find("EventInfo/bg/close_button").GetComponent<UIButton>();
        m_enterButton = transform.Find("EventInfo/enter_button").GetComponent<UIButton>();
        m_getRobot = transform.Find("EventInfo/get_robot").GetComponent<UIButton>();

        m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
        m_enterButton.SetValueChangedDelegate(EnterButtonDelegate);
        m_getRobot.SetValueChangedDelegate(GetRobotDelegate);

        // The table is static, so clearing it first drops blocks bound to another instance's
        // transforms.
        eventBlocksDict.Clear();

        for (int i = 1; i <= 4; i++)
        {
            EventBlock block = new EventBlock();
            string blockName = "EventInfo/blocks/block" + i;

            block.id = i;
            block.progressBar = transform.Find(blockName + "/EventProgressBar").GetComponent<UIProgressBar>();
            block.btn_tick_mark = transform.Find(blockName + "/tick_mark").GetComponent<UIButton>();
            block.txt_reward_title = transform.Find(blockName + "/reward_title").GetComponent<SpriteText>();
            block.txt_reward_value = transform.Find(blockName + "/reward_value").GetComponent<SpriteText>();
            block.txt_fights_number = transform.Find(blockName + "/fights_num_text").GetComponent<SpriteText>();
            block.btn_reward_icon = transform.Find(blockName + "/reward_icon").GetComponent<UIButton>();
            // The pro icon is a child of the reward icon, so deactivating the reward icon also
            // hides it.
            block.btn_pro_icon = transform.Find(blockName + "/reward_icon/pro_robot").GetComponent<UIButton>();

            if (!eventBlocksDict.ContainsKey(block.id))
            {
                eventBlocksDict.Add(block.id, block);
            }

            block = null;
        }

        // Needs the blocks bound above, because each file row writes into one of them.
        ReadDataFiles();
    }

    /// <summary>
    /// Resets the per-show state, then fills the screen from whichever manager the category
    /// selects. In each branch the file is reread before the ladder is drawn, because reading
    /// resets every bar to zero and writes the thresholds that UpdateProgressLadder parses.
    /// </summary>
    public void ShowScreen(bool immidiate = false)
    {
        base.ShowScreen(immidiate);

        // Clears the reward state so the congratulation and level-up flow starts fresh on every
        // show.
        IsPlayerWonReward = false;
        m_bIsLevelUp = false;
        m_reward = string.Empty;

        m_trans.controlIsEnabled = true;
        m_closeButton.controlIsEnabled = true;
        m_enterButton.gameObject.SetActive(true);

        m_restrictionRobotRequired.gameObject.SetActive(false);
        m_getRobot.gameObject.SetActive(false);

        // Reactivated on every show because the special event branch may hide it.
        eventBlocksDict[4].btn_reward_icon.gameObject.SetActive(true);

        if (Globals.FightCategory == eFightCategory.EVENT_FIGHT)
        {
            // The manager's level counts the next fight, so subtracting one gives the fights
            // completed. For example, level 1 gives 0 and the button reads enter, while level 4
            // gives 3 and it reads continue.
            int currentProgrssLevel = EventManager.Instance.CurrentEventFightLevel - 1;
            if (currentProgrssLevel >= 1)
            {
                m_enterButton.transform.Find("enter_button_text").GetComponent<SpriteText>().Text = GetTextById("continue_button_text");
            }
            else
            {
                m_enterButton.transform.Find("enter_button_text").GetComponent<SpriteText>().Text = GetTextById("enter_button_text");
            }


            m_event_info_title.Text = GetTextById("faction_event_text");
            m_event_info_description.Text = GetTextById("faction_event_description");

            m_time_left_text.Text = GetTextById("timeleft_text");
            // Returns the remaining time, which is passed as whole seconds to Utility.FormatTime.
            TimeSpan timeLeft = EventManager.Instance.UpdateAssignedEventStatus();
            m_time_left_value.Text = Utility.FormatTime((int)timeLeft.TotalSeconds).ToString();

            // Rereading resets the bars and tick marks, and checks the alternate rewards against
            // current ownership.
            ReadDataFromFile("data/events/" + EventManager.Instance.CurrentEventFileName);

            if (isComingFromResultScreen)
            {
                // The animated path draws, pauses and grants inside the coroutine. The plain path
                // below draws the current state at once, and its CheckAndGrantReward call returns
                // immediately because the flag is false.
                StartCoroutine(PresentRewardAnimatedWithDelay(currentProgrssLevel, EventManager.Instance.CurrentEventDataList.Count));
            }
            else
            {
                UpdateProgressLadder(isComingFromResultScreen, currentProgrssLevel, EventManager.Instance.CurrentEventDataList.Count);
                CheckAndGrantReward(isComingFromResultScreen, currentProgrssLevel);
            }
            m_boughtByFightType = "bought_by_factionevent_fight_reward";
            m_fightTypeReward = "faction_event_reward";
        }
        else if (Globals.FightCategory == eFightCategory.RESTRICTION_FIGHT)
        {
            // Restriction data is reached through the map screen's event handler, so this branch
            // needs MapScreenObject to be set.
            RestrictionModeManager restrictionFightManager = MenuControllerObject.MapScreenObject.EventHandler.RestrictionFightManager;
            string robotName = restrictionFightManager.ConditionList[Globals.SelectedRestrictionFight].RobotName;

            // Unlike the two event managers, this fight number is used as-is as the completed
            // count.
            int currentProgrssLevel = restrictionFightManager.GetCurrentFightNumber(Globals.SelectedRestrictionFight);
            if (currentProgrssLevel >= 1)
            {
                m_enterButton.transform.Find("enter_button_text").GetComponent<SpriteText>().Text = GetTextById("continue_button_text");
            }
            else
            {
                m_enterButton.transform.Find("enter_button_text").GetComponent<SpriteText>().Text = GetTextById("enter_button_text");
            }


            m_event_info_title.Text = GetTextById("restriction_event_text");
            m_event_info_description.Text = GetTextById("restriction_event_description");

            m_time_left_text.Text = GetTextById("restriction_fight_desc_" + robotName);
            m_time_left_value.Text = string.Empty;

            // The selection is zero-based while the files are numbered from one, so selection 0
            // reads restricted_fight_1.
            ReadDataFromFile("data/events/restricted_fight_" + (Globals.SelectedRestrictionFight + 1));

            // The series is as long as the node's fight file, as on the map node.
            int totalFights = restrictionFightManager.FightsDataList[Globals.SelectedRestrictionFight].TotalFights;
            if (isComingFromResultScreen)
            {
                StartCoroutine(PresentRewardAnimatedWithDelay(currentProgrssLevel, totalFights));
            }
            else
            {
                UpdateProgressLadder(isComingFromResultScreen, currentProgrssLevel, totalFights);
                CheckAndGrantReward(isComingFromResultScreen, currentProgrssLevel);
            }
            m_boughtByFightType = "bought_by_restriction_fight_reward";
            m_fightTypeReward = "restriction_event_reward";

            //if the required robot is not owned, offer a button to get it from the robot cards screen
            if (!UserData.Instance.OwnedRobots.Contains(robotName))
            {
                m_enterButton.gameObject.SetActive(false);
                m_restrictionRobotRequired.gameObject.SetActive(true);

                // The localized template receives the required robot's display name.
                m_restrictionRobotRequired.Text = string.Format(GetTextById("restriction_robot_required"), GetTextById("robot_name_" + robotName));

                m_getRobot.gameObject.SetActive(true);
            }

        }
        else if (Globals.FightCategory == eFightCategory.SPECIAL_EVENT_FIGHT)
        {
            // Same offset as the regular event: the manager's level minus one is the number of
            // fights done.
            int currentProgrssLevel = SpecialEventManager.Instance.CurrentEventFightLevel - 1;
            if (currentProgrssLevel >= 1)
            {
                m_enterButton.transform.Find("enter_button_text").GetComponent<SpriteText>().Text = GetTextById("continue_button_text");
            }
            else
            {
                m_enterButton.transform.Find("enter_button_text").GetComponent<SpriteText>().Text = GetTextById("enter_button_text");
            }


            m_event_info_title.Text = GetTextById("special_event_text");
            m_event_info_description.Text = GetTextById("special_event_description");

            m_time_left_text.Text = GetTextById("timeleft_text");
            TimeSpan timeLeft = SpecialEventManager.Instance.UpdateSpecialEvnetStatus();
            m_time_left_value.Text = Utility.FormatTime((int)timeLeft.TotalSeconds);

            ReadDataFromFile("data/events/" + SpecialEventManager.Instance.SpecialEvent.EventName);
            // In special events, block 4's reward icon is hidden unless the player owns the robot
            // named stag.
            if (!UserData.Instance.OwnedRobots.Contains("stag"))
            {
                eventBlocksDict[4].btn_reward_icon.gameObject.SetActive(false);
            }

            if (isComingFromResultScreen)
            {
                StartCoroutine(PresentRewardAnimatedWithDelay(currentProgrssLevel, SpecialEventManager.Instance.CurrentEventDataList.Count));
            }
            else
            {
                UpdateProgressLadder(isComingFromResultScreen, currentProgrssLevel, SpecialEventManager.Instance.CurrentEventDataList.Count);
                CheckAndGrantReward(isComingFromResultScreen, currentProgrssLevel);
            }
            m_boughtByFightType = "bought_by_specialevent_fight_reward";
            m_fightTypeReward = "special_event_reward";
        }


        // Cleared after use, so a later reopen from elsewhere shows the still ladder.
        isComingFromResultScreen = false;
    }

    /// <summary>
    /// Returns false without hiding while the close button is disabled, which happens during a won
    /// reward presentation. When it does hide, it also reshows the user data screen.
    /// </summary>
    public bool HideScreen(bool immidiate = false)
    {
        if (m_closeButton.controlIsEnabled)
        {
            base.HideScreen(immidiate);
            MenuControllerObject.UserDataScreenObject.ShowScreen(false);

            return true;
        }

        return false;
    }

    public void UpdateScreen()
    {
        base.UpdateScreen();
    }

    /// <summary>
    /// Returns an empty name after calling the base.
    /// </summary>
    public string BackScreenName()
    {
        base.BackScreenName();

        return string.Empty;
    }

    #region 

    /// <summary>
    /// Picks the same file per category as ShowScreen. For any other category no file is read, and
    /// the blocks keep whatever they held.
    /// </summary>
    private void ReadDataFiles()
    {
        if (Globals.FightCategory == eFightCategory.EVENT_FIGHT)
        {
            ReadDataFromFile("data/events/" + EventManager.Instance.CurrentEventFileName);
        }
        else if (Globals.FightCategory == eFightCategory.RESTRICTION_FIGHT)
        {
            ReadDataFromFile("data/events/restricted_fight_" + (Globals.SelectedRestrictionFight + 1));
        }
        else if (Globals.FightCategory == eFightCategory.SPECIAL_EVENT_FIGHT)
        {
            ReadDataFromFile("data/events/" + SpecialEventManager.Instance.SpecialEvent.EventName);
        }
    }

    /// <summary>
    /// Loads a TextAsset from Resources and parses one block per line. Lines containing # anywhere,
    /// and blank lines, are skipped. Each other line needs at least seven comma-separated fields:
    /// block, fight threshold, color, reward type, reward value, alternate type and alternate
    /// value. Fewer fields or non-integer numbers throw. Trimming each field also removes a
    /// trailing carriage return.
    /// </summary>
    private void ReadDataFromFile(string filePath)
    {
        TextAsset text = (TextAsset)Resources.Load(filePath);
        string[] lines = text.text.Split('\n');

        foreach (string line in lines)
        {
            if (line.Contains("#") || string.IsNullOrEmpty(line.Trim()))
            {
                continue;
            }

            string[] values = line.Split(',');
            int block_number;
            int no_of_fights;
            string block_color;
            string reward_type;
            string reward_value;
            string alternate_reward_type;
            string alternate_reward_value;

            block_number = int.Parse(values[0].Trim());
            no_of_fights = int.Parse(values[1].Trim());
            block_color = values[2].Trim();
            reward_type = values[3].Trim();
            reward_value = values[4].Trim();
            alternate_reward_type = values[5].Trim();
            alternate_reward_value = values[6].Trim();

            FillDataInBlocks(block_number, no_of_fights, block_color, reward_type, reward_value, alternate_reward_type, alternate_reward_value);
        }
    }

    /// <summary>
    /// Writes one parsed row into its block. Block numbers outside 1 to 4 are ignored.
    /// </summary>
    private void FillDataInBlocks(int block_number, int no_of_fights, string block_color, string reward_type, string reward_value, string alternate_reward_type, string alternate_reward_value)
    {
        if (eventBlocksDict.ContainsKey(block_number))
        {
            eventBlocksDict[block_number].s_rewardType = reward_type;
            eventBlocksDict[block_number].s_rewardValue = reward_value;
            eventBlocksDict[block_number].s_alternateRewardType = alternate_reward_type;
            eventBlocksDict[block_number].s_alternateRewardValue = alternate_reward_value;

            int currentProgrsslevel = 0;
            if (Globals.FightCategory == eFightCategory.EVENT_FIGHT)
            {
                currentProgrsslevel = EventManager.Instance.CurrentEventFightLevel - 1;
            }
            else if (Globals.FightCategory == eFightCategory.RESTRICTION_FIGHT)
            {
                if (MenuControllerObject.MapScreenObject != null)
                {
                    RestrictionModeManager restrictionFightManager = MenuControllerObject.MapScreenObject.EventHandler.RestrictionFightManager;
                    currentProgrsslevel = restrictionFightManager.GetCurrentFightNumber(Globals.SelectedRestrictionFight);
                }
            }
            else if (Globals.FightCategory == eFightCategory.SPECIAL_EVENT_FIGHT)
            {
                currentProgrsslevel = SpecialEventManager.Instance.CurrentEventFightLevel - 1;
            }

            // Swaps in the alternate reward when the primary card or robot is already owned. The
            // ownership test uses the primary value from the file.
            switch (eventBlocksDict[block_number].s_rewardType)
            {
                case "supportcard":
                    if (SupportCardManager.Instance.ContainsCard(reward_value))
                    {
                        eventBlocksDict[block_number].s_rewardType = eventBlocksDict[block_number].s_alternateRewardType;
                        eventBlocksDict[block_number].s_rewardValue = eventBlocksDict[block_number].s_alternateRewardValue;
                    }
                    break;

                case "robot":
                    if (UserData.Instance.OwnedRobots.Contains(reward_value))
                    {
                        eventBlocksDict[block_number].s_rewardType = eventBlocksDict[block_number].s_alternateRewardType;
                        eventBlocksDict[block_number].s_rewardValue = eventBlocksDict[block_number].s_alternateRewardValue;
                    }
                    break;
            }

            // Each read empties the bar and hides the tick, so the ladder has to be redrawn
            // afterwards.
            eventBlocksDict[block_number].progressBar.Value = 0f;
            eventBlocksDict[block_number].btn_tick_mark.GetComponent<Renderer>().enabled = false;

            eventBlocksDict[block_number].txt_reward_title.Text = GetTextById("reward_text");
            // This label also stores the threshold: UpdateProgressLadder parses it back to decide
            // which tick marks to show.
            eventBlocksDict[block_number].txt_fights_number.Text = no_of_fights.ToString();
            eventBlocksDict[block_number].btn_pro_icon.gameObject.SetActive(false);
            // For any reward type other than these four, the value label and icon keep what the
            // previous read left.
            switch (eventBlocksDict[block_number].s_rewardType)
            {
                case "gems":
                    eventBlocksDict[block_number].txt_reward_value.Text = string.Format("{0} {1}", eventBlocksDict[block_number].s_rewardValue, GetTextById("gems_shop_title"));
                    eventBlocksDict[block_number].btn_reward_icon.GetComponent<Renderer>().material.mainTexture = Resources.Load("event_reward/gem_event_reward") as Texture;
                    eventBlocksDict[block_number].btn_reward_icon.GetComponent<Renderer>().material.SetTexture("_AlphaTex", Resources.Load("event_reward/gem_event_reward_Alpha") as Texture);

                    break;
                case "gold":
                    eventBlocksDict[block_number].txt_reward_value.Text = string.Format("{0} {1}", eventBlocksDict[block_number].s_rewardValue, GetTextById("Gold_heading"));
                    eventBlocksDict[block_number].btn_reward_icon.GetComponent<Renderer>().material.mainTexture = Resources.Load("event_reward/gold_event_reward") as Texture;
                    eventBlocksDict[block_number].btn_reward_icon.GetComponent<Renderer>().material.SetTexture("_AlphaTex", Resources.Load("event_reward/gold_event_reward_Alpha") as Texture);

                    break;
                case "supportcard":
                    eventBlocksDict[block_number].txt_reward_value.Text = GetTextById("supportcard_name_" + eventBlocksDict[block_number].s_rewardValue);
                    eventBlocksDict[block_number].btn_reward_icon.GetComponent<Renderer>().material.mainTexture = Resources.Load("support_cards/" + eventBlocksDict[block_number].s_rewardValue) as Texture;
                    eventBlocksDict[block_number].btn_reward_icon.GetComponent<Renderer>().material.SetTexture("_AlphaTex", Resources.Load("support_cards/" + eventBlocksDict[block_number].s_rewardValue + "_Alpha") as Texture);

                    break;
                case "robot":
                    eventBlocksDict[block_number].txt_reward_value.Text = GetTextById("robot_name_" + eventBlocksDict[block_number].s_rewardValue);
                    eventBlocksDict[block_number].btn_reward_icon.GetComponent<Renderer>().material.mainTexture = Resources.Load("menu_prefabs/robot_card/" + eventBlocksDict[block_number].s_rewardValue) as Texture;
                    eventBlocksDict[block_number].btn_reward_icon.GetComponent<Renderer>().material.SetTexture("_AlphaTex", Resources.Load("menu_prefabs/robot_card/" + eventBlocksDict[block_number].s_rewardValue + "_Alpha") as Texture);

                    // Robot values containing _se show the pro badge.
                    if (eventBlocksDict[block_number].s_rewardValue.Contains("_se"))
                    {
                        eventBlocksDict[block_number].btn_pro_icon.gameObject.SetActive(true);
                    }

                    break;
            }


            // The block's tick and icon are for display only and do not respond to input.
            eventBlocksDict[block_number].btn_tick_mark.controlIsEnabled = false;
            eventBlocksDict[block_number].btn_reward_icon.controlIsEnabled = false;
        }

    }

    /// <summary>
    /// On a win, the ladder is first drawn at the level before this fight and the buttons are
    /// disabled. After m_waitTime the current level is drawn with the blink, and after a further
    /// wait CheckAndGrantReward runs. On a loss there is no first pause, and both draws use the
    /// current level.
    /// </summary>
    IEnumerator PresentRewardAnimatedWithDelay(int currentProgresssedLevel, int totalLevels)
    {
        if (Globals.FightResult == eFightResult.WIN)
        {
            UpdateProgressLadder(false, currentProgresssedLevel - 1, totalLevels);
            // Passes false to the user data screen's ButtonsControl. The reward step later passes
            // true.
            MenuControllerObject.UserDataScreenObject.ButtonsControl(false);
        }
        else
        {
            UpdateProgressLadder(false, currentProgresssedLevel, totalLevels);
        }

        // Sets the first pause to one second unless a touch has already zeroed it.
        if (m_waitTime != 0f)
        {
            m_waitTime = 1f;
        }

        if (Globals.FightResult == eFightResult.WIN)
        {
            m_trans.controlIsEnabled = false;
            m_closeButton.controlIsEnabled = false;
            m_enterButton.gameObject.SetActive(false);

            yield return new WaitForSeconds(m_waitTime);
        }

        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");

        if (m_waitTime != 0f)
        {
            m_waitTime = 0.5f;
        }

        // Passing true makes the partial block blink instead of being set directly, and leaves the
        // tick marks as the first draw left them.
        UpdateProgressLadder(true, currentProgresssedLevel, totalLevels);
        yield return new WaitForSeconds(m_waitTime);

        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");

        CheckAndGrantReward(true, currentProgresssedLevel);
    }

    /// <summary>
    /// Turns completed fights into four equal segments: level divided by total, times 4, says how
    /// many blocks are full. Example: 7 of 20 fights gives 0.35 * 4 = 1.4, so block 1 is full and
    /// block 2 is set to 0.4. Zero or negative levels change nothing, and a value above 4 matches
    /// no branch.
    /// </summary>
    private void UpdateProgressLadder(bool ComingFromResultScreen, int currentProgressLevel, int totalLevels)
    {
        if (currentProgressLevel <= 0)
            return;

        // decimal.Divide avoids integer truncation. The total must be nonzero here, because
        // dividing by decimal zero throws.
        float singleBlockValue = (float)(decimal.Divide(currentProgressLevel, totalLevels));
        float evaluatedProgressBarValue = singleBlockValue * (float)4;

        for (int i = 1; i <= 4; i++)
        {
            // Thresholds come from the label text written by FillDataInBlocks, so the data file
            // must be read first or the parse fails.
            int fightNumber = int.Parse(eventBlocksDict[i].txt_fights_number.Text);
            if (currentProgressLevel >= fightNumber)
            {
                // Tick marks are set here only on the plain path. The animated path reveals the
                // newest one through ShowTickMark.
                if (!ComingFromResultScreen) // Initially
                {
                    eventBlocksDict[i].btn_tick_mark.GetComponent<Renderer>().enabled = true;
                }
            }
        }

        if (evaluatedProgressBarValue <= 1f)
        {
            if (!ComingFromResultScreen) // Initially
            {
                eventBlocksDict[1].progressBar.Value = evaluatedProgressBarValue;
            }
            else //coming from result screen
            {
                StartCoroutine(ProgressBarBlinking(1, evaluatedProgressBarValue));
            }
        }
        else if (evaluatedProgressBarValue <= 2f)
        {
            // Earlier blocks are filled at once in both modes; only the partial block blinks.
            eventBlocksDict[1].progressBar.Value = 1f;

            if (!ComingFromResultScreen) // Initially
            {
                eventBlocksDict[2].progressBar.Value = evaluatedProgressBarValue - 1f;
            }
            else //coming from result screen
            {
                StartCoroutine(ProgressBarBlinking(2, evaluatedProgressBarValue - 1f));
            }
        }
        else if (evaluatedProgressBarValue <= 3f)
        {
            eventBlocksDict[1].progressBar.Value = 1f;
            eventBlocksDict[2].progressBar.Value = 1f;

            if (!ComingFromResultScreen) // Initially
            {
                eventBlocksDict[3].progressBar.Value = evaluatedProgressBarValue - 2f;
            }
            else //coming from result screen
            {
                StartCoroutine(ProgressBarBlinking(3, evaluatedProgressBarValue - 2f));
            }
        }
        else if (evaluatedProgressBarValue <= 4f)
        {
            eventBlocksDict[1].progressBar.Value = 1f;
            eventBlocksDict[2].progressBar.Value = 1f;
            eventBlocksDict[3].progressBar.Value = 1f;
            if (!ComingFromResultScreen) // Initially
            {
                eventBlocksDict[4].progressBar.Value = evaluatedProgressBarValue - 3f;
            }
            else //coming from result screen
            {
                StartCoroutine(ProgressBarBlinking(4, evaluatedProgressBarValue - 3f));
            }
        }
    }

    /// <summary>
    /// Waits for the length of the reward icon's animation clip, so the tick appears as the
    /// animation ends. The icon needs an Animation component that has a clip.
    /// </summary>
    IEnumerator ShowTickMark(int index)
    {
        yield return new WaitForSeconds(eventBlocksDict[index].btn_reward_icon.gameObject.GetComponent<Animation>().clip.length);
        eventBlocksDict[index].btn_tick_mark.GetComponent<Renderer>().enabled = true;
    }

    /// <summary>
    /// Acts only on a win. It alternates the bar between value and value minus 0.2 in 0.2 second
    /// steps and ends on value, about 0.8 seconds in all. On a loss the bar keeps the value from
    /// the earlier plain draw.
    /// </summary>
    IEnumerator ProgressBarBlinking(int index, float value)
    {
        if (Globals.FightResult == eFightResult.WIN)
        {

            eventBlocksDict[index].progressBar.Value = value;
            yield return new WaitForSeconds(.2f);
            eventBlocksDict[index].progressBar.Value = value - 0.2f;
            yield return new WaitForSeconds(.2f);
            eventBlocksDict[index].progressBar.Value = value;
            yield return new WaitForSeconds(.2f);
            eventBlocksDict[index].progressBar.Value = value - 0.2f;
            yield return new WaitForSeconds(.2f);
            eventBlocksDict[index].progressBar.Value = value;
        }
    }
    /// <summary>
    /// After a win, it asks the menu controller for its rating, upgrade, research or buy
    /// suggestion. After a loss, it shows a hint only when the shared counter has reached zero,
    /// then sets the counter to 3. Every call lowers the counter by one, wins included. Starting
    /// from 0, a loss shows a hint and leaves 2, and the next two calls bring it back to 0.
    /// </summary>
    void NPCNotifaction()
    {
        RobotInfo robotInfo = new RobotInfo(MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].OpponentRobotName);

        if (Globals.FightResult == eFightResult.WIN)
        {
            MenuControllerObject.ShowRateUpgradeResearchBuySuggestion();
        }
        else
        {
            if (Globals.OnLoseUpdradeBuyResearchAFterCount <= 0)
            {
                Globals.OnLoseUpdradeBuyResearchAFterCount = 3;

                string realmoneyUpgradeResearchKey;

                // A fully upgraded robot gets a support card hint, but only if the controller
                // finds a low-priced card. Otherwise the player gets an upgrade hint.
                if (UserData.Instance.SelectedRobot.IsFullyUpgraded)
                {
                    // show support cards
                    SupportCardData cardData = MenuControllerObject.CheckLowPriceSupportCard();
                    if (cardData != null)
                    {
                        SupportCardsScreen.SelectedCardName = cardData.CardName;
                        // Random.Range with int bounds excludes the maximum, so the key ends in 1
                        // or 2.
                        realmoneyUpgradeResearchKey = "buy_support_card_hint" + UnityEngine.Random.Range(1, 3).ToString();
                        NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById(realmoneyUpgradeResearchKey), InfoBubble.eCallOfAction.Research, null);
                    }
                }
                else
                {
                    // show upgrade button
                    realmoneyUpgradeResearchKey = "upgrade_hint" + UnityEngine.Random.Range(1, 3).ToString();
                    NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById(realmoneyUpgradeResearchKey), InfoBubble.eCallOfAction.Upgrade, null);
                }
            }
        }
        Globals.OnLoseUpdradeBuyResearchAFterCount--;
    }

    /// <summary>
    /// Runs only on the animated path with at least one fight done. A level that is a multiple of
    /// five maps to a block; for example, level 10 gives block 2, and only quotients 1 to 4 find a
    /// block. On a win, the block animates, its tick appears after the clip, and the reward is
    /// granted after the clip plus half a second. On a loss, the tick shows at once.
    /// </summary>
    void CheckAndGrantReward(bool ComingFromResultScreen, int currentProgressLevel)
    {
        if (!ComingFromResultScreen)
            return;

        if (currentProgressLevel <= 0)
            return;

        if (currentProgressLevel % 5 == 0)
        {
            int block_id = currentProgressLevel / 5;
            if (eventBlocksDict.ContainsKey(block_id))
            {
                if (Globals.FightResult == eFightResult.WIN)
                {
                    eventBlocksDict[block_id].btn_reward_icon.gameObject.GetComponent<Animation>().Play();

                    eventBlocksDict[block_id].progressBar.gameObject.GetComponent<Animation>().Play();
                    StartCoroutine(ShowTickMark(block_id));

                    StartCoroutine(GrantRewardAfterAnimation(block_id));
                }
                else
                {
                    eventBlocksDict[block_id].btn_tick_mark.GetComponent<Renderer>().enabled = true;
                    NPCNotifaction();
                }
            }
        }
        else
        {
            // Re-enables what PresentRewardAnimatedWithDelay disabled on a win, because no grant
            // will follow.
            m_trans.controlIsEnabled = true;
            m_closeButton.controlIsEnabled = true;
            m_enterButton.gameObject.SetActive(true);
            MenuControllerObject.UserDataScreenObject.ButtonsControl(true);

            NPCNotifaction();
        }
    }

    /// <summary>
    /// The buttons come back only after GrantReward has run, so the popup cannot be closed before
    /// the reward is applied.
    /// </summary>
    IEnumerator GrantRewardAfterAnimation(int block_id)
    {
        yield return new WaitForSeconds(eventBlocksDict[block_id].btn_reward_icon.gameObject.GetComponent<Animation>().clip.length + 0.5f);

        GrantReward(eventBlocksDict[block_id].s_rewardType, eventBlocksDict[block_id].s_rewardValue);
        m_trans.controlIsEnabled = true;
        m_closeButton.controlIsEnabled = true;
        m_enterButton.gameObject.SetActive(true);
        MenuControllerObject.UserDataScreenObject.ButtonsControl(true);
    }

    /// <summary>
    /// Posts analytics for the reward, then applies it. Gems and gold values must parse as
    /// integers, or int.Parse throws. Card and robot rewards set IsPlayerWonReward, add XP, record
    /// m_reward and open the matching menu screen.
    /// </summary>
    public void GrantReward(string rewardType, string rewardValue)
    {
        if (rewardType == "gems")
        {
            // The node label pads the progression level to three digits, so level 7 becomes
            // league_node_007.
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("event_reward_analysis_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), rewardType, rewardType, int.Parse(rewardValue));
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_earned_v2", "gems", m_fightTypeReward, int.Parse(rewardValue));

            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GEMS", int.Parse(rewardValue), "GEMS", m_fightTypeReward);
        }
        else if (rewardType == "gold")
        {
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", m_fightTypeReward, int.Parse(rewardValue));

            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", int.Parse(rewardValue), "GOLD", m_fightTypeReward);
        }
        else
        {
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", rewardType, rewardValue, m_boughtByFightType, 0);
        }

        switch (rewardType)
        {
            case "gems":
                MenuController.GrantGems(int.Parse(rewardValue));
                MenuControllerObject.UserDataScreenObject.UpdateScreen();
                break;
            case "gold":
                UserData.Instance.BalanceCurrency.AddGold(int.Parse(rewardValue));
                MenuControllerObject.UserDataScreenObject.UpdateScreen();
                break;
            case "supportcard":
                IsPlayerWonReward = true;
                SupportCardManager.Instance.OwnCardInRealMoney(rewardValue);
                SupportCardManager.Instance.SelectedSupportCard = rewardValue;
                m_reward = rewardValue;
                // AddCurrentXP returning true marks a level up, which the congratulation popup
                // turns into LevelUpPopup.
                if (XPManager.Instance.AddCurrentXP(m_reward, true))
                {
                    m_bIsLevelUp = true;
                }
                MenuControllerObject.ShowMenuScreen("SupportCardsScreen");
                break;
            case "robot":
                IsPlayerWonReward = true;
                // Only robots known to RobotDataReader are granted.
                if (RobotDataReader.Instance.IsRobotInList(rewardValue))
                {
                    // Stores a flag under the robot's name plus _reward.
                    CustomPlayerPref.SetInt(rewardValue + "_reward", 1);
                    UserData.Instance.OwnRobotInRealMoney(rewardValue, false);
                    UserData.Instance.ClickedRobotName = rewardValue;

                    string reward = rewardValue;
                    // m_reward keeps only the part before the first underscore, so abc_se becomes
                    // abc. That shorter name is used for XP and for the popup text.
                    if (reward.Contains("_"))
                    {
                        reward = reward.Substring(0, reward.IndexOf('_'));
                    }

                    m_reward = reward;
                    if (XPManager.Instance.AddCurrentXP(m_reward, true))
                    {
                        m_bIsLevelUp = true;
                    }
                    MenuControllerObject.ShowMenuScreen("RobotCardsScreen");
                }
                break;
        }

        // The saved pending-reward keys are deleted whatever the reward type.
        CustomPlayerPref.DeleteKey("EventRewardType");
        CustomPlayerPref.DeleteKey("EventRewardValue");
    }

    /// <summary>
    /// Clears IsPlayerWonReward at once, waits half a second, then shows a confirm popup naming the
    /// won card. Its callback plays a tap sound, opens LevelUpPopup if the grant levelled the
    /// player up, and clears both reward fields.
    /// </summary>
    public IEnumerator ShowSCCongratulationPopup()
    {
        IsPlayerWonReward = false;
        yield return new WaitForSeconds(0.5f);

        GenericPopup.ShowPopup(GetTextById("congratulation_heading"), string.Format(GetTextById("reward_won_robot_msg"), GetTextById("supportcard_name_" + m_reward)), string.Empty,
            GetTextById("ok_text"), GenericPopup.PopupType.Confirm,
            delegate(string status)
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                if (m_bIsLevelUp)
                {
                    MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
                }
                m_reward = string.Empty;
                m_bIsLevelUp = false;
            }, false);
    }

    public IEnumerator ShowRobotCongratulationPopup()
    {
        IsPlayerWonReward = false;
        yield return new WaitForSeconds(0.5f);
        // Outside special events the message gets PRO appended; special events use the plain robot
        // name.
        string robotName = string.Format(GetTextById("reward_won_robot_msg"), GetTextById("robot_name_" + m_reward)) + " PRO";
        if (Globals.FightCategory == eFightCategory.SPECIAL_EVENT_FIGHT)
        {
            robotName = string.Format(GetTextById("reward_won_robot_msg"), GetTextById("robot_name_" + m_reward));
        }
        GenericPopup.ShowPopup(GetTextById("congratulation_heading"),
         robotName, string.Empty,
            GetTextById("ok_text"), GenericPopup.PopupType.Confirm,
            delegate(string status)
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                if (m_bIsLevelUp)
                {
                    MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
                }
                m_reward = string.Empty;
                m_bIsLevelUp = false;
            }, false);
    }

    #endregion

    /// <summary>
    /// Both close buttons share this handler, which closes the screen through the menu controller's
    /// HidePopupScreen.
    /// </summary>
    private void CloseButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");

        MenuControllerObject.HidePopupScreen();
    }

    /// <summary>
    /// Opens the category's fight popup while the series has fights left; otherwise it just closes.
    /// </summary>
    private void EnterButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");

        if (Globals.FightCategory == eFightCategory.EVENT_FIGHT)
        {
            if (EventManager.Instance.IsEventAssigned && !EventManager.Instance.IsAllFightCompletes)
            {
                MenuControllerObject.ShowPopupScreen("EventFightPopup");
            }
            else
            {
                MenuControllerObject.HidePopupScreen();
            }
        }
        else if (Globals.FightCategory == eFightCategory.RESTRICTION_FIGHT)
        {
            RestrictionModeManager restrictionFightManager = MenuControllerObject.MapScreenObject.EventHandler.RestrictionFightManager;
            string robotName = restrictionFightManager.ConditionList[Globals.SelectedRestrictionFight].RobotName;
            // Selects the robot the restriction requires, whichever way the branch below goes.
            if (UserData.Instance.SelectedRobotName != robotName)
            {
                UserData.Instance.SelectedRobotName = robotName;
            }
            // Below the node's fight count the series continues; once all are fought it is
            // complete and the popup just closes.
            if (restrictionFightManager.GetCurrentFightNumber(Globals.SelectedRestrictionFight) < restrictionFightManager.FightsDataList[Globals.SelectedRestrictionFight].TotalFights)
            {
                MenuControllerObject.ShowPopupScreen("RestrictionFightPopUp");
            }
            else
            {
                MenuControllerObject.HidePopupScreen();
            }

        }
        else if (Globals.FightCategory == eFightCategory.SPECIAL_EVENT_FIGHT)
        {
            if (!SpecialEventManager.Instance.IsEventFinish)
            {
                MenuControllerObject.ShowPopupScreen("SpecialEventFightPopup");
            }
            else
            {
                MenuControllerObject.HidePopupScreen();
            }
        }
    }

    /// <summary>
    /// Opens the robot cards screen on the restriction's required robot. It backs the get robot
    /// button, which is shown only when that robot is not owned.
    /// </summary>
    private void GetRobotDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");

        RestrictionModeManager restrictionFightManager = MenuControllerObject.MapScreenObject.EventHandler.RestrictionFightManager;
        string robotName = restrictionFightManager.ConditionList[Globals.SelectedRestrictionFight].RobotName;
        UserData.Instance.ClickedRobotName = robotName;

        MenuControllerObject.ShowMenuScreen("RobotCardsScreen");
    }
}
