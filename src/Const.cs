/*
 * Game-wide constants: display amounts with short labels, app ids and web addresses, tuning
 * numbers, and nested groups of storage key names, building and tech costs, storage increments and
 * shop purchase sizes. Only the two arrays are not const, so they are public static fields that
 * code elsewhere could reassign or modify at runtime.
 */
using UnityEngine;

public class Const {
	/// <summary>
	/// AMOUNTS and AMOUNT_STRINGS are parallel: the entry at index i of one labels the entry at
	/// index i of the other (index 3 pairs 1000 with "1k"), so both must keep the same length and
	/// order.
	/// </summary>
	public static int[] AMOUNTS = { 1, 10, 100, 1000, 10000, 100000, 1000000, 10000000, 100000000 };
	public static string[] AMOUNT_STRINGS = { "1", "10", "100", "1k", "10k", "100k", "1m", "10m", "100m" };
	
	public const bool DEBUG = false;
	public const int APP_VERSION = 101;
	public const string APP_ID_IOS = "YOUR_IOS_APP_ID";
	public const string APP_ID_ANDROID = "YOUR_ANDROID_APP_ID";
	public const string VERSION_CONFIRM_URL = "http://apps.example/api/von.json";
	public const string APP_URL = "http://apps.example/apps/yushananoni.html";
	public const string HELP_URL = "https://help.example/yushananoni/help";
	public const int EXP_DURATION = 100;
	public const int MAX_VERSION_CONFIRM_RETRY_COUNT = 5;
	public const int MAX_BATTLER_COUNT = 100;
	/// <summary>
	/// Stored as a fraction, so 0.01f means one percent.
	/// </summary>
	public const float TAX_RATE = 0.01f;
	public const int LAST_BOSS_ID = 39;
	public const int LAST_SECRET_BOSS_ID = 40;
	public const string UNITY_ADS_GAME_ID = "YOUR_UNITY_ADS_GAME_ID";
	public const string ADSTIR_MEDIA_ID = "YOUR_ADSTIR_MEDIA_ID";

	/// <summary>
	/// Changing one of these values changes the key a setting is looked up under, so data stored
	/// under the old key would no longer be found.
	/// </summary>
	public class PPKey {
		public const string LANGUAGE_CODE = "LANGUAGE_CODE";
		public const string SORT_INDEX = "SORT_INDEX";
		public const string SE_VOLUME = "SE_VOLUME";
		public const string BGM_VOLUME = "BGM_VOLUME";
		public const string TUTORIAL = "TUTORIAL"; 
		public const string FIRST_REVIEW = "FIRST_REVIEW";
	}
	/// <summary>
	/// BANKS is the only entry with two costs, one in wood and one in stone.
	/// </summary>
	public class Cost {
		public const int POPULATION_FOOD = 20;
		public const int HOUSE_WOOD = 50;
		public const int FOODWAREHOUSE_WOOD = 100;
		public const int WOODWAREHOUSE_WOOD = 100;
		public const int STONEWAREHOUSE_WOOD = 100;
		public const int BANKS_WOOD = 10000;
		public const int BANKS_STONE = 20000;
		
		public const int FOODTECH_MONEY = 100;
		public const int WOODTECH_MONEY = 100;
		public const int STONETECH_MONEY = 100;
		public const int MONEYTECH_MONEY = 100;
		public const int ATTACKTECH_MONEY = 10000;
	}
	
	public class INCREMENT_LIMIT {
		public const int POPULATION_OF_HOUSE = 10;
		public const int FOOD_OF_FOODWAREHOUSE = 100;
		public const int WOOD_OF_WOODWAREHOUSE = 100;
		public const int STONE_OF_STONEWAREHOUSE = 100;
		public const int MONEY_OF_BANKS = 100;
	}
	
	/// <summary>
	/// MONEY_AMOUNT at 10000000 is still well inside int range, which tops out near 2.1 billion.
	/// </summary>
	public class Buy {
		public const int FOOD_AMOUNT = 100000;
		public const int WOOD_AMOUNT = 100000;
		public const int STONE_AMOUNT = 100000;
		public const int MONEY_AMOUNT = 10000000;
		public const int FOOD_MONEY = 100;
		public const int WOOD_MONEY = 100;
		public const int STONE_MONEY = 100;
		public const int MONEY_GEM = 1;
	}
}
