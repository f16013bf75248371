/*
 * Runs a five-turn card duel between two roles and drives its UI. FightManager deals the opening
 * hands, optionally plays a pre-fight dialogue, animates drawn and played cards, and waits for
 * Confirm. Once the last played card lands, OneTurnFight applies card effects, records atk/def
 * snapshots, and passes TurnFightProcess to fightProcess. Each OnceFightRole then deals damage
 * through its event hooks, and after a 0.5 s delay FightManager.FightEnd either draws for the next
 * turn or ends the fight. A fight can also end early when a role's HP reaches 0, so FightEnd and
 * EndOneFight both return early once fightState is end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds one duel's UI and flow state; role A sits on the player side (playerHand, playerDeck,
/// playerAttr) and role B on the enemy side.
/// </summary>
public class FightManager : MonoBehaviour
{
    public PlayerHand playerHand;
    public PlayerHand enemyHand;
    public Image playerWordImg;
    public Image enemyWordImg;
    private Text playerWordText;
    private Text enemyWordText;
    public Button confirmBtn;
    public GameObject tipText;
    public FightProcess fightProcess;
    public Image playerDeck;
    public Image enemyDeck;
    /// <summary>
    /// Field slots: indices 0 and 1 receive role B's played cards, indices 2 and 3 receive role
    /// A's.
    /// </summary>
    public Image[] fields;
    public Text playerAttr;
    public Text enemyAttr;
    /// <summary>
    /// Pool parent for animated card views: child 0 is the template to clone and is never handed
    /// out by GetOneTweenImg.
    /// </summary>
    public Transform tweenImg;
    public OneCard displayCard;

    /// <summary>
    /// One OneTurnFight and two OnceFightRole instances are reused across fights; FightStart resets
    /// them and ExitFight clears them.
    /// </summary>
    private OneTurnFight oneTurnFight = new OneTurnFight();
    private OnceFightRole fightRole_A = new OnceFightRole();
    private OnceFightRole fightRole_B = new OnceFightRole();

    private float drawTweenTime = 0.5f;
    private float playCardAniTime = 0.6f;

    [Header("CardScale")]
    /// <summary>
    /// 卡牌界面在卡牌堆上的缩放大小
    /// </summary>
    public float deckCardScale;
    /// <summary>
    /// 卡牌界面在手牌界面上的缩放大小
    /// </summary>
    public float handCardScale;
    /// <summary>
    /// 卡牌界面在领域上的缩放大小
    /// </summary>
    public float fieldCardScale;
    /// <summary>
    /// 卡牌界面在墓地上的缩放大小
    /// </summary>
    public float graveCardScale;

    /// <summary>
    /// Turns are counted from 1, and the fight ends when FightEnd pushes this past 5.
    /// </summary>
    private int turnCount;
    public int TurnCount => turnCount;
    public FightState fightState;
    /// <summary>
    /// Holds the four field cards captured in FightEnd so they can be hidden before OverCount
    /// clears fieldCard.
    /// </summary>
    private OneCard[] sendGraveThisTurn = new OneCard[4];
    /// <summary>
    /// Cached waits reused by SpeakFunc: 0.1 s per typed character and 0.8 s before a finished
    /// line's bubble is hidden.
    /// </summary>
    private WaitForSeconds speakWait = new WaitForSeconds(0.1f);
    private WaitForSeconds speakWait2 = new WaitForSeconds(0.8f);
    private StringBuilder speakBuilder = new StringBuilder();
    private StringBuilder attr_sb = new StringBuilder();
    /// <summary>
    /// Separator placed between entries in the attribute texts built by UpdatePlayerAttr.
    /// </summary>
    private string attr_inter = "  ";


    void Awake()
    {
    }

    /// <summary>
    /// Registers with GameManager and caches the bubble texts, then hides itself until FightStart
    /// activates it.
    /// </summary>
    void Start()
    {
        GameManager.Instacne.fightManager = this;

        playerWordText = playerWordImg.GetComponentInChildren<Text>();
        enemyWordText = enemyWordImg.GetComponentInChildren<Text>();
        gameObject.SetActive(false);

        confirmBtn.onClick.AddListener(Confirm);
    }

    /// <summary>
    /// Must run before any other flow method, because it binds both roles to the shared
    /// OneTurnFight and resets turnCount to 1.
    /// </summary>
    public void FightStart(Role one, Role two, bool player)
    {
        gameObject.SetActive(true);
        fightProcess.gameObject.SetActive(false);
        displayCard.gameObject.SetActive(false);
        oneTurnFight.ResetThis(fightRole_A, fightRole_B);
        fightRole_A.GetRole(one, oneTurnFight);
        fightRole_B.GetRole(two, oneTurnFight);
        turnCount = 1;

        ShowUIWhenFightStart();
        // Each DrawCard call draws one card for each side, so this deals five cards per hand.
        for (int i = 0; i < 5; i++)
        {
            DrawCard();
        }

        // Both branches end with a sixth draw: directly here, or through ShowWord once the
        // dialogue finishes, since DrawCard is passed as SpeakFunc's end action.
        if (player)
        {
            playerHand.SetFightRole(fightRole_A);
            enemyHand.SetFightRole(fightRole_B);
            ShowWord(one, two);
        }
        else
        {
            DrawCard();
            fightState = FightState.show;
        }
    }

    /// <summary>
    /// 进入战斗显示相关UI
    /// </summary>
    void ShowUIWhenFightStart()
    {
        UpdatePlayerAttr();

        playerDeck.gameObject.SetActive(true);
        playerDeck.sprite = fightRole_A.data.cardBackImg;
        enemyDeck.gameObject.SetActive(true);
        enemyDeck.sprite = fightRole_B.data.cardBackImg;

        playerHand.Clear();
        enemyHand.Clear();

        enemyWordImg.gameObject.SetActive(false);
        playerWordImg.gameObject.SetActive(false);
        tipText.gameObject.SetActive(false);
    }

    /// <summary>
    /// 抽牌
    /// 抽牌效果较复杂，首先要根据抽牌动画找到一个OneCard类型的动画卡牌界面，再设置它的内容
    /// </summary>
    public void DrawCard()
    {
        // On turn 5 both deck images are hidden, since the draw made on that turn is the last
        // before the fight ends.
        if (TurnCount == 5)
        {
            playerDeck.gameObject.SetActive(false);
            enemyDeck.gameObject.SetActive(false);
        }

        int cardId_player = fightRole_A.GetOneCardFromDeck();
        int cardId_enemy = fightRole_B.GetOneCardFromDeck();

        // Both animated cards are activated before the second is requested, so the pool hands out
        // two distinct objects.
        OneCard tween = GetOneTweenImg();
        tween.SetCardData(GameManager.GetCardData(cardId_player));
        GameManager.Instacne.TweenUIImage(tween, drawTweenTime, null,
            playerDeck.rectTransform.position, playerHand.rectTransform.position,
            deckCardScale, handCardScale, Hover);

        OneCard tween2 = GetOneTweenImg();
        tween2.SetCardData(GameManager.GetCardData(cardId_enemy));
        // Only the second tween carries the end callback; both tweens share drawTweenTime, so they
        // are handed to their hands together.
        GameManager.Instacne.TweenUIImage(tween2, drawTweenTime, () => DrawCardEnd(tween, tween2),
            enemyDeck.rectTransform.position, enemyHand.rectTransform.position,
            deckCardScale, handCardScale, Hover);
    }

    /// <summary>
    /// Tween curve for draws: the first value is the progress unchanged, and the alpha rises 1.5
    /// times as fast and is capped at 1 (ratio 0.4 gives alpha 0.6; from about 0.67 on, alpha is
    /// 1).
    /// </summary>
    public Tuple<float, float> Hover(float ratio)
    {
        float alpha = ratio * 1.5f;
        if(alpha > 1)
        {
            alpha = 1;
        }
        return new Tuple<float, float>(ratio,alpha);
    }
    void DrawCardEnd(OneCard one, OneCard two)
    {
        playerHand.GetOneCard(one);
        enemyHand.GetOneCard(two);
    }

    /// <summary>
    /// 在卡牌界面上点击确定
    /// </summary>
    public void Confirm()
    {
        // Both hands need a chosen card, including the enemy's; otherwise only the tip is shown
        // and nothing is played.
        if (playerHand.thisHandChooseCard == null || enemyHand.thisHandChooseCard == null)
        {
            tipText.gameObject.SetActive(true);
            return;
        }
        else
        {
            tipText.gameObject.SetActive(false);
        }

        playerHand.Confirm();
        enemyHand.Confirm();

        PlayCard();
    }

    /// <summary>
    /// 在玩家确定出卡后播放一些动画，播放完动画后调用FightProcess演出过程
    /// </summary>
    public void PlayCard()
    {
        // Switching to count marks the turn as resolving until FightEnd or SpeakFunc sets show
        // again.
        fightState = FightState.count;

        // Reads fieldCard[0] and fieldCard[1] of each role, so each side must have two field cards
        // by the time Confirm calls this.
        GameManager.Instacne.TweenUIImage(fightRole_B.fieldCard[0], playCardAniTime, null,
            fightRole_B.fieldCard[0].transform.position, fields[0].transform.position,
            handCardScale, fieldCardScale, PlayTween);
        GameManager.Instacne.TweenUIImage(fightRole_B.fieldCard[1], playCardAniTime, null,
            fightRole_B.fieldCard[1].transform.position, fields[1].transform.position,
            handCardScale, fieldCardScale, PlayTween);
        GameManager.Instacne.TweenUIImage(fightRole_A.fieldCard[0], playCardAniTime, null,
            fightRole_A.fieldCard[0].transform.position, fields[2].transform.position,
            handCardScale, fieldCardScale, PlayTween);
        // Only this last tween starts turn resolution, and all four share playCardAniTime, so
        // effects are counted once every card reaches its field.
        GameManager.Instacne.TweenUIImage(fightRole_A.fieldCard[1], playCardAniTime,
            oneTurnFight.TurnFightStart,
            fightRole_A.fieldCard[1].transform.position, fields[3].transform.position,
            handCardScale, fieldCardScale, PlayTween);
    }

    /// <summary>
    /// Play-card curve: scale climbs to 1 by ratio 0.7, and alpha goes 0.8×ratio up to 0.56 and
    /// then linearly to 0.99 at ratio 1 (0.35 gives scale 0.5 and alpha 0.28; 0.85 gives scale 1
    /// and alpha 0.775).
    /// </summary>
    Tuple<float, float> PlayTween(float _ratio)
    {
        float alpha = 0;
        if (_ratio < 0.7f)
        {
            alpha = _ratio * 0.8f;
        }
        else
        {
            // Starts at 0.56, the value the first branch reaches at 0.7, so alpha stays continuous
            // across the switch.
            alpha = 0.56f + 0.43f * (_ratio - 0.7f) / 0.3f;
        }

        float scale = 0;
        if (_ratio < 0.7f)
        {
            scale = _ratio * 10f / 7f;
        }
        else
        {
            scale = 1;
        }
        return new Tuple<float, float>(scale, alpha);
    }

    /// <summary>
    /// 一个回合打出四张牌结算之后的操作
    /// </summary>
    public void FightEnd()
    {
        // A lethal hit during resolution already ran EndOneFight, so the later call from
        // OneTurnFight.TurnEnd stops here.
        if (fightState == FightState.end)
        {
            return;
        }
        OneCard a = fightRole_A.fieldCard[0];
        OneCard b = fightRole_A.fieldCard[1];
        OneCard c = fightRole_B.fieldCard[0];
        OneCard d = fightRole_B.fieldCard[1];

        sendGraveThisTurn[0] = a;
        sendGraveThisTurn[1] = b;
        sendGraveThisTurn[2] = c;
        sendGraveThisTurn[3] = d;

        // Hides the cards while fieldCard still holds them; OverCount below empties fieldCard and
        // moves the field ids to grave.
        SetSendGraveCardActiveFalse();

        fightRole_A.OverCount();
        fightRole_B.OverCount();

        UpdatePlayerAttr();

        // The turn that raises the count to 6 is the fifth, so the fight ends on HP comparison
        // instead of drawing.
        turnCount++;
        if(turnCount > 5)
        {
            playerHand.Clear();
            enemyHand.Clear();
            EndOneFight();
            return;
        }
        DrawCard();
        fightState = FightState.show;
    }

    private void SetSendGraveCardActiveFalse()
    {
        for(int i = 0; i < 4; i++)
        {
            sendGraveThisTurn[i].gameObject.SetActive(false);
        }
    }

    public void EndOneFight()
    {
        if(FightState.end == fightState)
        {
            return;
        }
        Debug.Log("endonefight" + fightState);
        fightState = FightState.end;

        UpdatePlayerAttr();
        // Ties go to role A; only when B has more HP is GameManager.ResetPlayRole called for B's
        // role.
        if (fightRole_A.nowHp >= fightRole_B.nowHp)
        {
            Data_Word data = GameManager.Instacne.GetSuccessWordData(fightRole_A.belongRole, fightRole_B.belongRole, true);
            StartCoroutine(SpeakFunc(data, ExitFight));
            Debug.Log("角色a获胜");
        }
        else
        {
            Debug.Log("角色b获胜");
            Data_Word data = GameManager.Instacne.GetSuccessWordData(fightRole_A.belongRole, fightRole_B.belongRole, false);
            StartCoroutine(SpeakFunc(data, ExitFight));
            GameManager.Instacne.ResetPlayRole(fightRole_B.belongRole);
        }
    }

    public void ExitFight()
    {
        fightRole_A.Clear();
        fightRole_B.Clear();
        CloseTweenImg();

        gameObject.SetActive(false);

        GameManager.Instacne.ReCountSite();
        GameManager.Instacne.mainUI.EndFight();
    }

    /// <summary>
    /// Sets fightState to word, so the dialogue runs before the sixth opening draw that SpeakFunc
    /// triggers at its end.
    /// </summary>
    private void ShowWord(Role _one, Role _two)
    {
        Data_Word data = GameManager.Instacne.GetWordData(_one, _two);
        fightState = FightState.word;
        StartCoroutine(SpeakFunc(data, DrawCard));
    }


    IEnumerator SpeakFunc(Data_Word _data, Action speakEnd)
    {
        // A line goes to the player bubble when its speaker flag matches whether role1 is A. For
        // example, role1 = A with flag true, or role1 = B with flag false, both give the player
        // bubble.
        bool role1IsA = _data.role1 == (int)fightRole_A.belongRole;
        for (int i = 0; i < _data.speakContent.Length; i++)
        {
            Text showtext;
            Image showimg;
            if (role1IsA == _data.speakRole[i])
            {
                showimg = playerWordImg;
                showtext = playerWordText;
            }
            else
            {
                showimg = enemyWordImg;
                showtext = enemyWordText;
            }
            showimg.gameObject.SetActive(true);
            speakBuilder.Clear();
            for (int j = 0; j < _data.speakContent[i].Length; j++)
            {
                speakBuilder.Append(_data.speakContent[i][j]);
                showtext.text = speakBuilder.ToString();
                // Reveals one character per wait, rebuilding the whole string each time from the
                // reused builder.
                yield return speakWait;
            }
            yield return speakWait2;
            showimg.gameObject.SetActive(false);
        }
        // Runs the end action before setting fightState to show.
        speakEnd?.Invoke();
        fightState = FightState.show;
    }
    
    /// <summary>
    /// Player text lists non-zero attributes, then HP, then the role name; enemy text mirrors this
    /// with the name first, then HP, then non-zero attributes.
    /// </summary>
    void UpdatePlayerAttr()
    {
        attr_sb.Clear();
        foreach (var item in fightRole_A.data.attrDic)
        {
            if (item.Value != 0)
                attr_sb.AppendFormat("{0}:{1}{2}", item.Key, item.Value, attr_inter);
        }
        attr_sb.AppendFormat("血量:{0}/{1}{2}",fightRole_A.nowHp,fightRole_A.data.maxHp,attr_inter);
        attr_sb.Append(fightRole_A.belongRole.ToString());
        playerAttr.text = attr_sb.ToString();
        attr_sb.Clear();
        attr_sb.Append(fightRole_B.belongRole.ToString());
        attr_sb.AppendFormat("{0}血量:{1}/{2}",attr_inter,fightRole_B.nowHp,fightRole_B.data.maxHp);
        foreach(var item in fightRole_B.data.attrDic)
        {
            if(item.Value != 0)
                attr_sb.AppendFormat("{0}{1}:{2}", attr_inter ,item.Key, item.Value);
        }
        enemyAttr.text = attr_sb.ToString();
    }

    #region TweenImg
    /// <summary>
    /// Returns the first inactive pooled card after the template, cloning the template under
    /// tweenImg when none is free, and activates it before returning.
    /// </summary>
    public OneCard GetOneTweenImg()
    {
        OneCard re = null;
        for (int i = 1; i < tweenImg.childCount; i++)
        {
            GameObject go = tweenImg.GetChild(i).gameObject;
            if (!go.activeSelf)
            {
                re = go.GetComponent<OneCard>();
                break;
            }
        }
        if (re == null)
        {
            re = Instantiate(tweenImg.GetChild(0).gameObject, tweenImg).GetComponent<OneCard>();
        }
        re.gameObject.SetActive(true);
        return re;
    }
    public void CloseTweenImg()
    {
        foreach (Transform child in tweenImg)
        {
            child.gameObject.SetActive(false);
        }
    }
    #endregion

}

/// <summary>
/// One side's per-fight state: card id piles (deck, hand, field, grave), HP, this turn's
/// atk/def/dam, and hook events that card effects can subscribe to.
/// </summary>
public class OnceFightRole
{
    public Data_Role data;
    public int nowHp;
    public Role belongRole;

    bool active;

    public int atk;
    public int def;
    public int dam;
    public string hpText;

    /*Deck: 初始时有十张牌，随机顺序进行抽牌操作
     *Hand: 手牌
     *Field: 领域，输入卡牌的领域，一个回合会有4个领域（4张牌直接进入领域），每个领域只能存有一张牌，在一个回合会结束领域里的牌会移动到墓地
     *Grave: 墓地，会存储玩家进入领域所有卡牌
     * */
    public List<int> deck = new List<int>(10);
    public List<int> hand = new List<int>(6);
    public List<int> field = new List<int>(2);
    public List<int> grave = new List<int>(10);
    public List<OneCard> fieldCard = new List<OneCard>(2);
    /// <summary>
    /// Static scratch buffer shared by every instance for Riffle; it grows when a deck is larger
    /// than it.
    /// </summary>
    static int[] helpRiffle = new int[10];

    /// <summary>
    /// Appends to the deck instead of replacing it, so Clear (run by ExitFight) must come before
    /// the role is reused.
    /// </summary>
    public void GetRole(Role _role, OneTurnFight _otf)
    {
        belongRole = _role;
        data = GameManager.Instacne.GetRoleData(_role);
        data.AddOneFight(_otf, this);
        nowHp = data.maxHp;
        hpText = $"{nowHp} / {data.maxHp}";
        for (int i = 0; i < data.holdCard.Length; i++)
        {
            deck.Add(data.holdCard[i]);
        }
        Riffle();
        active = true;
    }

    /// <summary>
    /// Resets the piles and hook events so that effects subscribed in one fight do not fire in the
    /// next; cardEffect slots are left as they are.
    /// </summary>
    public void Clear()
    {
        active = false;
        deck.Clear();
        hand.Clear();
        field.Clear();
        fieldCard.Clear();
        grave.Clear();
        ac_countDamageBeginPre = null;
        ac_countDamageBegin = null;
        ac_countDamageEnd = null;
        ac_takeDamageBegin = null;
        ac_takeDamageBeginBack = null;
        ac_takeDamageBeginEnd = null;
        ac_takeDamageEnd = null;
        ac_turnEnd = null;
    }

    /// <summary>
    /// Shuffles by drawing without replacement. For example, with [a,b,c] and a first pick of index
    /// 1, deck[0] becomes b and c moves into slot 1, leaving [a,c] to pick from.
    /// </summary>
    public void Riffle()
    {
        if(helpRiffle.Length < deck.Count)
        {
            helpRiffle = new int[deck.Count];
        }
        for (int i = 0; i < deck.Count; i++)
        {
            helpRiffle[i] = deck[i];
        }

        int count = deck.Count;
        for (int i = 0; i < deck.Count; i++)
        {
            int vec = UnityEngine.Random.Range(0, count);
            deck[i] = helpRiffle[vec];
            count--;
            helpRiffle[vec] = helpRiffle[count];
        }
    }

    /// <summary>
    /// 从卡组获取一张牌操作
    /// </summary>
    /// <returns>抽出的牌在表格中ID</returns>
    public int GetOneCardFromDeck()
    {
        // An inactive role draws nothing and returns -1.
        if (!active)
        {
            return -1;
        }
        // The end of the list is the top of the deck, so drawing removes the last id and moves it
        // into hand.
        int count = deck.Count - 1;
        int outCard = deck[count];
        deck.RemoveAt(count);
        hand.Add(outCard);
        return outCard;
    }

    /// <summary>
    /// 出一张牌操作
    /// </summary>
    /// <param name="_onecard"></param>
    public void ShowCard(OneCard _onecard)
    {
        // Remove drops only the first matching id, so a duplicate card id in hand loses one copy.
        // field and fieldCard stay parallel by index.
        int _cardId = _onecard.card_base.CardId;
        hand.Remove(_cardId);
        field.Add(_cardId);
        fieldCard.Add(_onecard);
    }

    //轮换卡牌
    public void OverCount()
    {
        // Expects exactly the two cards played this turn to be in field.
        grave.Add(field[0]);
        grave.Add(field[1]);
        field.Clear();
        fieldCard.Clear();
    }

    /// <summary>
    /// 将牌送入墓地操作
    /// </summary>
    /// <param name="_cardId"></param>
    public void SendCardToGrave(int _cardId)
    {
        hand.Remove(_cardId);
        grave.Add(_cardId);
    }

    /*攻击属性处理*/
    public delegate void AC_RefInt(ref int f, OnceFightRole fightRole);

    /// <summary>
    /// 在计算攻防前
    /// </summary>
    public event AC_RefInt ac_countDamageBegin;
    public event AC_RefInt ac_countDamageBeginPre;
    /// <summary>
    /// 在攻防值计算过程后
    /// </summary>
    public event AC_RefInt ac_countDamageEnd;
    
    /// <summary>
    /// 在计算受伤之前
    /// </summary>
    public event AC_RefInt ac_takeDamageBegin;
    public event AC_RefInt ac_takeDamageBeginBack;
    public event AC_RefInt ac_takeDamageBeginEnd;
    /// <summary>
    /// 计算完受伤扣血之后
    /// </summary>
    public event AC_RefInt ac_takeDamageEnd;

    public event Action<OnceFightRole> ac_turnEnd;
    /// <summary>
    /// One effect per field slot, indexed like field; OneTurnFight.TurnFightStart runs them
    /// null-safely.
    /// </summary>
    public Action<OnceFightRole, OnceFightRole, OneTurnFight>[] cardEffect = new Action<OnceFightRole, OnceFightRole, OneTurnFight>[2];

    /// <summary>
    /// 攻防计算
    /// </summary>
    /// <param name="oppsite">敌方对象</param>
    public void CountDamage(OnceFightRole oppsite)
    {
        // Base damage is atk minus the opponent's def, floored at 0 (atk 5 against def 3 gives 2).
        // The hooks below may still change it by ref.
        dam = atk - oppsite.def;
        if (dam < 0) dam = 0;

        // Pre runs before Begin, and both run before the opponent takes the hit; End sees the
        // final value after HP has changed.
        ac_countDamageBeginPre?.Invoke(ref dam, this);
        ac_countDamageBegin?.Invoke(ref dam, this);
        oppsite.TakeDamage(dam);
        ac_countDamageEnd?.Invoke(ref dam, this);
    }

    /// <summary>
    /// 受到攻击
    /// </summary>
    /// <param name="_damage">受到的伤害</param>
    public virtual void TakeDamage(int _damage)
    {
        // The three hooks run in this fixed order, each receiving the value left by the one
        // before.
        ac_takeDamageBegin?.Invoke(ref _damage, this);
        ac_takeDamageBeginBack?.Invoke(ref _damage, this);
        ac_takeDamageBeginEnd?.Invoke(ref _damage, this);

        Debug.Log($"{belongRole} 承受伤害{_damage}");
        nowHp -= _damage;
        // Clamping to 0..maxHp means a negative damage value left by a hook heals, but never above
        // max.
        nowHp = Mathf.Clamp(nowHp, 0, data.maxHp);

        // At 0 HP the fight ends immediately, though the rest of this method and any pending
        // counterattack still run.
        if (nowHp <= 0)
        {
            nowHp = 0;
            GameManager.Instacne.fightManager.EndOneFight();
        }

        ac_takeDamageEnd?.Invoke(ref _damage, this);

        hpText = $"{nowHp} / {data.maxHp}";
    }

    /// <summary>
    /// 刷新属性
    /// </summary>
    public void ResetCount()
    {
        atk = 0;
        def = 0;
        dam = 0;
    }

    /// <summary>
    /// 回合结束
    /// </summary>
    public void TurnEnd()
    {
        ac_turnEnd?.Invoke(this);
    }

    /// <summary>
    /// 恢复血量
    /// </summary>
    /// <param name="val"></param>
    public void RecoverHp(int val)
    {
        // Only the upper bound is enforced; a negative val lowers HP without any check.
        nowHp += val;
        if(nowHp > data.maxHp)
        {
            nowHp = data.maxHp;
        }
        hpText = $"{nowHp} / {data.maxHp}";
    }
}
/// <summary>
/// Resolves one turn for the two roles bound by ResetThis and records the intermediate stats for
/// the fight animation.
/// </summary>
public class OneTurnFight
{
    public OnceFightRole one;
    public OnceFightRole two;
    private int turnCount;
    int[] cardIds = new int[4];
    /// <summary>
    /// Four snapshots of (one.atk, one.def, two.atk, two.def), taken after each card effect in play
    /// order.
    /// </summary>
    int[] atkdefNums = new int[16];
    #region TurnFightActions
    /// <summary>
    /// 当一回合战斗结束的时候调用
    /// </summary>
    public event Action<OneTurnFight> ac_turnFightEnd;
    /// <summary>
    /// 当一回合战斗开始时调用
    /// </summary>
    public event Action ac_turnFightBegin;
    /// <summary>
    /// 当这一轮牌效果加成时调用
    /// </summary>
    public event Action<OneTurnFight> ac_effectCountBegin;
    #endregion

    public int TurnCount => turnCount;

    /// <summary>
    /// Drops all turn-level hook subscribers from a previous fight before the roles re-register.
    /// </summary>
    public void ResetThis(OnceFightRole _one, OnceFightRole _two)
    {
        one = _one;
        two = _two;
        ac_turnFightBegin = null;
        ac_turnFightEnd = null;
        ac_effectCountBegin = null;
        turnCount = 1;
    }

    /// <summary>
    /// 一轮战斗开始（手动添加计算攻防操作）
    /// </summary>
    public void TurnFightStart()
    {
        // Stats restart from 0 each turn, so only this turn's cards and hooks build atk/def.
        one.ResetCount();
        two.ResetCount();
        ac_turnFightBegin?.Invoke();

        #region setCount
        // Each field card receives its owner and slot index before any effect runs.
        GameManager.Instacne.GetCardBase(one.field[0]).AddEffect(one, 0, this);
        GameManager.Instacne.GetCardBase(one.field[1]).AddEffect(one, 1, this);
        GameManager.Instacne.GetCardBase(two.field[0]).AddEffect(two, 0, this);
        GameManager.Instacne.GetCardBase(two.field[1]).AddEffect(two, 1, this);
        cardIds[0] = one.field[0];
        cardIds[1] = one.field[1];
        cardIds[2] = two.field[0];
        cardIds[3] = two.field[1];

        ac_effectCountBegin?.Invoke(this);
        // Effects run in order A slot 0, A slot 1, B slot 0, B slot 1, so each snapshot is
        // cumulative. An empty effect slot repeats the previous snapshot.
        one.cardEffect[0]?.Invoke(one, two, this);
        FillCount(0);
        one.cardEffect[1]?.Invoke(one, two, this);
        FillCount(4);
        two.cardEffect[0]?.Invoke(two, one, this);
        FillCount(8);
        two.cardEffect[1]?.Invoke(two, one, this);
        FillCount(12);
        #endregion

        // Passes TurnFightProcess along with the snapshots and the four card ids (A's two first,
        // then B's).
        GameManager.Instacne.fightManager.fightProcess.ShowFightProcess(TurnFightProcess,ref atkdefNums, ref cardIds);
    }

    void FillCount(int i)
    {
        atkdefNums[i++] = one.atk;
        atkdefNums[i++] = one.def;
        atkdefNums[i++] = two.atk;
        atkdefNums[i++] = two.def;
    }

    /// <summary>
    /// A hits B before B hits back, so if B dies, EndOneFight has already run when B's
    /// counterattack resolves.
    /// </summary>
    void TurnFightProcess()
    {
        VoiceManager.Instacne.PlaySound("atk");
        one.CountDamage(two);
        two.CountDamage(one);
        GameManager.Instacne.SimpleDelayAction(0.5f, TurnEnd);
    }

    /// <summary>
    /// Role hooks run first, then turn hooks, then FightManager.FightEnd.
    /// </summary>
    void TurnEnd()
    {
        one.TurnEnd();
        two.TurnEnd();
        ac_turnFightEnd?.Invoke(this);
        GameManager.Instacne.fightManager.FightEnd();
        // Incremented after FightEnd, so anything called from FightEnd still reads the old turn
        // number.
        turnCount++;
    }
}
