/*
 * Tracks the player's gem, gold and social-currency balances in one lazily created instance. Gems
 * and gold start from stored local values, or from the server account when one is loaded. Each
 * change updates memory, writes the local pref and, for gems and gold, sends a server request.
 * Gems and gold bought in-app are also kept in a separate pending counter in PlayerPrefs until the
 * server replies. UpdatePendingIAP replays that counter.
 */
using GameSparks.Api.Requests;
using GameSparks.Core;
using UnityEngine;

public class PlayerCurrency
{
    const string Key_BalanceGems = "BalanceGems";
    const string Key_BalanceGold = "BalanceGold";
    const string Key_BalanceSC = "BalanceSocialCurrency";

    GameCurrency m_playerCurrencyBalance;
    static PlayerCurrency m_instance;

    /// <summary>
    /// Local defaults apply when no pref is stored: 10 gems, 50000 gold, 0 social currency.
    /// </summary>
    PlayerCurrency()
    {
        int gems = CustomPlayerPref.GetInt(Key_BalanceGems, 10);
        int gold = CustomPlayerPref.GetInt(Key_BalanceGold, 50000);
        int sc = CustomPlayerPref.GetInt(Key_BalanceSC, 0);

        // When the server account is loaded, its values replace the local gems and gold. Social
        // currency has no server source, so it always comes from the local pref.
        if (ServerCodeWrapper.Instance.AccountDetail != null)
        {
            gems = System.Convert.ToInt32(ServerCodeWrapper.Instance.AccountDetail.Currency1);
            gold = System.Convert.ToInt32(ServerCodeWrapper.Instance.AccountDetail.Currency2);
        }

        m_playerCurrencyBalance = new GameCurrency(gems, gold, sc);
    }

    /// <summary>
    /// Built on first access, so the prefs and the server account state are read at that moment,
    /// not when the game starts.
    /// </summary>
    public static PlayerCurrency Instance
    {
        get
        {
            if (m_instance == null)
                m_instance = new PlayerCurrency();

            return m_instance;
        }
    }

    public int Gems
    {
        get {return m_playerCurrencyBalance.Gems;}
    }
    public int Gold
    {
        get { return m_playerCurrencyBalance.Gold; }
    }
    public int SocialCurrency
    {
        get { return m_playerCurrencyBalance.SocialCurrency; }
    }

    /// <summary>
    /// The balance changes even though the server request is only queued here; the lifetime earned
    /// total on the PvP profile grows with it.
    /// </summary>
    public void AddGems(int val)
    {
        m_playerCurrencyBalance.Gems += val;
        ServerCodeWrapper.Instance.UpdateRequest("AddGems", "qty", val);
        ServerCodeWrapper.Instance.MyPvPProfile.TotalGemsEarn += val;
        CustomPlayerPref.SetInt(Key_BalanceGems, m_playerCurrencyBalance.Gems);
    }
    public void AddGold(int val)
    {
        m_playerCurrencyBalance.Gold += val;
        ServerCodeWrapper.Instance.UpdateRequest("AddGold", "qty", val);
        ServerCodeWrapper.Instance.MyPvPProfile.TotalGoldEarn += val;
        CustomPlayerPref.SetInt(Key_BalanceGold, m_playerCurrencyBalance.Gold);

        // Only gold earnings count toward the achievement counter; AddGems does not touch it.
        AchievementManager.Instance.EarnGoldCount += val;
    }
    /// <summary>
    /// Social currency is kept only in the local pref and is never sent to the server.
    /// </summary>
    public void AddSocialCurrency(int val)
    {
        m_playerCurrencyBalance.SocialCurrency += val;
        CustomPlayerPref.SetInt(Key_BalanceSC, m_playerCurrencyBalance.SocialCurrency);
    }

    /// <summary>
    /// Returns false and changes nothing when the balance is short; for example 3 gems and val 5
    /// gives false and 3 gems stay.
    /// </summary>
    public bool SubtractGems(int val)
    {
        if (m_playerCurrencyBalance.Gems >= val)
        {
            m_playerCurrencyBalance.Gems -= val;
            ServerCodeWrapper.Instance.UpdateRequest("SubtrackGems", "qty", val);
            CustomPlayerPref.SetInt(Key_BalanceGems, m_playerCurrencyBalance.Gems);

            return true;
        }

        return false;
    }
    public bool SubtractGold(int val)
    {
        if (m_playerCurrencyBalance.Gold >= val)
        {
            m_playerCurrencyBalance.Gold -= val;            
            ServerCodeWrapper.Instance.UpdateRequest("SubtrackGold", "qty", val);
            CustomPlayerPref.SetInt(Key_BalanceGold, m_playerCurrencyBalance.Gold);

            return true;
        }

        return false;
    }
    public bool SubtractSocialCurrency(int val)
    {
        if (m_playerCurrencyBalance.SocialCurrency >= val)
        {
            m_playerCurrencyBalance.SocialCurrency -= val;
            CustomPlayerPref.SetInt(Key_BalanceSC, m_playerCurrencyBalance.SocialCurrency);
            return true;
        }

        return false;
    }

    /// <summary>
    /// The pending counter adds up every purchase the server has not yet confirmed, and the request
    /// sends the whole sum. Example: 5 pending plus a 10-gem buy sends 15. A reply above 0 clears
    /// the counter.
    /// </summary>
    public void AddGemsUsingIAP(int val)
    {
        m_playerCurrencyBalance.Gems += val;

        int currVal = PlayerPrefs.GetInt("BalGemsIAP", 0);
        currVal += val;
        PlayerPrefs.SetInt("BalGemsIAP", currVal);
        ServerCodeWrapper.Instance.MyPvPProfile.TotalGemsEarn += val;

        ServerCodeWrapper.Instance.UpdateRequest("AddGems", "qty", currVal, (retBal) => {
            if (retBal > 0)
            {
                PlayerPrefs.SetInt("BalGemsIAP", 0);
            }
        });
        CustomPlayerPref.SetInt(Key_BalanceGems, m_playerCurrencyBalance.Gems);
    }
    public void AddGoldUsingIAP(int val)
    {
        m_playerCurrencyBalance.Gold += val;

        int currVal = PlayerPrefs.GetInt("BalGoldIAP", 0);
        currVal += val;
        PlayerPrefs.SetInt("BalGoldIAP", currVal);
        ServerCodeWrapper.Instance.MyPvPProfile.TotalGoldEarn += val;

        ServerCodeWrapper.Instance.UpdateRequest("AddGold", "qty", currVal, (retBal) => {
            if (retBal > 0)
            {
                PlayerPrefs.SetInt("BalGoldIAP", 0);
            }
        });
        CustomPlayerPref.SetInt(Key_BalanceGold, m_playerCurrencyBalance.Gold);

        AchievementManager.Instance.EarnGoldCount += val;
    }

    /// <summary>
    /// Each counter is zeroed before the replay, because AddGemsUsingIAP and AddGoldUsingIAP add
    /// their argument back onto the counter. The replay also adds the amount to the in-memory
    /// balance again.
    /// </summary>
    public void UpdatePendingIAP()
    {
        int currVal = PlayerPrefs.GetInt("BalGemsIAP", 0);
        if (currVal > 0)
        {
            PlayerPrefs.SetInt("BalGemsIAP", 0);
            AddGemsUsingIAP(currVal);
        }

        currVal = PlayerPrefs.GetInt("BalGoldIAP", 0);
        if (currVal > 0)
        {
            PlayerPrefs.SetInt("BalGoldIAP", 0);
            AddGoldUsingIAP(currVal);
        }
    }

    /// <summary>
    /// Sets the balance directly and sends it through the same add request. The local pref is not
    /// written, so it holds its old value until the next add or subtract.
    /// </summary>
    public void SetGems(int val)
    {
        m_playerCurrencyBalance.Gems = val;
        ServerCodeWrapper.Instance.UpdateRequest("AddGems", "qty", val);
    }
    public void SetGold(int val)
    {
        m_playerCurrencyBalance.Gold = val;
        ServerCodeWrapper.Instance.UpdateRequest("AddGold", "qty", val);
    }
}
