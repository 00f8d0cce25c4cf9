/*
 * Current save model, plus the earlier model kept under PrefsDataV0 so that old saves can still be
 * read.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefsData
{
	public StoreInfo storeInfo;
	public List<string> usedSections;
	public List<SectionPrefsInfo> exploredSections;
	public int TotalCoins;

    public PrefsData()
    {

    }

    /// <summary>
    /// Upgrades a version-0 save. The lists are shared with the old object, and TotalCoins starts
    /// at 100.
    /// </summary>
    public PrefsData(PrefsDataV0.PrefsData prefs_v0)
    {
		storeInfo = prefs_v0.storeInfo;
		usedSections = prefs_v0.usedSections;
		exploredSections = prefs_v0.exploredSections;
		TotalCoins = 100;
	}
}

namespace PrefsDataV0
{
	public class PrefsData
	{
		public StoreInfo storeInfo;
		public List<string> usedSections;
		public List<SectionPrefsInfo> exploredSections;

		public PrefsData()
		{

		}
	}
}
