/*
 * Read-only table of PvP tiers, loaded once by a lazily created singleton. On first access to
 * Instance it reads the text resource "data/pvp/entry_fee", where each line holds a tier name,
 * entry fee, gold reward and gem reward. Rows are stored by tier for lookup through DataList.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvPDataItem
{
	private eTierType m_tierType;
	private int			m_entryFee;
	private int			m_goldReward;
	private int			m_gemsReward;
	
	public PvPDataItem (eTierType tierType, int entryFee, int goldReward, int gemsReward)
	{
		m_tierType = tierType;
		m_entryFee = entryFee;
		m_goldReward = goldReward;
		m_gemsReward = gemsReward;
	}

	public eTierType TierType
	{
		get
		{
			return m_tierType;
		}
	}
					
	public int EntryFee {
		get {
			return m_entryFee;
		}
	}

	public int GoldReward {
		get {
			return m_goldReward;
		}
	}

	public int GemsReward {
		get {
			return m_gemsReward;
		}
	}
}

public class PvPData
{	
	private static PvPData m_instance;
	
	private Dictionary<eTierType, PvPDataItem> m_dataList = new Dictionary<eTierType, PvPDataItem>();
	private PvPData ()
	{
        ReadData();
	}
    private void ReadData()
    {
        // read actual file
        TextAsset dataList = (TextAsset)Resources.Load ("data/pvp/entry_fee", typeof(TextAsset));
        string[] dataLines = dataList.text.Split ('\n');
        foreach (string str in dataLines) {
            // A whitespace-only or "\r"-only line is skipped, as are comment lines.
            if (string.IsNullOrEmpty (str.Trim ()) || str.StartsWith("#")) 
            {
                continue;
            }

            // The line is not trimmed before splitting; trimming each column removes spaces and
            // any trailing '\r' from the last value.
            string[] dataPairs = str.Split (',');
            if (dataPairs.Length > 0) 
            {
                // Enum.Parse is case-sensitive here, so the first column must match an eTierType
                // member name exactly or parsing throws.
                eTierType tierType = (eTierType)(System.Enum.Parse(typeof(eTierType), dataPairs[0].Trim()));
                int entryFee = System.Convert.ToInt32(dataPairs[1].Trim());
                int gReward = System.Convert.ToInt32(dataPairs[2].Trim());
                // Column 2 is the gold reward and column 3 the gem reward, matching the
                // PvPDataItem constructor's argument order.
                int GReward = System.Convert.ToInt32(dataPairs[3].Trim());
                PvPDataItem item = new PvPDataItem(tierType, entryFee,gReward,GReward);
                // Dictionary.Add throws on a repeated key, so each tier may appear only once in
                // the file.
                m_dataList.Add (tierType, item);
            }
        }	
    }
	public static PvPData Instance 
	{
		get 
		{
			if (m_instance == null) 
			{
				m_instance = new PvPData ();
			}
			return m_instance;
		}
	}

	public Dictionary<eTierType, PvPDataItem> DataList
	{
		get
		{
			return m_dataList;
		}
	}

	public int RewardMultiPlayer
	{
		get {
			return 5;
		}
	}

}
