/*
 * Holds the single game controller, which survives scene loads. On first Awake it reads every text
 * asset and builds the card, role, dialogue and ending tables, which other scripts then read
 * through its getters. StartGame fills a pool of role numbers 1 to 8, takes the player's role out
 * of it and loads the map scene; once the Main scene is loaded and MainUI has registered itself,
 * the map is drawn. Each FightStart draws and removes one opponent from that pool while site
 * climbs toward 51, where the ending replaces the fight. It also runs coroutine helpers for delays
 * and card tweens, and forwards ad requests.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.Events;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    #region 基础属性
    private static GameManager _instance;
    public FightManager fightManager;
    public MainUI mainUI;

    public Role playRole;
    public Role startRole = Role.None;
    /// <summary>
    /// Pool of role numbers not yet used this run; roles leave it when picked as player or drawn as
    /// opponent, and swap-removal changes its order.
    /// </summary>
    public List<int> lastRoles = new List<int>(8);
    [HideInInspector]
    public int site = 10;

    [Header("见面对话文本")]
    public TextAsset meetText;
    [Header("见面对话文本")]
    public TextAsset fightEndText;

    [Header("结局文本")]
    public TextAsset endText;
    /// <summary>
    /// One string array per role, indexed by role number minus one.
    /// </summary>
    private string[][] endingWords;

    public TextAsset allCardDataTxt;
    /// <summary>
    /// Indexed by card id, which equals the line number in allCardDataTxt; entry 0 is a blank card.
    /// </summary>
    private static Data_Card[] allCardData;

    private static string[] allreason;
    private static string[] alldescribe;
    [Space(10)]
    public TextAsset allReasonTxt;
    public TextAsset allDescribeTxt;

    public static GameManager Instacne { get { return _instance; } }
    #endregion

    #region 数据
    private Data_Role[] allRoleData = new Data_Role[8];
    readonly int[] RoleMaxHp = new int[] { 6, 6, 6, 6, 6, 8, 6, 6 };

    /// <summary>
    /// Card ids held by each role, row index being role number minus one; the ids index allcard and
    /// allCardData.
    /// </summary>
    readonly int[][] RoleCards = new int[][]
    {
        new int[]{ 1,1,1,2,2,2,3,4,5,6},
        new int[]{ 1,1,1,2,2,2,7,8,9,10},
        new int[]{ 1,1,1,2,2,2,11,12,13,14},
        new int[]{ 1,1,1,2,2,2,15,16,17,18},
        new int[]{ 1,1,1,2,2,2,19,20,21,22},
        new int[]{ 1,1,1,1,1,1,23,23,23,24},
        new int[]{ 1,1,1,2,2,2,25,26,27,28},
        new int[]{ 1,1,1,2,2,2,29,30,31,32},
    };

    /// <summary>
    /// Multiplier per role number. The product for two roles is the same in either order and
    /// differs between pairs, so it serves as the dialogue key. Example: roles 2 and 3 give 5 * 7 =
    /// 35.
    /// </summary>
    readonly int[] primeNums = new int[] { 1, 3, 5, 7, 11, 13, 17, 19, 23, 29 };

    Dictionary<int, Data_Word> dic_meetWords = new Dictionary<int, Data_Word>();

    /// <summary>
    /// Holds two texts per role pair: the first read for a pair keeps the positive key, and a
    /// second one for the same pair is stored under the negated key.
    /// </summary>
    Dictionary<int, Data_Word> dic_fightEndWords = new Dictionary<int, Data_Word>();
    #endregion

    PlayerAdsData playerAds;

    #region 基础设施
    private void Awake()
    {
        // Only the first instance is kept and persists across scenes; a later copy removes this
        // component and returns before loading, so the tables are built once.
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(this);
            return;
        }
        LoadAllReasonAndDescribe();
        LoadWordData();

        LoadAllEndWords();

        LoadFightEndWordData();

        LoadAllCard();

        LoadAllRole();

        LoadAllCardData();

        AdsInit();
    }
    // 开始游戏
    public void StartGame()
    {
        // Refills the pool so index i holds role i + 1, which the start-role removal below depends
        // on.
        lastRoles.Clear();
        for (int i = 1; i < 9; i++)
        {
            lastRoles.Add(i);
        }

        if (startRole == Role.None)
        {
            playRole = GetAliveRandomRole();
        }
        else
        {
            playRole = startRole;
            // Swap-removes the chosen start role by copying the last entry into its slot and
            // dropping the last; this is valid only right after the refill.
            lastRoles[(int)startRole - 1] = lastRoles[lastRoles.Count - 1];
            lastRoles.RemoveAt(lastRoles.Count - 1);
        }
        

        // Integer Random.Range excludes its upper bound, so the start node is 11 to 18.
        site = 10 + UnityEngine.Random.Range(1, 9);

        SceneManager.LoadScene(1);
        // LoadScene completes on a later frame, so subscribing here still catches this load; the
        // handler unsubscribes once Main arrives.
        SceneManager.sceneLoaded += SceneManager_sceneLoaded;
    }

    private Role GetAliveRandomRole()
    {
        // Picks a random pool entry and swap-removes it in constant time; an empty pool gives
        // Range(0, 0) = 0 and the index throws.
        int a = UnityEngine.Random.Range(0, lastRoles.Count);
        int r = lastRoles[a];
        lastRoles[a] = lastRoles[lastRoles.Count - 1];
        lastRoles.RemoveAt(lastRoles.Count - 1);
        return (Role)r;
    }

    /// <summary>
    /// 场景加载完毕以后
    /// </summary>
    /// <param name="arg0"></param>
    /// <param name="arg1"></param>
    private void SceneManager_sceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        if (arg0.name == "Main")
        {
            SceneManager.sceneLoaded -= SceneManager_sceneLoaded;
            LoadMap();
        }
    }

    /// <summary>
    /// 加载地图
    /// </summary>
    private void LoadMap()
    {
        // MainUI assigns itself in its Start, which may run after sceneLoaded fires, so this
        // retries every 0.1 seconds until it is set.
        if (mainUI)
        {
            mainUI.StartWithRole(playRole);
        }
        else
        {
            Invoke("LoadMap", 0.1f);
        }
    }

    /// <summary>
    /// 开始战斗
    /// </summary>
    [ContextMenu("fight_start")]
    public void FightStart()
    {
        if (fightManager)
        {
            // Reaching node 51 ends the run with the current role's ending; otherwise one opponent
            // is drawn and removed from the pool.
            if (site == 51)
            {
                ShowEnding();
                return;
            }
            fightManager.FightStart(playRole, GetAliveRandomRole(), true);
        }
    }

    /// <summary>
    /// 回到主菜单
    /// </summary>
    public void GoBackMainScene()
    {
        // These references belong to the map scene being unloaded; the next scene's MainUI sets
        // mainUI again on the next run.
        fightManager = null;
        mainUI = null;
        lastRoles.Clear();
        SceneManager.LoadScene(0);
    }
    /// <summary>
    /// 战斗成功
    /// </summary>
    /// <param name="successRole">获胜角色</param>
    public void ResetPlayRole(Role successRole)
    {
        // The fight's winner becomes the player's role, and the map panel's texts are refreshed
        // for it.
        playRole = successRole;
        mainUI.UpdatePlayRole(successRole);
    }
    /// <summary>
    /// 刷新位置
    /// </summary>
    public void ReCountSite()
    {
        // Moves to the node one level up that this one feeds into: position p becomes (p + 1) / 2.
        // Example: 17 → 24 → 32 → 41 → 51, so any start reaches 51 after four moves.
        int a = site % 10;
        a = (a + 1) / 2;
        site = 10 * (site / 10 + 1) + a;

        Debug.Log("now site" + site);
    }

    /// <summary>
    /// 加载全局结局
    /// </summary>
    private void LoadAllEndWords()
    {
        string jsonText = endText.text;
        endingWords = JsonConvert.DeserializeObject<string[][]>(jsonText);
    }
    /// <summary>
    /// 记载角色原因和描述
    /// </summary>
    private void LoadAllReasonAndDescribe()
    {
        allreason = allReasonTxt.text.Split('\n');
        alldescribe = allDescribeTxt.text.Split('\n');
    }
    #endregion
    #region 数据加载
    /// <summary>
    /// 加载具体角色
    /// </summary>
    private void LoadAllRole()
    {
        Sprite cardBackSprite = Resources.Load<Sprite>("CardBack");

        // Builds Data_Role_1 to Data_Role_8 by type name through reflection, so those classes must
        // exist in this assembly without a namespace; each gets its card list, max HP and the
        // shared card-back sprite.
        Assembly ass = Assembly.GetExecutingAssembly();
        StringBuilder sb = new StringBuilder();
        sb.Append("Data_Role_");
        for (int i = 0; i < 8; i++)
        {
            sb.Append((i + 1));
            object obj = ass.CreateInstance(sb.ToString());
            Data_Role data = obj as Data_Role;

            allRoleData[i] = data;
            allRoleData[i].holdCard = RoleCards[i];
            allRoleData[i].maxHp = RoleMaxHp[i];

            allRoleData[i].cardBackImg = cardBackSprite;
            // Removes the single digit after the 10-character prefix so the next number can be
            // appended.
            sb.Remove(10, 1);
        }
    }
    /// <summary>
    /// 加载卡牌基础数据
    /// </summary>
    private void LoadAllCardData()
    {

        Sprite[] sprites = Resources.LoadAll<Sprite>("CardImg/");


        Sprite[] spritesById = new Sprite[sprites.Length];
        for (int i = 0; i < sprites.Length; i++)
        {
            // Each sprite name must carry its card id after the first underscore, and that id must
            // be below the sprite count, since it indexes this array.
            int id = int.Parse(sprites[i].name.Split('_')[1]);
            spritesById[id] = sprites[i];
        }

        string[] sourceByLine = allCardDataTxt.text.Split('\n');

        allCardData = new Data_Card[sourceByLine.Length];

        allCardData[0] = new Data_Card()
        {
            cardId = 0
        };

        for (int i = 1; i < sourceByLine.Length; i++)
        {
            string[] arr = sourceByLine[i].Split('\t');

            Data_Card data_Card = new Data_Card()
            {
                cardId = i,
                cardName = arr[0],
                cardEffect = arr[1],
                cardDescribe = arr[2],
                cardSprite = spritesById[i]
            };

            allCardData[i] = data_Card;
        }
    }
    /// <summary>
    /// 加载每张卡牌事件
    /// </summary>
    private void LoadAllCard()
    {
        Assembly ass = Assembly.GetExecutingAssembly();
        StringBuilder sb = new StringBuilder();
        sb.Append("Card_base_");
        // Creates Card_base_0 to Card_base_32 by name; after the 10-character prefix the number is
        // one digit below 10 and two from 10 on, and that many characters are removed.
        for (int i = 0; i < 33; i++)
        {
            sb.Append(i);
            object obj = ass.CreateInstance(sb.ToString());
            allcard[i] = obj as Card_base;
            allcard[i].CardId = i;
            if (i < 10)
                sb.Remove(10, 1);
            else
                sb.Remove(10, 2);
        }
    }

    private Card_base[] allcard = new Card_base[33];


    private void LoadWordData()
    {
        Data_WordJson data = JsonUtility.FromJson<Data_WordJson>(meetText.text);

        for (int i = 0; i < data.list.Count; i++)
        {
            // The key is the prime product for the pair, so a meeting text is found for either
            // order of the two roles; a second entry for the same pair makes Add throw.
            int dicId = primeNums[data.list[i].role1] * primeNums[data.list[i].role2];
            dic_meetWords.Add(dicId, data.list[i]);
        }
    }

    private void LoadFightEndWordData()
    {
        Data_WordJson data = JsonUtility.FromJson<Data_WordJson>(fightEndText.text);
        for (int i = 0; i < data.list.Count; i++)
        {
            int dicId = primeNums[data.list[i].role1] * primeNums[data.list[i].role2];
            if (dic_fightEndWords.ContainsKey(dicId))
            {
                dicId = -dicId;
            }
            dic_fightEndWords.Add(dicId, data.list[i]);
        }
    }

    /// <summary>
    /// 显示结局
    /// </summary>
    private void ShowEnding()
    {
        // Endings are indexed by role number minus one.
        mainUI.endword.ShowEndWord(endingWords[(int)playRole - 1]);
    }

    #endregion

    #region 获取数据
    /// <summary>
    /// 获取角色信息
    /// </summary>
    /// <param name="_role"></param>
    /// <returns></returns>
    public Data_Role GetRoleData(Role _role)
    {
        return allRoleData[(int)_role - 1];
    }

    /// <summary>
    /// 获取角色相遇结局
    /// </summary>
    /// <returns></returns>
    public Data_Word GetWordData(Role _one, Role _two)
    {
        // Uses the same key as LoadWordData; a pair with no meeting text makes the dictionary
        // lookup throw.
        int dicId = primeNums[(int)_one] * primeNums[(int)_two];
        return dic_meetWords[dicId];
    }

    public Data_Word GetSuccessWordData(Role _one, Role _two, bool isOneSuccess)
    {
        // Makes the sign relative to the lower-numbered role: positive when it wins, negative when
        // it loses. Example: roles 5 and 2 with 5 winning becomes "role 2 loses", so the key is
        // -(13 * 5) = -65, the second text stored for that pair.
        if (_one > _two)
        {
            isOneSuccess = !isOneSuccess;
        }
        int dicId = primeNums[(int)_one] * primeNums[(int)_two] * (isOneSuccess ? 1 : -1);
        return dic_fightEndWords[dicId];
    }

    public Card_base GetCardBase(int _cardId)
    {
        return allcard[_cardId];
    }

    public static Data_Card GetCardData(int cardId)
    {
        return allCardData[cardId];
    }

    public static string GetReason(Role _role)
    {
        return allreason[(int)_role];
    }

    public static string GetRoleDescribe(Role _role)
    {
        return alldescribe[(int)_role];
    }
    #endregion

    #region 效果

    /// <summary>
    /// 简单延时器
    /// </summary>
    /// <param name="timer">时间</param>
    /// <param name="ac">事件</param>
    public void SimpleDelayAction(float timer,Action ac)
    {
        // The coroutine runs on this persistent object, so the delay continues across scene loads.
        StartCoroutine(DelayAction(timer, ac));
    }

    IEnumerator DelayAction(float timer,Action ac)
    {
        yield return new WaitForSeconds(timer);
        ac?.Invoke();
    }



    /// <summary>
    /// UI图片移动
    /// </summary>
    /// <param name="card">目标</param>
    /// <param name="timer">时间</param>
    /// <param name="complete">完成</param>
    /// <param name="startPos">起点</param>
    /// <param name="endPos">终点</param>
    /// <param name="startScale">初始大小</param>
    /// <param name="endScale">最终大小</param>
    /// <param name="ratio">路径比例</param>
    public void TweenUIImage(OneCard card,float timer, Action complete, Vector2 startPos, Vector2 endPos, float startScale, float endScale,Func<float,Tuple<float,float>> ratio = null)
    {
        // ratio maps the elapsed fraction to a pair: Item1 scales the move from startPos to endPos
        // and Item2 the scale change; the default moves both linearly.
        if(ratio == null)
        {
            ratio = Line;
        }
        StartCoroutine(DelayAction(card,timer,complete,startPos,endPos,startScale,endScale,ratio));
    }
    /// <summary>
    /// 默认插值
    /// </summary>
    /// <param name="_ratio"></param>
    /// <returns></returns>
    private static Tuple<float,float> Line(float _ratio)
    {
        return new Tuple<float, float>(_ratio,_ratio);
    }

    IEnumerator DelayAction(OneCard card,float timer, Action complete, Vector2 startPos, Vector2 endPos, float startScale, float endScale, Func<float, Tuple<float, float>> ratio)
    {
        card.SetSacle(startScale);
        card.rectTransform.position = startPos;
        float startTime = Time.time;
        float timeRatio = 0;
        Vector2 subPos = endPos - startPos;
        float subSize = endScale - startScale;
        // Runs once per frame. The first pass is on the calling frame with fraction 0, and the
        // loop ends on the first frame whose fraction reaches 1, capped there so the card stops on
        // its end; a zero timer goes there at once. Example: with timer 0.5, after 0.25 s the
        // fraction is 0.5, so the card sits halfway.
        while (timeRatio<1)
        {
            timeRatio = timer > 0 ? Mathf.Clamp01((Time.time - startTime) / timer) : 1;
            
            Tuple<float,float> r = ratio(timeRatio);
            card.rectTransform.position = startPos + subPos * r.Item1;
            card.SetSacle(startScale + subSize * r.Item2);
            yield return null;
        }
        // complete runs one frame after the last step.
        yield return null;
        complete?.Invoke();
    }
    #endregion
    #region 广告

    public void AdsInit()
    {
        playerAds = new PlayerAdsData();
        playerAds.Init();
    }

    public void PlayOneAD()
    {
        // Ad calls are skipped until AdsInit has created the ad data.
        if (playerAds != null)
        {
            playerAds.ShowAdsByType(AdsType.Video);
        }
    }

    public void LoadOneAd()
    {
        if(playerAds != null)
        {
            playerAds.LoadOneAd();
        }
    }
    #endregion
}
