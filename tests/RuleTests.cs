/*
 * Unit-tests the duel rules without any scene: DuelTest seats two OnceFightRole fighters on one
 * OneTurnFight, each with 20 health and 20 max. The default role data for both is Data_Role_6. A
 * test plays a card's effect with a as owner and b as opponent, creating the card by reflection
 * from the class name Card_base_ plus its id. Raise calls OneTurnFight's private event fields
 * directly to stand for round begin, effect counting and round end. DamageRules covers the damage
 * pipeline, CardEffects single cards and RoleTalents the role passives.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Xunit;

public abstract class DuelTest
{
    protected readonly OneTurnFight otf = new OneTurnFight();
    protected readonly OnceFightRole a = new OnceFightRole();
    protected readonly OnceFightRole b = new OnceFightRole();

    protected DuelTest() => Seat(new Data_Role_6());

    protected void Seat(Data_Role roleA)
    {
        // Clearing both fighters and resetting the fight comes before the data joins, so the
        // handlers AddOneFight hooks up belong to this seating.
        a.Clear();
        b.Clear();
        otf.ResetThis(a, b);
        Join(a, roleA);
        Join(b, new Data_Role_6());
    }

    void Join(OnceFightRole r, Data_Role data)
    {
        // Max health is forced to 20 so heal caps and missing-health cards work from a known
        // ceiling.
        data.maxHp = 20;
        r.data = data;
        r.nowHp = 20;
        data.AddOneFight(otf, r);
    }

    /// <summary>
    /// The type is looked up in the assembly that defines Card_base; an id with no matching class
    /// gives a null type, and CreateInstance then throws.
    /// </summary>
    protected static Card_base Card(int id) =>
        (Card_base)Activator.CreateInstance(typeof(Card_base).Assembly.GetType("Card_base_" + id));

    protected void Play(int id) => Card(id).Effect(a, b, otf);

    /// <summary>Raises one of OneTurnFight's round events, as TurnFightStart and TurnEnd do.</summary>
    protected void Raise(string name, params object[] args) =>
        ((Delegate)typeof(OneTurnFight).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(otf))?.DynamicInvoke(args);
}

public class DamageRules : DuelTest
{
    [Theory]
    [InlineData(5, 2, 3)]
    [InlineData(5, 7, 0)]
    public void CountDamage_IsAtkMinusOpponentDef_FlooredAtZero(int atk, int def, int dam)
    {
        // Damage is atk minus the opponent's def, never below zero: 5 - 2 = 3 and 5 - 7 gives 0,
        // taken off b's 20.
        a.atk = atk;
        b.def = def;
        a.CountDamage(b);
        Assert.Equal(dam, a.dam);
        Assert.Equal(20 - dam, b.nowHp);
    }

    [Fact]
    public void CountDamage_RunsPreBeginHitEndInOrder()
    {
        var log = new List<string>();
        // Order is the counter's Pre and Begin, then the target's take-damage Begin, then the
        // counter's End.
        a.ac_countDamageBeginPre += (ref int d, OnceFightRole r) => log.Add("Pre");
        a.ac_countDamageBegin += (ref int d, OnceFightRole r) => log.Add("Begin");
        b.ac_takeDamageBegin += (ref int d, OnceFightRole r) => log.Add("Hit");
        a.ac_countDamageEnd += (ref int d, OnceFightRole r) => log.Add("End");
        a.CountDamage(b);
        Assert.Equal(new[] { "Pre", "Begin", "Hit", "End" }, log);
    }

    [Fact]
    public void CountDamage_OnlyPreAndBeginChangeTheHit()
    {
        a.atk = 3;
        // 3 + 1 = 4, doubled to 8, so b falls to 12; the End handler sets 15 after the hit lands
        // and changes nothing.
        a.ac_countDamageBeginPre += (ref int d, OnceFightRole r) => d += 1;
        a.ac_countDamageBegin += (ref int d, OnceFightRole r) => d *= 2;
        a.ac_countDamageEnd += (ref int d, OnceFightRole r) => d = 15;
        a.CountDamage(b);
        Assert.Equal(12, b.nowHp);
    }

    [Fact]
    public void TakeDamage_NegativeHitHealsOnlyUpToMaxHp()
    {
        a.nowHp = 18;
        // A hit of -5 on 18 heals, but only to the 20 cap, not 23.
        a.TakeDamage(-5);
        Assert.Equal(20, a.nowHp);
    }

    [Fact]
    public void TakeDamage_RunsBeginBackBeginEndThenHealthThenEnd()
    {
        var log = new List<string>();
        // Health stays 20 through the three begin stages and drops to 16 before End, so only End
        // handlers see the new value.
        a.ac_takeDamageBegin += (ref int d, OnceFightRole r) => log.Add("Begin" + r.nowHp);
        a.ac_takeDamageBeginBack += (ref int d, OnceFightRole r) => log.Add("Back" + r.nowHp);
        a.ac_takeDamageBeginEnd += (ref int d, OnceFightRole r) => log.Add("BeginEnd" + r.nowHp);
        a.ac_takeDamageEnd += (ref int d, OnceFightRole r) => log.Add("End" + r.nowHp);
        a.TakeDamage(4);
        Assert.Equal(new[] { "Begin20", "Back20", "BeginEnd20", "End16" }, log);
    }

    [Theory]
    [InlineData(10, 3, 13)]
    [InlineData(19, 5, 20)]
    public void RecoverHp_AddsButCapsAtMaxHp(int hp, int heal, int after)
    {
        // 10 + 3 gives 13, while 19 + 5 stops at the 20 cap.
        a.nowHp = hp;
        a.RecoverHp(heal);
        Assert.Equal(after, a.nowHp);
    }
}

public class CardEffects : DuelTest
{
    [Theory]
    [InlineData(1, 1, 0, 15)]
    [InlineData(2, 0, 1, 15)]
    [InlineData(4, 1, 1, 15)]
    [InlineData(5, 3, 0, 14)]
    [InlineData(11, 2, 0, 15)]
    [InlineData(12, 0, 2, 15)]
    [InlineData(13, 0, 0, 17)]
    [InlineData(14, 1, 1, 16)]
    [InlineData(22, 3, 0, 15)]
    [InlineData(27, 0, 0, 14)]
    public void StatCard_ChangesOwnAtkDefAndHp(int id, int atk, int def, int hp)
    {
        // Starting from 15 shows both healing cards, e.g. card 13 to 17, and cards that cost
        // health, e.g. cards 5 and 27 to 14.
        a.nowHp = 15;
        Play(id);
        Assert.Equal((atk, def, hp), (a.atk, a.def, a.nowHp));
    }

    [Theory]
    [InlineData(20, 0, 2)]
    [InlineData(10, 1, 1)]
    public void Card3_SecondPointIsDefWhenNotBehindInHpElseAtk(int hp, int atk, int def)
    {
        // Card 3 gives one def, and its second point is def at 20 against b's 20 but atk at 10,
        // when a is behind.
        a.nowHp = hp;
        Play(3);
        Assert.Equal((atk, def), (a.atk, a.def));
    }

    [Fact]
    public void Card6_GivesOneAtkOutsideTurn5()
    {
        // A fresh fight is on turn 1, so card 6's turn-5 case does not apply.
        Assert.Equal(1, otf.TurnCount);
        Play(6);
        Assert.Equal(1, a.atk);
    }

    [Fact]
    public void Card7_ZeroDamageHitArmsStealthThatDoublesNextRoundOnce()
    {
        // Card 7 arms "隐身" only when a hit on a does zero damage, and TurnEnd turns it on. a's
        // next count doubles 3 to 6, taking b to 14, and the attribute is spent, so the following
        // count takes only 3, to 11.
        Play(7);
        b.atk = 1;
        b.CountDamage(a);
        Assert.Equal(0, a.data.GetAttr("隐身"));
        a.TurnEnd();
        Assert.Equal(1, a.data.GetAttr("隐身"));
        a.atk = 3;
        a.CountDamage(b);
        Assert.Equal(14, b.nowHp);
        Assert.Equal(0, a.data.GetAttr("隐身"));
        a.CountDamage(b);
        Assert.Equal(11, b.nowHp);
    }

    [Fact]
    public void Card7_NonzeroHitDoesNotArmStealth()
    {
        Play(7);
        b.atk = 3;
        b.CountDamage(a);
        Assert.Equal(18, a.nowHp);
        a.TurnEnd();
        a.atk = 3;
        a.CountDamage(b);
        Assert.Equal(0, a.data.GetAttr("隐身"));
        Assert.Equal(17, b.nowHp);
    }

    [Fact]
    public void Card8_AddsOneToNextCountOnly()
    {
        // 3 + 1 = 4 takes b to 16, then the plain 3 takes it to 13.
        a.atk = 3;
        Play(8);
        a.CountDamage(b);
        Assert.Equal(16, b.nowHp);
        a.CountDamage(b);
        Assert.Equal(13, b.nowHp);
    }

    [Fact]
    public void Card9_HitsOpponentForOneOnItsFirstCountWithAtk()
    {
        // Card 9 gives one def. b's zero-atk count costs b nothing. The count at 3 atk costs b one
        // and hits a for 3 - 1 = 2, and later counts no longer hurt b.
        Play(9);
        Assert.Equal(1, a.def);
        b.CountDamage(a);
        Assert.Equal(20, b.nowHp);
        b.atk = 3;
        b.CountDamage(a);
        Assert.Equal((19, 18), (b.nowHp, a.nowHp));
        b.CountDamage(a);
        Assert.Equal((19, 16), (b.nowHp, a.nowHp));
    }

    [Fact]
    public void Card10_AddsOpponentMissingHpToAtk()
    {
        // b missing 5 of its 20 health gives a 5 atk.
        b.nowHp = 15;
        Play(10);
        Assert.Equal(5, a.atk);
    }

    [Fact]
    public void Card10_OwnerTakesTwiceTheNextHitOnceThenNormal()
    {
        // b's hit of 3 is doubled once, taking a from 20 to 14, then lands as 3, from 14 to 11.
        Play(10);
        b.atk = 3;
        b.CountDamage(a);
        Assert.Equal(14, a.nowHp);
        b.CountDamage(a);
        Assert.Equal(11, a.nowHp);
    }

    [Theory]
    [InlineData(15, 0, 1, 0)]
    [InlineData(15, 5, 3, 0)]
    [InlineData(16, 0, 0, 1)]
    [InlineData(16, 4, 0, 2)]
    [InlineData(18, 0, 1, 1)]
    [InlineData(18, 3, 2, 2)]
    public void RhythmCard_UsesHalfStacksRoundedUpMinOne(int id, int stacks, int atk, int def)
    {
        // Rhythm cards use "节奏" stacks halved and rounded up, at least one: 5 stacks give 3, 4 or
        // 3 give 2, and 0 gives 1.
        a.data.SetAttr("节奏", stacks);
        Play(id);
        Assert.Equal((atk, def), (a.atk, a.def));
    }

    [Fact]
    public void Card17_AddsThreeRhythmAtTurnEndOnce()
    {
        // Card 17 gives one def at once; its three stacks land on the first TurnEnd, 2 to 5, and a
        // second TurnEnd adds none.
        a.data.SetAttr("节奏", 2);
        Play(17);
        Assert.Equal((1, 2), (a.def, a.data.GetAttr("节奏")));
        a.TurnEnd();
        Assert.Equal(5, a.data.GetAttr("节奏"));
        a.TurnEnd();
        Assert.Equal(5, a.data.GetAttr("节奏"));
    }

    [Theory]
    [InlineData(19, new[] { 1, 1, 2 }, 2, 0)]
    [InlineData(19, new int[0], 1, 0)]
    [InlineData(20, new[] { 2, 2, 2, 1 }, 0, 3)]
    [InlineData(21, new[] { 1, 2, 1, 2, 1, 3 }, 2, 2)]
    [InlineData(21, new[] { 1 }, 1, 1)]
    public void HandCard_CountsMatchingCardsInHand(int id, int[] hand, int atk, int def)
    {
        // The hand holds card ids: card 19 turns the two 1s in 1,1,2 into two atk and still gives
        // one atk with an empty hand, while card 20 gives three def for three 2s.
        a.hand.AddRange(hand);
        Play(id);
        Assert.Equal((atk, def), (a.atk, a.def));
    }

    [Fact]
    public void Card23_AddsOwnMissingHpToAtk()
    {
        // 14 of 20 leaves 6 missing, giving 6 atk.
        a.nowHp = 14;
        Play(23);
        Assert.Equal(6, a.atk);
    }

    [Fact]
    public void Card24_NextRoundLethalHitLeavesOneHp()
    {
        // "黄昏" is set only by TurnEnd; a 50 hit then leaves a at 1 health and spends it.
        Play(24);
        Assert.Equal(0, a.data.GetAttr("黄昏"));
        a.TurnEnd();
        Assert.Equal(1, a.data.GetAttr("黄昏"));
        b.atk = 50;
        b.CountDamage(a);
        Assert.Equal(1, a.nowHp);
        Assert.Equal(0, a.data.GetAttr("黄昏"));
    }

    [Fact]
    public void Card25_SwapsHealthAtRoundEndClampedToEachMaxOnce()
    {
        // At round end a's 15 and b's 4 swap, with b's 15 clamped to its max of 10; the second
        // raise changes nothing, so the swap happens once.
        b.data.maxHp = 10;
        (a.nowHp, b.nowHp) = (15, 4);
        Play(25);
        Raise("ac_turnFightEnd", otf);
        Assert.Equal((4, 10), (a.nowHp, b.nowHp));
        Raise("ac_turnFightEnd", otf);
        Assert.Equal((4, 10), (a.nowHp, b.nowHp));
    }

    [Fact]
    public void Card28_EachSideTakesItsOwnDamAgainAtRoundEnd()
    {
        // a deals 3, taking b to 17, and b deals 1, taking a to 19. At round end each side takes
        // its own dam again, 3 to a and 1 to b, leaving 16 each.
        a.atk = 3;
        b.atk = 1;
        Play(28);
        a.CountDamage(b);
        b.CountDamage(a);
        Raise("ac_turnFightEnd", otf);
        Assert.Equal((16, 16), (a.nowHp, b.nowHp));
    }

    [Theory]
    [InlineData(29, true, 0)]
    [InlineData(29, false, 0)]
    [InlineData(30, true, 1)]
    [InlineData(30, false, 1)]
    public void Card29And30_ClearTheOtherSidesSlot(int id, bool heldByOne, int slot)
    {
        // Whichever side holds the card, effect counting empties the other side's slot 0 for card
        // 29 or slot 1 for card 30, leaving that side's other slot and the holder's card in place.
        OnceFightRole holder = heldByOne ? a : b, other = heldByOne ? b : a;
        Card(1).AddEffect(other, 0, otf);
        Card(2).AddEffect(other, 1, otf);
        Card(id).AddEffect(holder, 0, otf);
        Raise("ac_effectCountBegin", otf);
        Assert.Null(other.cardEffect[slot]);
        Assert.NotNull(other.cardEffect[1 - slot]);
        Assert.NotNull(holder.cardEffect[0]);
    }

    [Fact]
    public void Card26_HealsOpponentOne()
    {
        b.nowHp = 15;
        Play(26);
        Assert.Equal(16, b.nowHp);
    }

    [Fact]
    public void Card31_ZeroesHitsOnBothSides()
    {
        // Card 31 zeroes every hit on both sides until the round-end event, after which a's 5
        // lands and b drops to 15.
        Play(31);
        a.atk = b.atk = 5;
        b.CountDamage(a);
        a.CountDamage(b);
        Assert.Equal((20, 20), (a.nowHp, b.nowHp));
        Raise("ac_turnFightEnd", otf);
        a.CountDamage(b);
        Assert.Equal(15, b.nowHp);
    }

    [Theory]
    [InlineData(3, 19)]
    [InlineData(1, 20)]
    public void Card32_OpponentTakesOneAfterCountingDamageAboveZero_Once(int oppAtk, int oppHp)
    {
        // Card 32 gives one def, so b's 3 minus 1 is above zero and costs b one health, while b's
        // 1 minus 1 is zero and costs nothing; a second count never costs more.
        Play(32);
        Assert.Equal(1, a.def);
        b.atk = oppAtk;
        b.CountDamage(a);
        Assert.Equal(oppHp, b.nowHp);
        b.CountDamage(a);
        Assert.Equal(oppHp, b.nowHp);
    }
}

public class RoleTalents : DuelTest
{
    [Theory]
    [InlineData(1, 3, 18, 0)]
    [InlineData(5, 3, 20, 2)]
    public void Knight_ShieldAbsorbsUpToItsValue(int shield, int hit, int hp, int left)
    {
        // Data_Role_1's "护盾" absorbs first: 1 shield against 3 lets 2 reach health, and 5 shield
        // absorbs all 3 and keeps 2.
        Seat(new Data_Role_1());
        a.data.SetAttr("护盾", shield);
        b.atk = hit;
        b.CountDamage(a);
        Assert.Equal((hp, left), (a.nowHp, a.data.GetAttr("护盾")));
    }

    [Theory]
    [InlineData(15, 16, 0)]
    [InlineData(20, 20, 1)]
    public void Knight_EachRoundHealsOneWhenHurtElseTakesOneShield(int hp, int after, int shield)
    {
        // At round start a hurt Knight heals one, 15 to 16, and one at full health gains a shield
        // instead.
        Seat(new Data_Role_1());
        a.nowHp = hp;
        Raise("ac_turnFightBegin");
        Assert.Equal((after, shield), (a.nowHp, a.data.GetAttr("护盾")));
    }

    [Fact]
    public void Team_LethalHitOnceLeavesHealthFromRoundStart()
    {
        // Data_Role_3 records health at round start. A lethal 9 on 5 puts it back to 5 and spends
        // "重生", after which a 3 hit lands normally, to 2.
        Seat(new Data_Role_3());
        a.nowHp = 5;
        Raise("ac_turnFightBegin");
        b.atk = 9;
        b.CountDamage(a);
        Assert.Equal((5, 0), (a.nowHp, a.data.GetAttr("重生")));
        b.atk = 3;
        b.CountDamage(a);
        Assert.Equal(2, a.nowHp);
    }

    [Fact]
    public void Trap_GainsOneAtkEveryTimeEffectsAreCounted()
    {
        // Each effect-counting event gives Data_Role_8 one atk, so two raises give 2.
        Seat(new Data_Role_8());
        Raise("ac_effectCountBegin", otf);
        Raise("ac_effectCountBegin", otf);
        Assert.Equal(2, a.atk);
    }

    [Fact]
    public void Assassin_ZeroCountStoresChargeThatDoublesNextCountOnce()
    {
        // A zero count stores one "蓄力"; the next count doubles 3 to 6, taking b from 20 to 14, and
        // spends it, then the plain 3 takes b to 11.
        Seat(new Data_Role_2());
        a.CountDamage(b);
        Assert.Equal(1, a.data.GetAttr("蓄力"));
        a.atk = 3;
        a.CountDamage(b);
        Assert.Equal((14, 0), (b.nowHp, a.data.GetAttr("蓄力")));
        a.CountDamage(b);
        Assert.Equal(11, b.nowHp);
    }

    [Theory]
    [InlineData(3, 1)]
    [InlineData(0, 0)]
    public void Rhythm_GainsStackFromCountOnlyWhenDamageAboveZero(int atk, int stacks)
    {
        // Only a count that does damage adds a "节奏" stack: 3 atk does and 0 does not.
        Seat(new Data_Role_4());
        a.atk = atk;
        a.CountDamage(b);
        Assert.Equal(stacks, a.data.GetAttr("节奏"));
    }

    [Theory]
    [InlineData(3, 5, 1)]
    [InlineData(0, 2, 0)]
    [InlineData(3, 0, 0)]
    public void Rhythm_GainsStackWhenHitWhileOpponentHasAtkAndSelfHasDef(int oppAtk, int def, int stacks)
    {
        // Being hit adds a stack only when b has atk and a has def: 3 against 5 def does, even
        // though no damage gets through, while 0 atk or 0 def does not.
        Seat(new Data_Role_4());
        b.atk = oppAtk;
        a.def = def;
        b.CountDamage(a);
        Assert.Equal(stacks, a.data.GetAttr("节奏"));
    }

    [Fact]
    public void Masked_StartsWithThreeShieldThatAbsorbsOnce()
    {
        // Data_Role_5 starts with 3 shield. A hit of 5 uses it all and 2 reaches health, leaving
        // 18, then the next 5 lands in full, leaving 13.
        Seat(new Data_Role_5());
        Assert.Equal(3, a.data.GetAttr("护盾"));
        b.atk = 5;
        b.CountDamage(a);
        Assert.Equal((18, 0), (a.nowHp, a.data.GetAttr("护盾")));
        b.CountDamage(a);
        Assert.Equal(13, a.nowHp);
    }
}
