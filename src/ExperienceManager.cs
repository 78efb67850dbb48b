/*
 * Loads a per-level experience cost table and turns a starting level plus accumulated experience
 * into the level reached, the experience held inside it and the amount still needed. Past level
 * 100 it switches to a growing formula instead of the table.
 */
using UnityEngine;
using System.IO;

public class ExperienceManager {
	
	/// <summary>
	/// ExperienceManager 唯一のインスタンス
	/// </summary>
	static ExperienceManager mInstance = null;
	
	/// <summary>
	/// 経験値テーブル
	/// </summary>
	private int[] expTable;
    
    /// <summary>
    /// lv is the level reached, restExp the experience already inside that level, and nextExp what
    /// remains until the next level.
    /// </summary>
    public struct LevelInfo
    {
        public LevelInfo(int lv, int restExp, int nextExp)
        {
            this.lv = lv;
            this.restExp = restExp;
            this.nextExp = nextExp;
        }
        public int lv;
        public int restExp;
        public int nextExp;
    }
	
	private ExperienceManager()
	{
		Debug.Log("Create ExperienceManager instance.");
	}
	
	/// <summary>
	/// ExperienceManager クラスのインスタンスを取得します。
	/// </summary>
	/// <returns> ExperienceManager クラスのインスタンス</returns>
	public static ExperienceManager Instance
	{
		get
		{
			if (mInstance == null) {
				mInstance = new ExperienceManager();
				mInstance.Init ();
			}
			
			return mInstance;
		}
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	private void Init () {
		
		expTable = new int[100];

		var data = Resources.Load("CSV/exp_table") as TextAsset;
		var reader = new StringReader(data.text);
		int i = 0;
		while (reader.Peek() > -1) {
			
			var line     = reader.ReadLine();
			var lineSplit = line.Split(',');

			// Only the first column is read, and row n, counted from 0, becomes the cost of
			// passing level n.
			expTable[i] = int.Parse(lineSplit[0]);
			
			i++;
		}
	}

	public LevelInfo GetLevelInfo(int lv, int exp) {
		int mLv = lv;
        // Example with costs 30 at level 1 and 40 at level 2, lv 1 and exp 50: 50-30=20 passes
        // level 1, then 20-40=-20 stops at level 2, giving restExp 20 and nextExp 20.
        for (; mLv < 100; mLv++)
        {
			exp -= expTable[mLv];
			if (exp < 0)
				break;
		}
        if (mLv < 100 ) {
            return new LevelInfo( mLv, exp + expTable[mLv], exp * -1);
		}

        // Reached only when exp covers every table entry from lv upward; each further level costs
        // totalExpNeed, which grows by baseNextNum, itself raised 2% per level.
        int baseNextNum = 25315;
        float upper = 1.02f;
        int totalExpNeed = 1000000;
        int totalExpNeedBefore = 0;
        // mLv = 99
        mLv--;
        do
        {
            mLv++;
            // Starting from 25315, the first step costs 1000000+25821=1025821 and the next adds
            // 26337 for 1052158.
            baseNextNum = Mathf.RoundToInt(baseNextNum * upper);
            totalExpNeedBefore = totalExpNeed;
            totalExpNeed += baseNextNum;
            exp -= totalExpNeed;
        } 
        while (exp >= 0);

        return new LevelInfo(mLv, exp + totalExpNeed, exp * -1);
	}
}
