/*
 * Plain holder of three integer balances: gems, gold and social currency. Setters store values as
 * given, with no persistence or range checks, so negative values are kept unchanged.
 */
using UnityEngine;

public class GameCurrency {

	private int m_iGems;
	private int m_iGold;
	private int m_iSocialCurrency;

	public GameCurrency ()
	{
		m_iGems = 0;
		m_iGold = 0;
		m_iSocialCurrency = 0;
	}

	public GameCurrency (int gems, int gold, int socialCurrency)
	{
		m_iGems = gems;
		m_iGold = gold;
		m_iSocialCurrency = socialCurrency;
	}

	public int Gems
	{
		get
		{
			return m_iGems;
		}
		set
		{
			m_iGems = value;
		}
	}

	public int Gold
	{
		get
		{
			return m_iGold;
		}
		set
		{
			m_iGold = value;
		}
	}

	public int SocialCurrency
	{
		get
		{
			return m_iSocialCurrency;
		}
		set
		{
			m_iSocialCurrency = value;
		}
	}
}
