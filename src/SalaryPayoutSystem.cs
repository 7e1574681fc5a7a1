/*
 * Tracks a salary that builds up over time at an hourly rate until it reaches a storage cap, plus
 * two ladders of missions that raise the rate and the cap. The lazily created singleton loads both
 * mission tables from text resources. It then replays the saved upgrade counts to rebuild the
 * current rate and cap from their base values. Salary is worked out when it is read: the
 * SalaryAccumulated getter turns the time since the saved timestamp into salary, clamps it to the
 * cap and saves both values, so the fullness and time-to-full properties all run through it.
 * Completion checks move a separate "completed" index on each ladder and count pending payouts,
 * and upgrades apply each mission's increment.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SalaryPayoutSystem {
    /// <summary>
    /// Saved data is stored under these key strings, so changing any of them makes existing
    /// progress unreadable.
    /// </summary>
    private const string Key_SalaryGenerationRateMissionIndex = "SalaryGenerationRateMissionIndex";
    private const string Key_SalaryStorageCapacityMissionIndex = "SalaryStorageCapacityMissionIndex";
    private const string Key_SalaryGenerationRateCompletedMissionIndex = "SalaryGenerationCompletedRateMissionIndex";
    private const string Key_SalaryStorageCapacityCompletedMissionIndex = "SalaryStorageCapacityCompletedMissionIndex";
    private const string Key_SalaryAccumulated = "SalaryAccumulated";
    private const string Key_LastSalaryAccumulateTime = "LastSalaryAccumulateTime";
    private const string Key_RemainingPayoutToCollect = "RemainingMissionToCollect";

    /// <summary>
    /// Holds 0 until the instance has been built, because ReadData sets it to the number of rows in
    /// the rate table.
    /// </summary>
    public static int MAX_RATE_MISSIONS = 0;
    /// <summary>
    /// Set by ReadData to the number of rows in the capacity table.
    /// </summary>
    public static int MAX_CAPACITY_MISSIONS;

    private static SalaryPayoutSystem m_salaryPayoutsystemInstance;

    /// <summary>
    /// One row of a mission table. ConditionValue is the threshold the completion checks compare
    /// against: the star total for rate missions and Globals.TotalUpgradeCount for capacity
    /// missions. IncrementValue is added to the rate or cap when the mission is applied, and
    /// SkipPrice is read from the third column.
    /// </summary>
    public class MissionData {
        public MissionData() {
        }

        public int ConditionValue { get; set; }

        public int IncrementValue { get; set; }

        public int SkipPrice { get; set; }
    }

    private int m_iGenerationRate;
    private int m_iStorageCapacity;

    /// <summary>
    /// Number of missions whose condition has been met but whose reward is still pending; the
    /// setter saves it.
    /// </summary>
    private int m_iRemainingPayoutToCollect;

    /// <summary>
    /// Number of missions already applied on each ladder, which is also the index of the next
    /// mission to apply.
    /// </summary>
    private int m_iGenerationRateMissionIndex;
    private int m_iStorageCapacityMissionIndex;

    /// <summary>
    /// Number of missions whose condition has been met. The constructor keeps this at least equal
    /// to the applied index.
    /// </summary>
    private int m_iGenerationRateCompletedMissionIndex;
    private int m_iStorageCapacityCompletedMissionIndex;

    private int m_iSalaryAccumulated;
    private DateTime m_lastSalaryAccumulateTime;


    /// <summary>
    /// These flags are not saved, so each dialogue can show again after a restart.
    /// </summary>
    private bool m_isPayoutDialogueShown;
    private bool m_isMissionCompletionDialogueShown;

    private List<MissionData> m_generationRateMissionData = new List<MissionData>();
    private List<MissionData> m_storageCapacityMissionData = new List<MissionData>();

    /// <summary>
    /// The order matters here. ReadData must run before the clamps because it sets the MAX values
    /// the clamps use, and it also sets the base rate and cap. The loops then add one increment for
    /// each applied mission. For example, a base rate of 100, increments of 20 and 30, and a saved
    /// index of 2 give a rate of 150.
    /// </summary>
    private SalaryPayoutSystem() {
        m_iRemainingPayoutToCollect = CustomPlayerPref.GetInt(Key_RemainingPayoutToCollect, 0);

        ReadData();

        // The clamp keeps the replay loops below inside the bounds of the list, even if the saved
        // index is larger than the table.
        m_iGenerationRateMissionIndex = Mathf.Clamp(CustomPlayerPref.GetInt(Key_SalaryGenerationRateMissionIndex, 0), 0, MAX_RATE_MISSIONS);
        m_iStorageCapacityMissionIndex = Mathf.Clamp(CustomPlayerPref.GetInt(Key_SalaryStorageCapacityMissionIndex, 0), 0, MAX_CAPACITY_MISSIONS);

        for (int i = 0; i < m_iGenerationRateMissionIndex; i++) {
            GererationRate += m_generationRateMissionData[i].IncrementValue;
        }

        for (int i = 0; i < m_iStorageCapacityMissionIndex; i++) {
            StorageCapacity += m_storageCapacityMissionData[i].IncrementValue;
        }

        m_iGenerationRateCompletedMissionIndex = CustomPlayerPref.GetInt(Key_SalaryGenerationRateCompletedMissionIndex, 0);

        // An applied mission also counts as completed, so the completed index cannot fall behind
        // the applied one.
        if (m_iGenerationRateCompletedMissionIndex < m_iGenerationRateMissionIndex) {
            m_iGenerationRateCompletedMissionIndex = m_iGenerationRateMissionIndex;
        }

        m_iStorageCapacityCompletedMissionIndex = CustomPlayerPref.GetInt(Key_SalaryStorageCapacityCompletedMissionIndex, 0);

        if (m_iStorageCapacityCompletedMissionIndex < m_iStorageCapacityMissionIndex) {
            m_iStorageCapacityCompletedMissionIndex = m_iStorageCapacityMissionIndex;
        }

        // When both ladders have no completed-but-unapplied missions, any saved pending count is
        // stale and is cleared. Otherwise the saved count is kept.
        if (m_iGenerationRateCompletedMissionIndex == m_iGenerationRateMissionIndex && m_iStorageCapacityCompletedMissionIndex == m_iStorageCapacityMissionIndex) {
            RemainingPayoutToCollect = 0;
        }
    }

    /// <summary>
    /// The rate file starts with the base rate on its first line and the base cap on its second;
    /// every later line is "condition,increment,skipPrice". The capacity file has no header lines.
    /// Trim removes a trailing '\r', and lines with fewer than two fields, such as blank ones, are
    /// skipped. Rows are appended to the lists, so the lists assume this runs once.
    /// </summary>
    private void ReadData() {
        TextAsset bindata = (TextAsset) Resources.Load("data/salary_capacity/gold_generation", typeof(TextAsset));
        string[] data = bindata.text.Split(new char[] {'\n'});
        int start_indx = 0;

        // Both values are still 0 when this runs from the constructor, so the base values from the
        // file are always taken there.
        if (GererationRate == 0)
            GererationRate = Convert.ToInt32(data[start_indx]);

        start_indx++;

        if (StorageCapacity == 0)
            StorageCapacity = Convert.ToInt32(data[start_indx]);

        start_indx++;

        for (int i = start_indx; i < data.Length; i++) {
            string[] row_data = data[i].Trim().Split(new char[] {','});

            if (row_data.Length > 1) {
                MissionData missionData = new MissionData();

                missionData.ConditionValue = Convert.ToInt32(row_data[0]);
                missionData.IncrementValue = Convert.ToInt32(row_data[1]);
                missionData.SkipPrice = Convert.ToInt32(row_data[2]);

                m_generationRateMissionData.Add(missionData);
            }
        }

        MAX_RATE_MISSIONS = m_generationRateMissionData.Count;

        bindata = (TextAsset) Resources.Load("data/salary_capacity/gold_capacity", typeof(TextAsset));
        data = bindata.text.Split(new char[] {'\n'});

        for (int i = 0; i < data.Length; i++) {
            string[] row_data = data[i].Trim().Split(new char[] {','});

            if (row_data.Length > 1) {
                MissionData missionData = new MissionData();

                missionData.ConditionValue = Convert.ToInt32(row_data[0]);
                missionData.IncrementValue = Convert.ToInt32(row_data[1]);
                missionData.SkipPrice = Convert.ToInt32(row_data[2]);

                m_storageCapacityMissionData.Add(missionData);
            }
        }

        MAX_CAPACITY_MISSIONS = m_storageCapacityMissionData.Count;
    }

    /// <summary>
    /// The first access builds the instance, which loads both resources and reads the saved state.
    /// </summary>
    public static SalaryPayoutSystem Instance {
        get {
            if (m_salaryPayoutsystemInstance == null) {
                m_salaryPayoutsystemInstance = new SalaryPayoutSystem();
            }

            return m_salaryPayoutsystemInstance;
        }
    }

    /// <summary>
    /// Setting this to 0 re-arms the mission-completion dialogue for the next batch of pending
    /// missions.
    /// </summary>
    public int RemainingPayoutToCollect {
        get {
            return m_iRemainingPayoutToCollect;
        }

        set {
            m_iRemainingPayoutToCollect = value;
            CustomPlayerPref.SetInt(Key_RemainingPayoutToCollect, m_iRemainingPayoutToCollect);

            if (m_iRemainingPayoutToCollect == 0)
                m_isMissionCompletionDialogueShown = false;
        }
    }

    public int GererationRate {
        get {
            return m_iGenerationRate;
        }

        set {
            m_iGenerationRate = value;
        }
    }

    public int StorageCapacity {
        get {
            return m_iStorageCapacity;
        }

        set {
            m_iStorageCapacity = value;
        }
    }

    public int GenerationRateMissionIndex {
        get {
            return m_iGenerationRateMissionIndex;
        }
    }

    public int StorageCapacityMissionIndex {
        get {
            return m_iStorageCapacityMissionIndex;
        }
    }

    /// <summary>
    /// This is the next mission to apply. It is only valid while GenerationRateMissionIndex &lt;
    /// MAX_RATE_MISSIONS.
    /// </summary>
    public MissionData GenerationRateMissionData {
        get {
            return m_generationRateMissionData[m_iGenerationRateMissionIndex];
        }
    }

    /// <summary>
    /// Returns the live list itself, so any changes a caller makes alter this system's data.
    /// </summary>
    public List<MissionData> GenerationRateMissionDataArray {
        get {
            return m_generationRateMissionData;
        }
    }

    /// <summary>
    /// The next capacity mission to apply. It is only valid while StorageCapacityMissionIndex &lt;
    /// MAX_CAPACITY_MISSIONS.
    /// </summary>
    public MissionData StorageCapacityMissionData {
        get {
            return m_storageCapacityMissionData[m_iStorageCapacityMissionIndex];
        }
    }

    public List<MissionData> StorageCapacityMissionDataArray {
        get {
            return m_storageCapacityMissionData;
        }
    }

    /// <summary>
    /// Each read adds the salary earned since the saved tick timestamp. With no saved time, the
    /// start is set two days back, so a fresh save begins with 48 hours' worth, capped. Example: a
    /// rate of 360/h is 0.1/s, so 2 hours give 720; added to a saved 100 that makes 820, clamped to
    /// a cap of 500. Convert.ToInt32 rounds to the nearest whole number.
    /// </summary>
    public int SalaryAccumulated {
        get {
            Int64 lTicks = Convert.ToInt64(CustomPlayerPref.GetString(Key_LastSalaryAccumulateTime, "0"));

            if (lTicks == 0L) {
                lTicks = DateTime.Now.Subtract(new TimeSpan(2, 0, 0, 0)).Ticks;
            }

            m_lastSalaryAccumulateTime = new DateTime(lTicks);

            m_iSalaryAccumulated = CustomPlayerPref.GetInt(Key_SalaryAccumulated, 0);

            if (DateTime.Now > m_lastSalaryAccumulateTime) {
                double accumulatedSalary = GererationRate / 3600.0f;
                accumulatedSalary *= (DateTime.Now - m_lastSalaryAccumulateTime).TotalSeconds;

                // When less than one unit has built up (say 0.5 after 5 s at 360/h), neither value
                // changes. The time keeps counting toward the next read instead of being lost.
                if (accumulatedSalary >= 1.0) {
                    m_iSalaryAccumulated += Convert.ToInt32(accumulatedSalary);

                    if (m_iSalaryAccumulated > StorageCapacity) {
                        m_iSalaryAccumulated = StorageCapacity;
                    }

                    // The timestamp moves to now even when the amount was clamped, so time spent
                    // while full earns nothing.
                    lTicks = DateTime.Now.Ticks;

                    CustomPlayerPref.SetInt(Key_SalaryAccumulated, m_iSalaryAccumulated);
                }
            }

            // This write happens on every read, and on the first read it saves the two-days-back
            // start time.
            CustomPlayerPref.SetString(Key_LastSalaryAccumulateTime, lTicks.ToString());

            return m_iSalaryAccumulated;
        }
    }

    /// <summary>
    /// (cap - accumulated) / rate gives the hours left, which are turned into seconds and then 1 is
    /// added. Example: a cap of 500, 320 accumulated and a rate of 360 give 0.5 h, so 1801. When
    /// full the result is 1. The rate must be non-zero, or Convert.ToInt32 gets infinity and
    /// throws.
    /// </summary>
    public int MaxTimeInSecondsToFullSalary {
        get {
            float fTime = (StorageCapacity - SalaryAccumulated);
            fTime = fTime / GererationRate;

            return Convert.ToInt32((fTime * 3600.0f)) + 1;
        }
    }

    public DateTime TimeToFullSalary {
        get {
            return DateTime.Now.AddSeconds(MaxTimeInSecondsToFullSalary);
        }
    }

    /// <summary>
    /// Reading SalaryAccumulated here also adds and saves salary. The equality holds because the
    /// getter clamps the amount to StorageCapacity.
    /// </summary>
    public bool IsPayoutFull {
        get {
            return SalaryAccumulated == StorageCapacity;
        }
    }

    /// <summary>
    /// Applies the next increment and advances both the applied and the completed index. They move
    /// together, so no pending payout is added.
    /// </summary>
    public void UpgradeGenerationRate() {
        if (m_iGenerationRateMissionIndex < MAX_RATE_MISSIONS) {
            GererationRate = (m_iGenerationRate + m_generationRateMissionData[m_iGenerationRateMissionIndex].IncrementValue);
            m_iGenerationRateMissionIndex++;
            CustomPlayerPref.SetInt(Key_SalaryGenerationRateMissionIndex, m_iGenerationRateMissionIndex);
            m_iGenerationRateCompletedMissionIndex++;
            CustomPlayerPref.SetInt(Key_SalaryGenerationRateCompletedMissionIndex, m_iGenerationRateCompletedMissionIndex);

            AchievementManager.Instance.GoldMissionCount++;
        }
    }

    /// <summary>
    /// Completes each consecutive mission whose condition the star total meets. Example: conditions
    /// 10, 25 and 50 with 30 stars and a completed index of 0 complete two missions, add 2 to the
    /// pending count, and stop at 50. The break keeps the index inside the list once the last
    /// mission is completed.
    /// </summary>
    public void IsGenerationRateMissionComplete() {
        if (m_iGenerationRateCompletedMissionIndex >= MAX_RATE_MISSIONS) {
            return;
        }
        
        int iStarCount = PlayerProgression.Instance.PlayerTotalStarCount();

        while (iStarCount >= m_generationRateMissionData[m_iGenerationRateCompletedMissionIndex].ConditionValue) {
            m_iGenerationRateCompletedMissionIndex++;
            CustomPlayerPref.SetInt(Key_SalaryGenerationRateCompletedMissionIndex, m_iGenerationRateCompletedMissionIndex);
            RemainingPayoutToCollect++;

            if (m_iGenerationRateCompletedMissionIndex >= MAX_RATE_MISSIONS) {
                break;
            }
        }
    }

    /// <summary>
    /// Applies a mission that has already been counted as completed, so only the applied index
    /// advances. RemainingPayoutToCollect is not changed here.
    /// </summary>
    public void IncreaseGenerationRate() {
        if (m_iGenerationRateMissionIndex < MAX_RATE_MISSIONS) {
            GererationRate = (m_iGenerationRate + m_generationRateMissionData[m_iGenerationRateMissionIndex].IncrementValue);
            m_iGenerationRateMissionIndex++;
            CustomPlayerPref.SetInt(Key_SalaryGenerationRateMissionIndex, m_iGenerationRateMissionIndex);

            AchievementManager.Instance.GoldMissionCount++;
        }
    }

    /// <summary>
    /// The capacity version of UpgradeGenerationRate. It advances both indices, so no pending
    /// payout is added.
    /// </summary>
    public void UpgradeStorageCapacity() {
        if (m_iStorageCapacityMissionIndex < MAX_CAPACITY_MISSIONS) {
            StorageCapacity = (m_iStorageCapacity + m_storageCapacityMissionData[m_iStorageCapacityMissionIndex].IncrementValue);
            m_iStorageCapacityMissionIndex++;
            CustomPlayerPref.SetInt(Key_SalaryStorageCapacityMissionIndex, m_iStorageCapacityMissionIndex);
            m_iStorageCapacityCompletedMissionIndex++;
            CustomPlayerPref.SetInt(Key_SalaryStorageCapacityCompletedMissionIndex, m_iStorageCapacityCompletedMissionIndex);

            AchievementManager.Instance.StorageMissionCount++;
        }
    }

    /// <summary>
    /// Same loop as the rate check, with conditions checked against Globals.TotalUpgradeCount.
    /// </summary>
    public void IsStorageCapacityMissionComplete() {
        if (m_iStorageCapacityCompletedMissionIndex >= MAX_CAPACITY_MISSIONS) {
            return;
        }

        while (Globals.TotalUpgradeCount >= m_storageCapacityMissionData[m_iStorageCapacityCompletedMissionIndex].ConditionValue) {
            m_iStorageCapacityCompletedMissionIndex++;
            CustomPlayerPref.SetInt(Key_SalaryStorageCapacityCompletedMissionIndex, m_iStorageCapacityCompletedMissionIndex);
            RemainingPayoutToCollect++;

            if (m_iStorageCapacityCompletedMissionIndex >= MAX_CAPACITY_MISSIONS) {
                break;
            }
        }
    }

    /// <summary>
    /// Applies a capacity mission that is already counted as completed; only the applied index
    /// advances.
    /// </summary>
    public void IncreaseStorageCapacity() {
        if (m_iStorageCapacityMissionIndex < MAX_CAPACITY_MISSIONS) {
            StorageCapacity = (m_iStorageCapacity + m_storageCapacityMissionData[m_iStorageCapacityMissionIndex].IncrementValue);
            m_iStorageCapacityMissionIndex++;
            CustomPlayerPref.SetInt(Key_SalaryStorageCapacityMissionIndex, m_iStorageCapacityMissionIndex);

            AchievementManager.Instance.StorageMissionCount++;
        }
    }

    /// <summary>
    /// Reading SalaryAccumulated first adds any salary still owed and saves the timestamp. The
    /// stored amount is then zeroed, so the next read starts from 0 plus newly earned salary.
    /// </summary>
    public int CollectSalary() {
        int iSalary = SalaryAccumulated;
        CustomPlayerPref.SetInt(Key_SalaryAccumulated, 0);
        m_isPayoutDialogueShown = false;

        return iSalary;
    }

    /// <summary>
    /// Returns true once each time the salary is full. CollectSalary re-arms it.
    /// </summary>
    public bool CanShowPayoutFullDialogue() {
        if (IsPayoutFull && !m_isPayoutDialogueShown) {
            m_isPayoutDialogueShown = true;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true once for each batch of pending missions, until RemainingPayoutToCollect returns
    /// to 0.
    /// </summary>
    public bool CanShowMissionCompletionDialogue() {
        if (RemainingPayoutToCollect > 0 && !m_isMissionCompletionDialogueShown) {
            m_isMissionCompletionDialogueShown = true;

            return true;
        }

        return false;
    }
}
