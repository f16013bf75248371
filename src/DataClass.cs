/*
 * Defines the card effects: Card_base.AddEffect stores a card's Effect as a delegate in a role's
 * cardEffect slot, and that delegate is later called with the owning role, the opposing role and
 * the turn fight. Most subclasses change atk, def or hp at once. Others attach handlers to role or
 * fight hooks, and most of those handlers remove themselves when they run, so they act once. Cards
 * also share state through the role's attribute dictionary, such as "节奏", which Card_base_15, 16
 * and 18 read and Card_base_17 raises.
 */
using UnityEngine;

public class DataClass
{

}
public class Card_base
{
    /// <summary>
    /// 卡牌编号
    /// </summary>
    public int CardId;
    /// <summary>
    /// 自身 对方 环境
    /// </summary>
    public virtual void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
	{
    }
    /// <summary>
    /// Stores a delegate bound to this card instance. Card_base_29 and Card_base_30 later find
    /// their owner by comparing slot entries with Effect, which matches only a delegate built from
    /// the same method on the same instance.
    /// </summary>
    public virtual void AddEffect(OnceFightRole self, int site, OneTurnFight environment)
	{
        self.cardEffect[site] = Effect;
    }
    public void Log(string s)
	{
        // Every card logs through here, passing a short id string such as "3.1" that tells which
        // branch ran.
        Debug.Log("卡牌发动效果 id："+s);
    }

}

/// <summary>
/// Does not override Effect, so playing it runs the empty base Effect and changes nothing.
/// </summary>
public class Card_base_0 : Card_base//默认基础
{


}
public class Card_base_1 : Card_base //基础攻击
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        self.atk++;
        Log("1");
    }
}
public class Card_base_2 : Card_base//基础防御
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        self.def++;
        Log("2");
    }
}
public class Card_base_3 : Card_base//望梅止渴
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        self.def++;
        // Def always rises by 1 first. A tie in hp counts as ahead, so 5 vs 5 gives def +2 in
        // total, while 4 vs 5 gives def +1 and atk +1.
        if (self.nowHp >= opposite.nowHp)
        {
            Log("3.1");
            self.def++;
        }
        else
        {
            Log("3.2");
            self.atk++;
        }
    }
}
public class Card_base_4 : Card_base//全面
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        self.atk++;
        self.def++;
        Log("4");
    }
}
public class Card_base_5 : Card_base//背水一战
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        // Trades 1 hp for 3 atk by lowering nowHp directly instead of going through TakeDamage.
        self.atk += 3;
        self.nowHp--;
        Log("5");
    }
}
public class Card_base_6 : Card_base//战斗冲刺
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        // Only TurnCount exactly 5 gives the +5 bonus; any other turn gives +1.
        if (environment.TurnCount == 5)
        {
            self.atk += 5;
            Log("6.1");
        }
        else
        {
            self.atk++;
            Log("6.2");
        }
    }
}
public class Card_base_7 : Card_base//隐匿
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        self.def++;
        Log("7,1");

        // Starts a three-step chain. EndCheck waits for the next damage taken, AddBuff waits for
        // the turn end, and Double_Damage waits for the next damage count. Each step removes
        // itself when it runs.
        self.ac_takeDamageEnd += EndCheck;
    }

    private void EndCheck(ref int dam, OnceFightRole fightRole)
    {
        // Only a hit reduced to 0 arms the buff. EndCheck unhooks itself either way, so a nonzero
        // hit ends the chain here.
        if (dam == 0)
        {
            Log("7,2");

            fightRole.ac_turnEnd += AddBuff;
        }
        fightRole.ac_takeDamageEnd -= EndCheck;
    }

    private void AddBuff(OnceFightRole fightRole)
    {
        Log("7.25");

        fightRole.ac_turnEnd -= AddBuff;
        fightRole.ac_countDamageBegin += Double_Damage;
        fightRole.data.SetAttr("隐身", 1);
    }

    private void Double_Damage(ref int f, OnceFightRole fightRole)
    {
        Log("7,3");

        // Doubles the damage being counted, so 3 becomes 6, and then clears the "隐身" mark that
        // AddBuff set.
        f = f * 2;
        fightRole.ac_countDamageBegin -= Double_Damage;
        fightRole.data.SetAttr("隐身", 0);
    }
}
public class Card_base_8 : Card_base//真
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        self.ac_countDamageBeginPre += TrueDamage;      
               
    }

    private void TrueDamage(ref int dam, OnceFightRole fightRole)
    {
        Log("8");
        // Adds 1 to the role's dam field rather than to the ref value, then unhooks so the bonus
        // applies once.
        fightRole.dam++;
        fightRole.ac_countDamageBeginPre -= TrueDamage;
    }
}
public class Card_base_9 : Card_base//温故知新
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        self.def++;
        Log("9,1");
        // Hooks the opponent's damage count, so the penalty lands on the opponent and not on the
        // card's owner.
        opposite.ac_countDamageBegin += TrueDamage;        
    }

    private void TrueDamage(ref int dam, OnceFightRole fightRole)
    {
        // While the opponent's atk is 0 the handler stays attached and checks again the next time
        // the hook fires. Once it deals its 1 damage, it unhooks.
        if(fightRole.atk>0)
		{
            fightRole.TakeDamage(1);
            fightRole.ac_countDamageBegin -= TrueDamage;
            Log("9,2");
        }
           
    }
}
public class Card_base_10 : Card_base//痛打落水狗
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        // Attack grows by the opponent's missing hp: maxHp 10 and nowHp 6 give +4.
        self.atk += opposite.data.maxHp - opposite.nowHp;

        self.ac_takeDamageBegin += DoubleTake;
        Log("10");
    }

    private void DoubleTake(ref int dam, OnceFightRole fightRole)
    {
        // Doubles the next hit the owner takes, once, so this card trades the attack bonus for
        // taking double damage.
        dam *= 2;
        fightRole.ac_takeDamageBegin -= DoubleTake;
        Log("10.2");
    }
}
public class Card_base_11 : Card_base//上次防御
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        self.atk += 2;
        Log("11");
    }
}
public class Card_base_12 : Card_base//上次攻击
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        self.def += 2;
        Log("12");
    }
}
public class Card_base_13 : Card_base//基础回血
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        self.RecoverHp(2);
        Log("13");
    }
}
public class Card_base_14 : Card_base//基础攻防回血
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        self.atk++;
        self.def++;
        self.RecoverHp(1);
        Log("14");
    }
}
public class Card_base_15 : Card_base//连击
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        int level = self.data.GetAttr("节奏");
        // Halves "节奏" rounding up, with a floor of 1. So 0 gives 1, 2 gives 1, 3 gives 2 and 4
        // gives 2.
        level = (level+1) / 2;
        if (level == 0)
            level = 1;
        self.atk += level;
        Log("15");
    }
}
public class Card_base_16 : Card_base//防守
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        int level = self.data.GetAttr("节奏");
        // Same scaling as Card_base_15, applied to def.
        level = (level + 1) / 2;
        if (level == 0)
            level = 1;
        self.def += level;
        Log("16");
    }
}
public class Card_base_17 : Card_base//积蓄
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        self.def++;
        // The +3 to "节奏" is applied when ac_turnEnd fires, not now. The handler removes itself
        // first, so it adds only once.
        self.ac_turnEnd += Self_ac_turnEnd;
        Log("17.1");
    }

    private void Self_ac_turnEnd(OnceFightRole self)
    {
        self.ac_turnEnd -= Self_ac_turnEnd;
        int level = self.data.GetAttr("节奏");
        self.data.SetAttr("节奏", level + 3);
        Log("17.2");
    }
}
public class Card_base_18 : Card_base//进攻/中庸/防御
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        int level = self.data.GetAttr("节奏");
        // Same scaling as Card_base_15, added to both atk and def.
        level = (level + 1) / 2;
        if (level == 0)
            level = 1;
        self.atk += level;
        self.def += level;
        Log("18");
    }
}
public class Card_base_19 : Card_base//征战
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        int level =0;
        // Counts hand entries equal to 1, with a floor of 1, so a hand with none still gives +1.
        for(int i=0;i<self.hand.Count;i++)
		{
            if (self.hand[i] == 1)
                level++;
        }
        if (level < 1)
            level = 1;
        self.atk += level;
        Log("19");
    }
}
public class Card_base_20 : Card_base//严守
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        int level = 0;
        // Same count for entries equal to 2, added to def.
        for (int i = 0; i < self.hand.Count; i++)
        {
            if (self.hand[i] == 2)
                level++;
        }
        if (level < 1)
            level = 1;
        self.def += level;
        Log("20");
    }
}
public class Card_base_21 : Card_base//公平
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        int level = 0;
        for (int i = 0; i < self.hand.Count; i++)
        {
            if (self.hand[i] == 1 || self.hand[i] == 2)
                level++;
        }
        // Halves the combined count with integer division, then floors it at 1. So 5 matching
        // entries give +2 to each stat, and 0 or 1 entries give +1.
        level /= 2;
        if (level < 1)
            level = 1;
        self.atk += level;
        self.def += level;
        Log("21");
    }
}


public class Card_base_22 : Card_base//气势如虹
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        self.atk += 3;
        Log("22");
    }
}
public class Card_base_23 : Card_base//热血沸腾
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        // Attack grows by the owner's own missing hp: maxHp 8 and nowHp 3 give +5.
        self.atk += self.data.maxHp-self.nowHp;
        Log("23");
    }
}

public class Card_base_24 : Card_base//黄昏的战术
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        // Arms the guard only at turn end. From then until the next hit, "黄昏" reads 1.
        self.ac_turnEnd += Self_ac_turnEnd;
        Log("24.1");
    }

    private void Self_ac_turnEnd(OnceFightRole self)
    {
        self.data.SetAttr("黄昏",1);
        self.ac_takeDamageBeginBack += Self_ac_takeDamageBegin;
        self.ac_turnEnd -= Self_ac_turnEnd;
        Log("24.2");
    }

    private void Self_ac_takeDamageBegin(ref int f, OnceFightRole fightRole)
    {
        Log("24.3");
        // A hit that would bring hp to 0 or below is cut to leave 1 hp, so nowHp 4 and damage 7
        // give damage 3. The guard is spent on the next hit whether or not it had to cut it.
        if (fightRole.nowHp <= f)
        {
            f = fightRole.nowHp - 1;
        }
        fightRole.data.SetAttr("黄昏", 0);
        fightRole.ac_takeDamageBeginBack -= Self_ac_takeDamageBegin;
    }
}
public class Card_base_25 : Card_base//拯救
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        environment.ac_turnFightEnd += Environment_ac_turnFightEnd;
        Log("25.1");
    }

    private void Environment_ac_turnFightEnd(OneTurnFight obj)
    {
        // Swaps the two sides' hp at the end of the turn fight, capping each at the receiver's
        // maxHp. Both values are read before either is written. With one at 8, two at 3 and two's
        // maxHp 5, two ends at 5 and one ends at 3.
        int oneHp = obj.one.nowHp;
        int twoHp = obj.two.nowHp;
        obj.two.nowHp = oneHp;
        if (oneHp > obj.two.data.maxHp)
            obj.two.nowHp = obj.two.data.maxHp;
        obj.one.nowHp = twoHp;
        if (twoHp > obj.one.data.maxHp)
            obj.one.nowHp = obj.one.data.maxHp;
        obj.ac_turnFightEnd -= Environment_ac_turnFightEnd;
        Log("25.2");
    }
}
public class Card_base_26 : Card_base//马杀鸡 对方回血
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        opposite.RecoverHp(1);
        Log("26");
    }
}
public class Card_base_27 : Card_base//发发发 自身掉血
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        // Lowers nowHp directly, not through TakeDamage.
        self.nowHp--;
        Log("27");
    }
}
public class Card_base_28 : Card_base//交融 双方受到伤害
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        environment.ac_turnFightEnd += Environment_ac_turnFightEnd;
        Log("28.1");
    }

    private void Environment_ac_turnFightEnd(OneTurnFight obj)
    {
        // Each side takes its own dam value as damage, then the handler unhooks.
        obj.one.TakeDamage(obj.one.dam);
        obj.two.TakeDamage(obj.two.dam);
        obj.ac_turnFightEnd -= Environment_ac_turnFightEnd;
        Log("28.2");
    }
}
public class Card_base_29 : Card_base//大专
{
    /// <summary>
    /// Card_base_29 keeps the empty base Effect. Its work happens in the ac_effectCountBegin
    /// handler attached here, after the slot is filled.
    /// </summary>
    public override void AddEffect(OnceFightRole self, int site, OneTurnFight environment)
    {
        base.AddEffect(self, site, environment);
        environment.ac_effectCountBegin +=Environment_ac_ErrorBegin;        
    }

    private void Environment_ac_ErrorBegin(OneTurnFight obj)
    {
        Log("29.1");
        obj.ac_effectCountBegin -= Environment_ac_ErrorBegin;
		// If this card's Effect sits in either of side one's two slots, the owner is side one and
		// side two loses its slot 0 card. Otherwise side one loses slot 0. The handler unhooks
		// before checking, so it runs once.
		if (obj.one.cardEffect[0]==Effect || obj.one.cardEffect[1] == Effect)
		{
            obj.two.cardEffect[0] = null;
        }
		else
		{
            obj.one.cardEffect[0] = null;
        }
       
    }

}
public class Card_base_30 : Card_base//本科
{
    public override void AddEffect(OnceFightRole self, int site, OneTurnFight environment)
    {
        base.AddEffect(self, site, environment);
        environment.ac_effectCountBegin += Environment_ac_ErrorBegin;
    }

    private void Environment_ac_ErrorBegin(OneTurnFight obj)
    {
        Log("30.1");
        obj.ac_effectCountBegin -= Environment_ac_ErrorBegin;
        // Same owner check as Card_base_29, but it clears slot 1 of the other side.
        if (obj.one.cardEffect[0] == Effect || obj.one.cardEffect[1] == Effect)
        {
            obj.two.cardEffect[1] = null;
        }
        else
        {
            obj.one.cardEffect[1] = null;
        }
       
    }
}

public class Card_base_31 : Card_base//护盾
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        // The same zeroing handler goes on both sides. Any damage passed through
        // ac_takeDamageBeginEnd on either side is set to 0 until the turn fight ends and
        // Environment_ac_turnFightEnd removes the handler from both.
        self.ac_takeDamageBeginEnd += Self_ac_takeDamageBeginBack;
        opposite.ac_takeDamageBeginEnd += Self_ac_takeDamageBeginBack;
        environment.ac_turnFightEnd += Environment_ac_turnFightEnd;        
        Log("31.1");
    }

    private void Environment_ac_turnFightEnd(OneTurnFight obj)
    {
        obj.one.ac_takeDamageBeginEnd -= Self_ac_takeDamageBeginBack;
        obj.two.ac_takeDamageBeginEnd -= Self_ac_takeDamageBeginBack;
        obj.ac_turnFightEnd -= Environment_ac_turnFightEnd;
        Log("31.2");
    }

    private void Self_ac_takeDamageBeginBack(ref int f, OnceFightRole fightRole)
    {
        f = 0;
    }
}
public class Card_base_32 : Card_base//学位服
{
    public override void Effect(OnceFightRole self, OnceFightRole opposite, OneTurnFight environment)
    {
        opposite.ac_countDamageEnd += Opposite_ac_countDamageEnd;
        self.def++;
        Log("32.1");
    }

    private void Opposite_ac_countDamageEnd(ref int f, OnceFightRole fightRole)
    {
        // Only a positive counted damage costs the opponent 1. The handler unhooks after the first
        // count either way.
        if(f>0)
            fightRole.TakeDamage(1);
        fightRole.ac_countDamageEnd -= Opposite_ac_countDamageEnd;
        Log("32.2");
    }
}
