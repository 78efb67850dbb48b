/*
 * Holds the game's saved state in one lazily created singleton and moves it to and from an
 * encrypted JSON file under persistentDataPath/Data. Instance builds the object and runs Load,
 * which reads the file or, if there is none, creates first-run data and saves it at once. Save
 * gathers the battlers, enemy HP and lock flags from EnemyManager, and the scalar fields into one
 * dictionary. Properties wrap the fields, some with side effects (gem sync, money cap, cached
 * technology costs), and derived amounts bound how much one player action may do. Update turns
 * real time elapsed since pauseTime into money, resources and finished technology upgrades.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SimpleJSON;
using MiniJSON;

/// <summary>
///      保存データ管理
/// </summary>

public class SaveManager
{

    // 保存時の連想配列のキー
    public const string KEY_ID = "id";
    public const string KEY_EXP = "exp";
    public const string KEY_LV = "lv";
    public const string KEY_COUNT = "count";
    /// <summary>
    /// Both battlers and enemies store the locked flag inverted: 0 means locked and 1 unlocked, and
    /// Load reads it back with == 0.
    /// </summary>
    public const string KEY_LOCKED = "locked";

    // ディレクトリ名
    private const string DIRECTORY_NAME = "Data";

    // セーブ時のファイル名
    private const string SAVE_DATA_NAME = "save.txt";

    // インスタンス
    private static SaveManager mInstance = null;

    /// <summary>
    /// Private so that every access goes through Instance.
    /// </summary>
    private SaveManager()
    {
        Debug.Log("Create SaveManager Instance.");
    }

    // インスタンス取得
    public static SaveManager Instance
    {
        get
        {
            // The first access also calls Load, so PersonManager and EnemyManager must already be
            // usable when Instance is first read.
            if (mInstance == null)
            {
                mInstance = new SaveManager();
                mInstance.Init();
            }

            return mInstance;
        }
    }

    /// <summary>
    ///      データ
    /// </summary>

    void Init()
    {
        Load();
    }

    /// <summary>
    ///     ファイルパスを決定する
    /// </summary>
    /// <param name="_fileName"></param>
    /// <returns></returns>

    private static string GetFilePath(string _fileName)
    {
        // 保存先のディレクトリを決定する
        string dirPath = Application.persistentDataPath + "/" + DIRECTORY_NAME;

        // Creates the Data folder on first use so that the later File.WriteAllText cannot fail for
        // lack of a directory.
        if (!Directory.Exists(dirPath))
        {
            Directory.CreateDirectory(dirPath);
        }

        // The file name on disk is the encrypted form of the logical name, so Save and Load must
        // both go through this method to reach the same file.
        string saveFileName = Encryption.EncryptString(_fileName);

        // ファイルパスを決定する
        string saveFilePath =
            dirPath
            + "/"
            + saveFileName;

        return saveFilePath;
    }

    /// <summary>
    /// セーブ
    /// </summary>

    public void Save()
    {
        // SaveData配列をJSONで保存
        List<Dictionary<string, long>> jsonArray = new List<Dictionary<string, long>>();

        // Each battler becomes a flat id/exp/count/locked/lv map; BattlerDto.JsonNodeToDto in Load
        // must read the same keys.
        foreach(var v in battlers)
        {
            var hash = new Dictionary<string, long>();

            hash[KEY_ID] = v.Id;
            hash[KEY_EXP] = v.Exp;
            hash[KEY_COUNT] = v.Count;
            // Inverted on purpose to match Load, which treats 0 as locked.
            hash[KEY_LOCKED] = (v.Locked) ? 0 : 1;
            hash[KEY_LV] = v.Lv;

            jsonArray.Add(hash);
        }

        // Enemy values are keyed by the enemy Id as a string. Dictionary.Add throws if two enemies
        // share an Id.
        var enemyHps = new Dictionary<string, long>();
        var enemyLockeds = new Dictionary<string, int>();
        var enemys = EnemyManager.Instance.getEnemys();
        foreach (var enemy in enemys)
        {
            enemyHps.Add(enemy.Id.ToString(), enemy.Hp);
            enemyLockeds.Add(enemy.Id.ToString(), (enemy.Locked) ? 0:1);
        }

        // Key names here must match the strings Load reads. DateTime fields are written as the
        // string form of ToBinary, which Load parses back through AsLong and DateTime.FromBinary.
        Dictionary<string, object> hash_json = new Dictionary<string, object>()
        {
            {"battlers", jsonArray},
            {"enemyHps", enemyHps},
            {"enemyLockeds", enemyLockeds},

            {"gem", gem},
            {"money", money},
            {"moneyFloat", moneyFloat},
            {"repute", repute},
            {"food", food},
            {"wood", wood},
            {"stone", stone},
            {"population", population},
            {"farmer", farmer},
            {"logger", logger},
            {"miner", miner},
            {"house", house},
            {"foodWareHouse", foodWareHouse},
            {"woodWareHouse", woodWareHouse},
            {"stoneWareHouse", stoneWareHouse},
            {"banks", banks},
            {"foodTechnology", foodTechnology},
            {"woodTechnology", woodTechnology},
            {"stoneTechnology", stoneTechnology},
            {"moneyTechnology", moneyTechnology},
            {"attackTechnology", attackTechnology},
            {"foodTechnologyLvUpDate", foodTechnologyLvUpDate.ToBinary().ToString()},
            {"woodTechnologyLvUpDate", woodTechnologyLvUpDate.ToBinary().ToString()},
            {"stoneTechnologyLvUpDate", stoneTechnologyLvUpDate.ToBinary().ToString()},
            {"moneyTechnologyLvUpDate", moneyTechnologyLvUpDate.ToBinary().ToString()},
            {"attackTechnologyLvUpDate", attackTechnologyLvUpDate.ToBinary().ToString()},
            {"foodBonus", foodBonus},
            {"woodBonus", woodBonus},
            {"stoneBonus", stoneBonus},
            {"moneyBonus", moneyBonus},
            {"attackBonus", attackBonus},
            {"lastLoginBonusDate", lastLoginBonusDate.ToBinary().ToString()},
            {"lastTweetBonusDate", lastTweetBonusDate.ToBinary().ToString()},
            {"pauseTime", pauseTime.ToBinary().ToString()},
            {"clearEnemyId", clearEnemyId},
            {"round", round},
            {"amountIndex", amountIndex},
        };

        //コンフィグデータをJSON文字列に変換
        string jsonStr = Json.Serialize(hash_json);
        // The plain JSON is logged before it is encrypted.
        Debug.Log("serialized text = " + jsonStr);

        //コンフィグデータ（文字列）をEncryptStringメソッド（暗号化メソッド）で暗号化
        jsonStr= Encryption.EncryptString(jsonStr);

        //保存先のFILEパスを取得
        string saveFilePath = GetFilePath(SAVE_DATA_NAME);

        //保存先のファイルに暗号化した文字列を書き込む
        File.WriteAllText(saveFilePath, jsonStr);
        Debug.Log("saveFilePath = " + saveFilePath);
    }

    /// <summary>
    /// ファーストデータ
    /// </summary>

    public void CreateFirstData(bool isFirst = true)
    {
        // Any battlers added since the last call are not among the persons list when isFirst is
        // false, because the existing objects are only reset through init.
        Debug.Log("Create FirstData");

        // A reset (isFirst false) keeps the same battler objects and only calls init on each. A
        // first run builds one level-1 battler per person.
        if (!isFirst)
        {
            foreach (var battler in battlers)
            {
                battler.init();
            }
        }
        else
        {
            battlers = new List<BattlerDto>();
            List<PersonDto> persons = PersonManager.Instance.getPersons();
            foreach (var person in persons)
            {
                battlers.Add(new BattlerDto(person.Id, 1, 0, 0, true));
            }
        }
        // The id lookup is rebuilt from the list each time, so both stay in step. ToDictionary
        // throws on a duplicate Id.
        battlerDict = battlers.ToDictionary(v => v.Id);


        // Both bonus dates are set one day back, so the login bonus and TweetIconEnable (which
        // needs at least one whole day) are available at once.
        lastLoginBonusDate = System.DateTime.Now.AddDays(-1);
        lastTweetBonusDate = System.DateTime.Now.AddDays(-1);
        // Setting pauseTime to now means the next Update finds no offline time to pay out.
        pauseTime =  System.DateTime.Now;

        // Gem, technology levels and their timers, bonuses, round and repute are cleared only on a
        // first run, so a reset keeps them. Technologies are set through their properties so the
        // cached costs are refreshed.
        if (isFirst)
        {
            gem = 0;

            FoodTechnology = 0;
            WoodTechnology = 0;
            StoneTechnology = 0;
            MoneyTechnology = 0;
            AttackTechnology = 0;
            foodTechnologyLvUpDate = DateTime.FromBinary(0);
            woodTechnologyLvUpDate = DateTime.FromBinary(0);
            stoneTechnologyLvUpDate = DateTime.FromBinary(0);
            moneyTechnologyLvUpDate = DateTime.FromBinary(0);
            attackTechnologyLvUpDate = DateTime.FromBinary(0);
            foodBonus = 0;
            woodBonus = 0;
            stoneBonus = 0;
            moneyBonus = 0;
            attackBonus = 0;
            round = 1;

            repute = 0;
        }
        // Everything from here on is reset in both modes.
        money = 0;
        moneyFloat = 0;

        food = 100;
        wood = 100;
        stone = 100;

        population = 5;
        farmer = 0;
        logger = 0;
        miner = 0;

        house = 1;
        foodWareHouse = 1;
        woodWareHouse = 1;
        stoneWareHouse = 1;
        banks = 1;

        // Enemies are restored to full HP and locked, and clearEnemyId returns to -1.
        var enemys = EnemyManager.Instance.getEnemys();
        foreach (var enemy in enemys)
        {
            enemy.Hp = enemy.MaxHp;
            enemy.Locked = true;
        }
        clearEnemyId = -1;

        // amount always follows amountIndex; the index must be a valid index into Const.AMOUNTS.
        amountIndex = 0;
        amount = Const.AMOUNTS[amountIndex];
    }

    /// <summary>
    /// ロード
    /// </summary>

    public void Load()
    {
        //保存先のFILEパスを取得
        string saveFilePath = GetFilePath(SAVE_DATA_NAME);
        Debug.Log("FILE:" + saveFilePath);

        // ファイルが無ければ初期データを作成して保存
        if (!File.Exists(saveFilePath))
        {
            Debug.Log("save.txtはありません！");
            // A missing file counts as a first launch: fresh data is built and written straight
            // away, so the next Load finds a file.
            CreateFirstData(true);
            Save();
            return;
        }

        // The list is replaced before parsing, so any battlers held earlier are dropped.
        battlers = new List<BattlerDto>();

        //暗号化された文字列を読み込んで復号
        string jsonStr = File.ReadAllText(saveFilePath);
        // The file holds the encrypted text written by Save, so it is decrypted before parsing.
        jsonStr = Encryption.DecryptString(jsonStr);
        Debug.Log("Load String:" + jsonStr);

        JSONNode json = JSONNode.Parse(jsonStr);

        // Dates come back from the ToBinary strings written by Save.
        lastLoginBonusDate = DateTime.FromBinary(json["lastLoginBonusDate"].AsLong);
        lastTweetBonusDate = DateTime.FromBinary(json["lastTweetBonusDate"].AsLong);
        pauseTime = DateTime.FromBinary(json["pauseTime"].AsLong);

        gem = json["gem"].AsLong;
        money = json["money"].AsLong;
        moneyFloat = json["moneyFloat"].AsDouble;
        repute = json["repute"].AsLong;
        food = json["food"].AsLong;
        wood = json["wood"].AsLong;
        stone = json["stone"].AsLong;
        population = json["population"].AsLong;
        farmer = json["farmer"].AsLong;
        logger = json["logger"].AsLong;
        miner = json["miner"].AsLong;
        house = json["house"].AsLong;
        foodWareHouse = json["foodWareHouse"].AsLong;
        woodWareHouse = json["woodWareHouse"].AsLong;
        stoneWareHouse = json["stoneWareHouse"].AsLong;
        banks = json["banks"].AsLong;

        // Technology levels are set through their properties, not the fields, so each cached cost
        // is recomputed from the loaded level.
        FoodTechnology = json["foodTechnology"].AsInt;
        WoodTechnology = json["woodTechnology"].AsInt;
        StoneTechnology = json["stoneTechnology"].AsInt;
        MoneyTechnology = json["moneyTechnology"].AsInt;
        AttackTechnology = json["attackTechnology"].AsInt;
        foodTechnologyLvUpDate = DateTime.FromBinary(json["foodTechnologyLvUpDate"].AsLong);
        woodTechnologyLvUpDate = DateTime.FromBinary(json["woodTechnologyLvUpDate"].AsLong);
        stoneTechnologyLvUpDate = DateTime.FromBinary(json["stoneTechnologyLvUpDate"].AsLong);
        moneyTechnologyLvUpDate = DateTime.FromBinary(json["moneyTechnologyLvUpDate"].AsLong);
        attackTechnologyLvUpDate = DateTime.FromBinary(json["attackTechnologyLvUpDate"].AsLong);
        foodBonus = json["foodBonus"].AsInt;
        woodBonus = json["woodBonus"].AsInt;
        stoneBonus = json["stoneBonus"].AsInt;
        moneyBonus = json["moneyBonus"].AsInt;
        attackBonus = json["attackBonus"].AsInt;

        clearEnemyId = json["clearEnemyId"].AsInt;
        amountIndex = json["amountIndex"].AsInt;
        // The stored index is used directly to fetch amount, so it must still fit Const.AMOUNTS.
        amount = Const.AMOUNTS[amountIndex];
        round = json["round"].AsInt;

        // キャラ
        JSONArray battlerArray = json["battlers"].AsArray;
        // Battler order follows the saved array.
        foreach (JSONNode node in battlerArray)
        {
            battlers.Add(BattlerDto.JsonNodeToDto(node));
        }
        // ToDictionary throws if the saved array holds the same Id twice.
        battlerDict = battlers.ToDictionary(v => v.Id);

        // 保存データに無いキャラを追加
        bool added = false;
        List<PersonDto> persons = PersonManager.Instance.getPersons();
        foreach (var person in persons)
        {
            // Persons with no saved battler get a new level-1 battler, so characters added later
            // still appear in older saves.
            if (!battlerDict.ContainsKey(person.Id))
            {
                added = true;
                battlers.Add(new BattlerDto(person.Id, 1, 0, 0, true));
            }
        }
        if (added)
        {
            // After new entries are added, the list is sorted by No and the lookup rebuilt, so new
            // characters sit in their No position instead of at the end.
            battlers = new List<BattlerDto>(battlers.OrderBy(v => v.No));
            battlerDict = battlers.ToDictionary(v => v.Id);
        }

        // 敵
        JSONNode enemyHps = json["enemyHps"];
        JSONNode enemyLockeds = json["enemyLockeds"];
        var enemys = EnemyManager.Instance.getEnemys();
        foreach (var enemy in enemys)
        {
            // HP is looked up by the enemy Id string written by Save.
            enemy.Hp = enemyHps[enemy.Id.ToString()].AsLong;
            // A value of zero is replaced by MaxHp, so an enemy whose HP reads as 0 is restored to
            // full.
            if (enemy.Hp == 0)
            {
                enemy.Hp = enemy.MaxHp;
            }
            // 0 means locked, the same encoding Save writes.
            enemy.Locked = enemyLockeds[enemy.Id.ToString()].AsInt == 0;
        }
    }

    // キャラ
    private List<BattlerDto> battlers;
    /// <summary>
    /// The same BattlerDto objects as in battlers, keyed by Id, for GetBattlerDto. CreateFirstData,
    /// Load and CreateBattlerDto keep it in step with the list.
    /// </summary>
    private Dictionary<int, BattlerDto> battlerDict;

    // ゲーム情報
    // ジェム
    private long gem;
    // マネー
    private long money;
    /// <summary>
    /// The fraction of money earned but not yet whole. Update adds to it each tick and moves whole
    /// units into money.
    /// </summary>
    private double moneyFloat;
    // 名声値
    private long repute;
    // 食料
    private long food;
    // 木
    private long wood;
    // 石
    private long stone;
    // 人口
    private long population;
    // 農夫
    private long farmer;
    // 木こり
    private long logger;
    // 採掘者
    private long miner;
    // 家
    private long house;
    // 食料庫
    private long foodWareHouse;
    // 木材庫
    private long woodWareHouse;
    // 石材庫
    private long stoneWareHouse;
    // 銀行
    private long banks;
    // 食料技術
    private int foodTechnology;
    // 木材技術
    private int woodTechnology;
    // 石材技術
    private int stoneTechnology;
    // 金銭技術
    private int moneyTechnology;
    // 攻撃力技術
    private int attackTechnology;
    /// <summary>
    /// The time a pending technology upgrade finishes. DateTime.FromBinary(0) marks "none pending",
    /// and Update checks it through ToBinary() != 0.
    /// </summary>
    private DateTime foodTechnologyLvUpDate;
    private DateTime woodTechnologyLvUpDate;
    private DateTime stoneTechnologyLvUpDate;
    private DateTime moneyTechnologyLvUpDate;
    private DateTime attackTechnologyLvUpDate;
    // 食料ボーナス
    private int foodBonus;
    // 木材ボーナス
    private int woodBonus;
    // 石材ボーナス
    private int stoneBonus;
    // 金銭ボーナス
    private int moneyBonus;
    // 攻撃力ボーナス
    private int attackBonus;

    /// <summary>
    /// Costs are cached by the technology setters, so reading a cost does no Pow call.
    /// </summary>
    private long cacheFoodTechnologyCost;
    private long cacheWoodTechnologyCost;
    private long cacheStoneTechnologyCost;
    private long cacheMoneyTechnologyCost;
    private long cacheAttackTechnologyCost;

    private DateTime lastLoginBonusDate;
    private DateTime pauseTime;
    private DateTime lastTweetBonusDate;

    /// <summary>
    /// -1 after CreateFirstData.
    /// </summary>
    private int clearEnemyId;

    private int amountIndex;
    /// <summary>
    /// The step size for most Amount properties, taken from Const.AMOUNTS[amountIndex].
    /// </summary>
    private int amount;
    private int round;

    public long Gem
    {
        get
        {
            return gem;
        }
        set
        {
            gem = value; 
            // Each set also writes the value to the AppCCloud purchase item "GEM", cast to int.
            GameManager.Instance.AppCCloud.Purchase.SetItemCount("GEM", (int)gem);
        }
    }

    // appCのGEMが改竄されてなければ
    public void SyncGem()
    {
        int appCGem = GameManager.Instance.AppCCloud.Purchase.GetItemCount("GEM");
        Debug.Log("appCGem:" + appCGem);
        // Writes the field directly, not through Gem, so the value read from AppCCloud is not
        // written straight back.
        gem = appCGem;
    }
    
    // マネー
    public long Money {
        get {
            return money;
        }
        set {
            // Money is capped at banks times MONEY_OF_BANKS. With 3 banks the stored value can
            // never go above 3 * MONEY_OF_BANKS, and any excess is dropped.
            money = System.Math.Min(value, banks * Const.INCREMENT_LIMIT.MONEY_OF_BANKS);
        }
    }

    public int ClearEnemyId {
        get
        {
            return clearEnemyId;
        }
        set
        {
            clearEnemyId = value;
        }
    }

    public int AmountIndex
    {
        get
        {
            return amountIndex;
        }
        set
        {
            amountIndex = value;
            // Keeps amount in step; an index outside Const.AMOUNTS throws here.
            amount = Const.AMOUNTS[amountIndex];
        }
    }

    // 名声値
    public long Repute {
        get {
            return repute;
        }
        set {
            repute = value;
        }
    }

    // 食料
    public long Food {
        get {
            return food;
        }
        set {
            food = value;
        }
    }

    // 木材
    public long Wood {
        get {
            return wood;
        }
        set {
            wood = value;
        }
    }

    // 石材
    public long Stone {
        get {
            return stone;
        }
        set {
            stone = value;
        }
    }

    // 人口
    public long Population {
        get {
            return population;
        }
        set {
            population = value;
        }
    }

    // 農夫
    public long Farmer {
        get {
            return farmer;
        }
        set {
            farmer = value;
        }
    }

    // 木こり
    public long Logger {
        get {
            return logger;
        }
        set {
            logger = value;
        }
    }

    // 採掘者
    public long Miner {
        get {
            return miner;
        }
        set {
            miner = value;
        }
    }
    
    // 職員
    public long Worker {
        get {
            // The sum of the three job counts; battlers are not included.
            return farmer + logger + miner;
        }
    }

    // 家
    public long House {
        get {
            return house;
        }
        set {
            house = value;
        }
    }

    // 食料庫
    public long FoodWareHouse {
        get {
            return foodWareHouse;
        }
        set {
            foodWareHouse = value;
        }
    }

    // 木材庫
    public long WoodWareHouse {
        get {
            return woodWareHouse;
        }
        set {
            woodWareHouse = value;
        }
    }

    // 石材庫
    public long StoneWareHouse {
        get {
            return stoneWareHouse;
        }
        set {
            stoneWareHouse = value;
        }
    }

    // 銀行
    public long Banks {
        get {
            return banks;
        }
        set {
            banks = value;
        }
    }

    // 食料技術
    public int FoodTechnology {
        get {
            return foodTechnology;
        }
        set {
            foodTechnology = value;
            // Cost doubles every three levels because of integer division: level 0 gives (0+1)/3 =
            // 0 and 2^0 = 1 times FOODTECH_MONEY, level 2 gives 3/3 = 1 and 2 times, level 5 gives
            // 6/3 = 2 and 4 times. The other four technology setters use the same formula with
            // their own constant.
            cacheFoodTechnologyCost = (long)System.Math.Pow(2.0, (foodTechnology + 1) / 3) * Const.Cost.FOODTECH_MONEY;
        }
    }

    // 木材技術
    public int WoodTechnology {
        get {
            return woodTechnology;
        }
        set {
            woodTechnology = value;
            cacheWoodTechnologyCost = (long)System.Math.Pow(2.0, (woodTechnology + 1) / 3) * Const.Cost.WOODTECH_MONEY;
        }
    }

    // 石材技術
    public int StoneTechnology {
        get {
            return stoneTechnology;
        }
        set {
            stoneTechnology = value;
            cacheStoneTechnologyCost = (long)System.Math.Pow(2.0, (stoneTechnology + 1) / 3) * Const.Cost.STONETECH_MONEY;
        }
    }

    // 金銭技術
    public int MoneyTechnology {
        get {
            return moneyTechnology;
        }
        set {
            moneyTechnology = value;
            cacheMoneyTechnologyCost = (long)System.Math.Pow(2.0, (moneyTechnology + 1) / 3) * Const.Cost.MONEYTECH_MONEY;
        }
    }

    // 攻撃力技術
    public int AttackTechnology {
        get {
            return attackTechnology;
        }
        set {
            attackTechnology = value;
            cacheAttackTechnologyCost = (long)System.Math.Pow(2.0, (attackTechnology + 1) / 3) * Const.Cost.ATTACKTECH_MONEY;
        }
    }

    /// <summary>
    /// Valid only after FoodTechnology has been set at least once, which Load and the first-run
    /// path both do.
    /// </summary>
    public long FoodTechnologyCost {
        get {
            return cacheFoodTechnologyCost;
        }
    }

    public long WoodTechnologyCost {
        get {
            return cacheWoodTechnologyCost;
        }
    }

    public long StoneTechnologyCost {
        get {
            return cacheStoneTechnologyCost;
        }
    }

    public long MoneyTechnologyCost {
        get {
            return cacheMoneyTechnologyCost;
        }
    }

    public long AttackTechnologyCost {
        get {
            return cacheAttackTechnologyCost;
        }
    }
    public DateTime FoodTechnologyLvUpDate {
        get {
            return foodTechnologyLvUpDate;
        }
        set {
            foodTechnologyLvUpDate = value;
        }
    }

    public DateTime WoodTechnologyLvUpDate {
        get {
            return woodTechnologyLvUpDate;
        }
        set {
            woodTechnologyLvUpDate = value;
        }
    }

    public DateTime StoneTechnologyLvUpDate {
        get {
            return stoneTechnologyLvUpDate;
        }
        set {
            stoneTechnologyLvUpDate = value;
        }
    }

    public DateTime MoneyTechnologyLvUpDate {
        get {
            return moneyTechnologyLvUpDate;
        }
        set {
            moneyTechnologyLvUpDate = value;
        }
    }

    public DateTime AttackTechnologyLvUpDate {
        get {
            return attackTechnologyLvUpDate;
        }
        set {
            attackTechnologyLvUpDate = value;
        }
    }

    // FoodBonus
    public int FoodBonus {
        get {
            return foodBonus;
        }
        set {
            foodBonus = value;
        }
    }

    // WoodBonus
    public int WoodBonus {
        get {
            return woodBonus;
        }
        set {
            woodBonus = value;
        }
    }

    // StoneBonus
    public int StoneBonus {
        get {
            return stoneBonus;
        }
        set {
            stoneBonus = value;
        }
    }

    // MoneyBonus
    public int MoneyBonus {
        get {
            return moneyBonus;
        }
        set {
            moneyBonus = value;
        }
    }

    // AttackBonus
    public int AttackBonus {
        get {
            return attackBonus;
        }
        set {
            attackBonus = value;
        }
    }

    public int Round {
        get {
            return round;
        }
        set {
            round = value;
        }
    }

    // 人口分の食料
    public long PopulationMaterialFood
    {
        get
        {
            // Integer division: 250 people add 2 to the base POPULATION_FOOD.
            return population / 100 + Const.Cost.POPULATION_FOOD;
        }
    }

    // 無職の人
    public long Neet
    {
        get
        {
            // Population minus everyone with a job, counting every battler's Count. It can go
            // negative if population is set below that total.
            return population - (farmer + logger + miner + battlers.Sum(v => v.Count));
        }
    }

    // 戦士の人数
    public long Battler {
        get
        {
            return battlers.Sum(v => v.Count);
        }
    }

    // 人の増加量
    public long PopulationAmount {
        get {
            // The first limit is how many people the stored food can feed at
            // PopulationMaterialFood each.
            long result = System.Math.Min(amount, Food / PopulationMaterialFood);
            // The second limit is house capacity: House times POPULATION_OF_HOUSE, less the
            // current population.
            result = System.Math.Min(result, House * Const.INCREMENT_LIMIT.POPULATION_OF_HOUSE - Population);
            // Growth per action is also at most half the population, but never less than 1. With
            // population 5 the cap is 2; with population 1 it is 1.
            return System.Math.Min(result, System.Math.Max(Population / 2,1));
        }
    }

    // 農夫の増加量
    public long FarmerAmount {
        get {
            // Hiring is limited by the step size and by the number of people without a job.
            return System.Math.Min(amount, Neet);
        }
    }

    // 木こりの増加量
    public long LoggerAmount {
        get {
            return System.Math.Min(amount, Neet);
        }
    }

    // 採掘者の増加量
    public long MinerAmount {
        get {
            return System.Math.Min(amount, Neet);
        }
    }

    // 農夫の減少量
    public long DecrementFarmerAmount {
        get {
            // Firing cannot take away more farmers than exist.
            return System.Math.Min(amount, Farmer);
        }
    }

    // 木こりの減少量
    public long DecrementLoggerAmount {
        get {
            return System.Math.Min(amount, Logger);
        }
    }

    // 採掘者の減少量
    public long DecrementMinerAmount {
        get {
            return System.Math.Min(amount, Miner);
        }
    }

    // 家の増設量
    public long HouseAmount {
        get {
            // One step builds as many as the stored wood can pay for, up to amount.
            return System.Math.Min(amount, Wood / Const.Cost.HOUSE_WOOD);
        }
    }
    // 食料庫の増設量
    public long FoodWareHouseAmount {
        get {
            return System.Math.Min(amount, Wood / Const.Cost.FOODWAREHOUSE_WOOD);
        }
    }
    // 木材庫の増設量
    public long WoodWareHouseAmount {
        get {
            return System.Math.Min(amount, Wood / Const.Cost.WOODWAREHOUSE_WOOD);
        }
    }
    // 石材庫の増設量
    public long StoneWareHouseAmount {
        get {
            return System.Math.Min(amount, Wood / Const.Cost.STONEWAREHOUSE_WOOD);
        }
    }
    
    // 銀行の増設量
    public long BanksAmount {
        get {
            // Banks need both wood and stone, so the smaller of the two affordable counts wins.
            long result = System.Math.Min(amount, Wood / Const.Cost.BANKS_WOOD);
            return System.Math.Min(result, Stone / Const.Cost.BANKS_STONE);
        }
    }
    
    // 食料購入の購入可能量
    public long FoodBuyAmount {
        get {
            // Purchases fit the room left in the warehouse. If the room were 250 and FOOD_AMOUNT
            // were 100, integer division allows 2 purchases. The money check below then limits it
            // further.
            long result = System.Math.Min(amount, (Const.INCREMENT_LIMIT.FOOD_OF_FOODWAREHOUSE * foodWareHouse - food) / Const.Buy.FOOD_AMOUNT);
            return System.Math.Min(result, money / Const.Buy.FOOD_MONEY);
        }
    }
    
    // 木材購入の購入可能量
    public long WoodBuyAmount {
        get {
            long result = System.Math.Min(amount, (Const.INCREMENT_LIMIT.WOOD_OF_WOODWAREHOUSE * woodWareHouse - wood) / Const.Buy.WOOD_AMOUNT);
            return System.Math.Min(result, money / Const.Buy.WOOD_MONEY);
        }
    }
    
    // 石材購入の購入可能量
    public long StoneBuyAmount {
        get {
            long result = System.Math.Min(amount, (Const.INCREMENT_LIMIT.STONE_OF_STONEWAREHOUSE * stoneWareHouse - stone) / Const.Buy.STONE_AMOUNT);
            return System.Math.Min(result, money / Const.Buy.STONE_MONEY);
        }
    }
    
    // 金銭の購入可能量
    public long MoneyBuyAmount {
        get {

            // At exactly the bank cap there is nothing to buy.
            if(Const.INCREMENT_LIMIT.MONEY_OF_BANKS*banks==money) return 0L; 
            long result = System.Math.Min(amount, (Const.INCREMENT_LIMIT.MONEY_OF_BANKS * banks - money) / Const.Buy.MONEY_AMOUNT);
            // Below the cap, at least one purchase is offered even when the remaining room is
            // smaller than MONEY_AMOUNT; the Money setter then trims the excess. Gems still limit
            // the count.
            return System.Math.Min(System.Math.Max(result,1), gem / Const.Buy.MONEY_GEM);
        }
    }

    // ログインボーナス
    public DateTime LastLoginBonusDate {
        get {
            return lastLoginBonusDate;
        }
        set {
            lastLoginBonusDate = value;
        }
    }

    // つぶやくボタンが使用可能かどうか
    public bool TweetIconEnable
    {
        get
        {
            // True once a full day has passed since the last tweet bonus.
            return (System.DateTime.Now - lastTweetBonusDate).TotalDays >= 1;
        }
        set
        {
            // Setting true backdates the timestamp by a day, so the icon is enabled; setting false
            // stamps now, which disables it for 24 hours.
            if (value)
                lastTweetBonusDate = System.DateTime.Now.AddDays(-1);
            else
                lastTweetBonusDate = System.DateTime.Now;
        }
    }

    /// <summary>
    /// キャラクターデータ取得
    /// </summary>

    public BattlerDto GetBattlerDto(int uid)
    {
        // The Dictionary indexer throws KeyNotFoundException for an unknown uid.
        return battlerDict[uid];
    }

    public List<BattlerDto> GetBattlers()
    {
        return battlers;
    }

    public BattlerDto CreateBattlerDto(int charaId,int lv,int exp)
    {
        BattlerDto cdto = new BattlerDto(charaId,lv,exp,0,true);
        // The new battler is added to both the list and the id lookup, so GetBattlers and
        // GetBattlerDto see it at once.
        battlers.Add(cdto);
        battlerDict[cdto.Id] = cdto;
        Debug.Log("CreateBattler Count=" + battlers.Count);

        return cdto;
    }

    public void Update()
    {
        // Offline and per-frame progress both come from the time since pauseTime.
        var span = System.DateTime.Now - pauseTime;
        if(span.TotalDays> 1.0d)
        {
            // A gap longer than a day is cut to exactly 24 hours, and pauseTime is moved to match,
            // so at most one day of offline progress is paid out.
            span = new System.TimeSpan(24, 0, 0);
            pauseTime = System.DateTime.Now - span;
        }
        // Fractional seconds are dropped here, and pauseTime moves forward only by whole seconds,
        // so the fraction carries into the next call. For 2.7 s elapsed, 2 seconds are paid and
        // 0.7 s stay pending.
        int seconds = (int)span.TotalSeconds;

        if (seconds > 0)
        {
            // Advancing by the seconds paid, instead of setting now, keeps the leftover fraction.
            pauseTime = pauseTime.AddSeconds(seconds);

            // Income per second is TAX_RATE times workers, raised by moneyBonus and
            // moneyTechnology percent. With bonus 10 and technology 5, the factor is 115/100.
            moneyFloat += Const.TAX_RATE * seconds * Worker * (100f + moneyBonus + moneyTechnology) / 100f;
            if (moneyFloat >= 1)
            {
                // Only whole units go to Money, through the property, so the bank cap applies. The
                // fraction stays in moneyFloat.
                double add = System.Math.Floor(moneyFloat);
                moneyFloat -= add;
                Money += (long)add;
            }
            // An upgrade finishes when a timer is set (not binary zero) and already past. The
            // timer is cleared before the level rises through the property, so the cost cache is
            // updated and each timer pays out once.
            if (foodTechnologyLvUpDate.ToBinary() != 0 && foodTechnologyLvUpDate.CompareTo(System.DateTime.Now) < 0 )
            {
                FoodTechnologyLvUpDate = DateTime.FromBinary(0);
                FoodTechnology += 1;
            }

            if (woodTechnologyLvUpDate.ToBinary() != 0 && woodTechnologyLvUpDate.CompareTo(System.DateTime.Now) < 0)
            {
                WoodTechnologyLvUpDate = DateTime.FromBinary(0);
                WoodTechnology += 1;
            }

            if (stoneTechnologyLvUpDate.ToBinary() != 0 && stoneTechnologyLvUpDate.CompareTo(System.DateTime.Now) < 0)
            {
                StoneTechnologyLvUpDate = DateTime.FromBinary(0);
                StoneTechnology += 1;
            }

            if (moneyTechnologyLvUpDate.ToBinary() != 0 && moneyTechnologyLvUpDate.CompareTo(System.DateTime.Now) < 0)
            {
                MoneyTechnologyLvUpDate = DateTime.FromBinary(0);
                MoneyTechnology += 1;
            }

            if (attackTechnologyLvUpDate.ToBinary() != 0 && attackTechnologyLvUpDate.CompareTo(System.DateTime.Now) < 0)
            {
                AttackTechnologyLvUpDate = DateTime.FromBinary(0);
                AttackTechnology += 1;
            }

            // Each worker makes one unit per second, raised by bonus plus technology percent, then
            // floored and capped by warehouse capacity. With 10 farmers, 3 seconds, foodBonus 0
            // and foodTechnology 5: 10*3*105/100 = 31.5, floored to 31. Wood and stone below use
            // the same rule.
            food = (long)System.Math.Min(food + System.Math.Floor((farmer * seconds * (100.0d + foodBonus + foodTechnology) / 100.0d)), foodWareHouse * Const.INCREMENT_LIMIT.FOOD_OF_FOODWAREHOUSE);
            wood = (long)System.Math.Min(wood + System.Math.Floor((logger * seconds * (100.0d + woodBonus + woodTechnology) / 100.0d)), woodWareHouse * Const.INCREMENT_LIMIT.WOOD_OF_WOODWAREHOUSE);
            stone = (long)System.Math.Min(stone + System.Math.Floor((miner * seconds * (100.0d + stoneBonus + stoneTechnology) / 100.0d)), stoneWareHouse * Const.INCREMENT_LIMIT.STONE_OF_STONEWAREHOUSE);
        }
    }
}
