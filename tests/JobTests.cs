/*
 * Drives the game through its scenes with the text player's clicks and simulated waits, starting
 * each test from the title and reading back UI text, colors and positions. Helpers find hand slots
 * by sorting a hand's child objects by name. They read the enemy role and health out of attribute
 * labels and play duels by clicking the first held card of each hand and confirming. WithRoles
 * rewrites role data shared through GameManager.Instacne and restores it in a finally block, so
 * later tests see the original decks and health.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The jobs, driven by clicks and waits on the scenes that host/ builds, each from the title.
/// </summary>
public class JobTests
{
    static GameManager Game => GameManager.Instacne;
    static FightManager Fight => Game.fightManager;

    /// <summary>
    /// Slots are sorted by object name so index 0 names the same slot on every call; Held keeps
    /// only active slots, which is how the tests count cards in a hand.
    /// </summary>
    static OneHandCard[] Slots(PlayerHand hand) => hand.transform.Cast<Transform>()
        .Select(t => t.GetComponent<OneHandCard>()).OrderBy(s => s.gameObject.name).ToArray();

    static OneHandCard[] Held(PlayerHand hand) => Slots(hand).Where(s => s.gameObject.activeSelf).ToArray();

    /// <summary>
    /// Parses the first space-separated word of the enemy attribute label as a Role, so that label
    /// must begin with the role's enum name.
    /// </summary>
    static Role Enemy() => Enum.Parse<Role>(Fight.enemyAttr.text.Split(' ')[0]);

    /// <summary>
    /// Returns the digits between the label and the slash, the current health; the maximum follows
    /// the slash, as in the "血量:100/60" the Envoy test expects.
    /// </summary>
    static int Hp(Text attr) => int.Parse(Regex.Match(attr.text, @"血量:(\d+)/").Groups[1].Value);

    static string Bubble()
    {
        // Prefers the player's bubble when it is active, otherwise the enemy's; the result is null
        // when neither bubble is shown.
        Image bubble = Fight.playerWordImg.gameObject.activeSelf ? Fight.playerWordImg : Fight.enemyWordImg;
        return bubble.gameObject.activeSelf ? bubble.GetComponentInChildren<Text>().text : null;
    }

    static void StartGame(Role role = Role.None)
    {
        World.Title();
        Game.startRole = role;
        // The finally puts startRole back to None even if the click throws, so a forced role does
        // not carry into later games.
        try { World.Click("StartBtn"); }
        finally { Game.startRole = Role.None; }
        Player.Wait(0.3f);
    }

    static void StartFight()
    {
        World.Click("FightBtn");
        // A fight is ready once its state is show and both hands hold six cards: five dealt while
        // the meeting dialogue plays and a sixth after it.
        World.WaitUntil(() => Fight.fightState == FightState.show && Held(Fight.playerHand).Length == 6 && Held(Fight.enemyHand).Length == 6);
    }

    static void PlayTurn()
    {
        // The turn number is read before confirming. The wait ends when the counter moves on or a
        // knockout ends the duel mid-turn, and the extra 0.7 s lets the replacement card be dealt.
        int turn = Fight.TurnCount;
        World.Click(Held(Fight.playerHand)[0].gameObject.name);
        World.Click(Held(Fight.enemyHand)[0].gameObject.name);
        World.Click("ConfirmBtn");
        World.WaitUntil(() => Fight.TurnCount > turn || Fight.fightState == FightState.end);
        Player.Wait(0.7f);
    }

    static void PlayFight()
    {
        StartFight();
        while (Fight.fightState != FightState.end) PlayTurn();
        // After the end state the closing dialogue still plays, so the duel is only over for the
        // caller once the map UI is active again.
        World.WaitUntil(() => Game.mainUI.gameObject.activeSelf);
    }

    /// <summary>Runs a duel with the roles' decks and health set for it, then puts them back.</summary>
    static void WithRoles(Role player, Role enemy, int[] playerCards, int enemyHp, Action duel)
    {
        World.Title();
        // These Data_Role objects are shared game data, so the original deck and health are saved
        // before being overwritten for the duel.
        Data_Role a = Game.GetRoleData(player), b = Game.GetRoleData(enemy);
        int[] cards = a.holdCard;
        int hp = b.maxHp;
        try
        {
            a.holdCard = playerCards;
            b.maxHp = enemyHp;
            StartGame(player);
            // Leaving only the chosen enemy in the pool makes the next fight meet that role.
            Game.lastRoles.Clear();
            Game.lastRoles.Add((int)enemy);
            duel();
        }
        finally
        {
            a.holdCard = cards;
            b.maxHp = hp;
        }
    }

    [Fact]
    public void Title_HidesAdviceAfterTwoSecondsAndHighlightAfterThree()
    {
        World.Title();
        // The advice panel is still shown at 1.9 s and gone at 2.1 s; the highlight image is
        // present then and gone by 3.1 s, after which the description text is drawn opaque black.
        Player.Wait(1.9f);
        Assert.Contains("  Advice ", Player.Screen());
        Player.Wait(0.2f);
        string screen = Player.Screen();
        Assert.DoesNotContain("  Advice ", screen);
        Assert.Contains("EmphasizeImg", screen);
        Player.Wait(1f);
        screen = Player.Screen();
        Assert.DoesNotContain("EmphasizeImg", screen);
        Assert.Matches(@"Describe .* RGBA\(0.000, 0.000, 0.000, 1.000\)", screen);
    }

    [Fact]
    public void StartGame_DrawsMapOfRoleCurrentAndNextNode()
    {
        // Output collects what the game prints during the call, which includes the button sound.
        string output = World.Output(() => StartGame());
        Assert.Contains("sound: btn", output);
        MainUI ui = Game.mainUI;
        // A new game starts on a node from 11 to 18 and leaves seven enemies in the pool, never
        // the player's own role.
        Assert.InRange(Game.site, 11, 18);
        Assert.Equal(7, Game.lastRoles.Count);
        Assert.DoesNotContain((int)Game.playRole, Game.lastRoles);
        Assert.Equal(Game.playRole.ToString(), ui.roleNameText.text);
        Assert.Equal(GameManager.GetReason(Game.playRole), ui.reasonText.text);
        Assert.Equal(GameManager.GetRoleDescribe(Game.playRole), ui.describeText.text);
        Transform now = ui.mapImg.transform.Find(Game.site.ToString());
        // The next node is in row 20. For example, site 14 gives 20 + (4 + 1) / 2 = 22 and site 13
        // gives 20 + 4 / 2 = 22, so neighboring nodes share one next node.
        Transform next = ui.mapImg.transform.Find((20 + (Game.site % 10 + 1) / 2).ToString());
        // Only the current and next nodes are active, current first in child order.
        Assert.Equal(new[] { now, next }, ui.mapImg.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf));
        Assert.Equal(0.6431373f, now.GetComponent<Image>().color.r, 4);
        Assert.Equal(0.3529412f, next.GetComponent<Image>().color.g, 4);
        // The connecting line sits at the 2D midpoint of the two nodes; the Vector2 cast drops z,
        // so z compares as 0.
        Assert.Equal((Vector3)((Vector2)(now.position + next.position) * 0.5f), ui.line.transform.position);
    }

    [Fact]
    public void StartGame_WithStartRoleTakesItOutOfThePool()
    {
        StartGame(Role.Rhythm);
        Assert.Equal(Role.Rhythm, Game.playRole);
        // Rhythm's value 4 is taken from the pool of 1 to 8 and the last value 8 fills its slot,
        // so removal swaps in the tail instead of shifting the rest.
        Assert.Equal(new[] { 1, 2, 3, 8, 5, 6, 7 }, Game.lastRoles);
        Assert.Equal("Rhythm", Game.mainUI.roleNameText.text);
    }

    [Fact]
    public void FightStart_DealsFiveTypesMeetingThenSixth()
    {
        StartGame();
        World.Click("FightBtn");
        // The click hides the map at once, shows both decks, enters the word state and draws the
        // enemy from the pool, leaving six.
        Assert.False(Game.mainUI.gameObject.activeSelf);
        Assert.True(Fight.playerDeck.gameObject.activeSelf && Fight.enemyDeck.gameObject.activeSelf);
        Assert.Equal(FightState.word, Fight.fightState);
        Assert.Equal(6, Game.lastRoles.Count);
        Player.Wait(0.25f);
        string first = Game.GetWordData(Game.playRole, Enemy()).speakContent[0];
        // After 0.25 s the bubble shows only the first three characters of the opening line, so
        // the line is revealed one character at a time.
        Assert.Equal(first.Substring(0, 3), Bubble());
        Player.Wait(0.35f);
        // By 0.6 s each hand already holds five cards while the dialogue is still running.
        Assert.Equal(5, Held(Fight.playerHand).Length);
        Assert.Equal(5, Held(Fight.enemyHand).Length);
        World.WaitUntil(() => Fight.fightState == FightState.show);
        Player.Wait(0.7f);
        // The sixth card arrives within 0.7 s after the show state begins.
        Assert.Equal(6, Held(Fight.playerHand).Length);
        Assert.Equal(6, Held(Fight.enemyHand).Length);
    }

    [Fact]
    public void Inspect_PreviewsAnyTimeButChoosesOnlyInShowState()
    {
        StartGame();
        World.Click("FightBtn");
        Player.Wait(0.6f);
        OneHandCard slot = Held(Fight.playerHand)[0];
        World.Click(slot.gameObject.name);
        // Before the show state, a click on a held card only previews it in displayCard and does
        // not choose it; the same click in the show state chooses it.
        Assert.True(Fight.displayCard.gameObject.activeSelf);
        Assert.Equal(slot.HoldCard.holdCardData.cardName, Fight.displayCard.cardName.text);
        Assert.Null(Fight.playerHand.thisHandChooseCard);
        World.WaitUntil(() => Fight.fightState == FightState.show);
        World.Click(slot.gameObject.name);
        Assert.Same(slot, Fight.playerHand.thisHandChooseCard);
    }

    [Fact]
    public void Choose_AgainDeselectsAnotherSwitchesAndHandsAreApart()
    {
        StartGame();
        StartFight();
        OneHandCard[] held = Held(Fight.playerHand);
        World.Click(held[0].gameObject.name);
        // A second click on the chosen card clears the choice.
        World.Click(held[0].gameObject.name);
        Assert.Null(Fight.playerHand.thisHandChooseCard);
        World.Click(held[0].gameObject.name);
        // Choosing in the enemy hand leaves the player's choice alone, and choosing another player
        // card moves the choice and turns the previous card's tint back to white.
        World.Click(Held(Fight.enemyHand)[0].gameObject.name);
        World.Click(held[1].gameObject.name);
        Player.Wait(0.3f);
        Assert.Same(held[1], Fight.playerHand.thisHandChooseCard);
        Assert.Same(Held(Fight.enemyHand)[0], Fight.enemyHand.thisHandChooseCard);
        Assert.Equal(Color.white, held[0].HoldCard.image.color);
        Assert.NotEqual(Color.white, held[1].HoldCard.image.color);

        OneCard card = held[1].HoldCard;
        // Clear drops the chosen slot and every slot's card reference and hides the card objects
        // it held.
        Fight.playerHand.Clear();
        Assert.Null(Fight.playerHand.thisHandChooseCard);
        Assert.Null(held[1].HoldCard);
        Assert.False(card.gameObject.activeSelf);
    }

    [Fact]
    public void Tween_EndsOnItsEndPositionAndScaleAlsoWithNoTime()
    {
        StartGame();
        World.Click("FightBtn");
        foreach (float time in new[] { 0.05f, 0f })
        {
            // Both a short and a zero duration must finish with the end position and scale
            // applied.
            Game.TweenUIImage(Fight.displayCard, time, null, new Vector2(0, 0), new Vector2(100, 50), 1, 2);
            Player.Wait(0.1f);
            Assert.Equal(new Vector3(100, 50, 0), Fight.displayCard.transform.position);
            Assert.Equal(2f, Fight.displayCard.transform.localScale.x);
        }
    }

    [Fact]
    public void Confirm_ShowsTipUntilBothChosenThenPlaysTheTurn()
    {
        StartGame();
        StartFight();
        // With nothing chosen, confirm only shows the tip and the state stays show.
        World.Click("ConfirmBtn");
        Assert.True(Fight.tipText.activeSelf);
        Assert.Equal(FightState.show, Fight.fightState);

        OneHandCard mine = Held(Fight.playerHand)[2], theirs = Held(Fight.enemyHand)[3];
        string myCard = mine.HoldCard.holdCardData.cardName, theirCard = theirs.HoldCard.holdCardData.cardName;
        World.Click(mine.gameObject.name);
        World.Click(theirs.gameObject.name);
        // A valid confirm hides the tip and removes both played cards, leaving four in each hand.
        World.Click("ConfirmBtn");
        Assert.False(Fight.tipText.activeSelf);
        Assert.False(mine.gameObject.activeSelf);
        Assert.Equal(4, Held(Fight.playerHand).Length);
        Assert.Equal(4, Held(Fight.enemyHand).Length);

        Player.Wait(1.2f);
        // The process log lists the player's card first and, two lines later, the enemy's, each
        // starting with the card name and a full-width colon.
        string[] steps = Fight.fightProcess.processText.text.Split('\n');
        Assert.StartsWith(myCard + "：", steps[0]);
        // The attack sound plays while the turn resolves, and the log panel is hidden once the
        // turn is over.
        string output = World.Output(() => World.WaitUntil(() => Fight.TurnCount == 2 || Fight.fightState == FightState.end));
        Assert.Contains("sound: atk", output);
        Assert.StartsWith(theirCard + "：", Fight.fightProcess.processText.text.Split('\n')[2]);
        Assert.False(Fight.fightProcess.gameObject.activeSelf);
        if (Fight.fightState == FightState.end) return; // a knockout in the first turn ends the duel
        Player.Wait(0.7f);
        // One card is dealt back after the turn, bringing the hand to five again.
        Assert.Equal(5, Held(Fight.playerHand).Length);
        Assert.Equal(FightState.show, Fight.fightState);
    }

    [Fact]
    public void Knockout_EndsDuelMidTurnAndWinnerBecomesPlayer()
    {
        // Ten copies of card 1 give the Trap player one attack each turn, and an enemy with 1
        // health makes the first hit a knockout.
        WithRoles(Role.Trap, Role.Revenge, Enumerable.Repeat(1, 10).ToArray(), 1, () =>
        {
            int site = Game.site;
            StartFight();
            PlayTurn();
            Assert.Equal(FightState.end, Fight.fightState);
            // Health 0 with TurnCount still 1 shows the duel ends inside the turn; the bubble
            // shows the start of the pair's true-outcome line.
            Assert.Equal(0, Hp(Fight.enemyAttr));
            Assert.Equal(1, Fight.TurnCount);
            Assert.StartsWith(Bubble(), Game.GetSuccessWordData(Role.Trap, Role.Revenge, true).speakContent[0]);
            World.WaitUntil(() => Game.mainUI.gameObject.activeSelf);
            Assert.Equal(1, Fight.TurnCount);
            // The winner moves on; for example, site 15 becomes 20 + (5 + 1) / 2 = 23.
            Assert.Equal(20 + (site % 10 + 1) / 2, Game.site);
            Assert.Equal(Role.Trap, Game.playRole);
        });
        WithRoles(Role.Trap, Role.Revenge, Enumerable.Repeat(1, 10).ToArray(), 1, () =>
        {
            // With the player set to Revenge and the enemy to Trap, the player loses the knockout,
            // and the winner Trap becomes the player role, with its name on the map.
            Game.playRole = Role.Revenge;
            Game.lastRoles[0] = (int)Role.Trap;
            StartFight();
            PlayTurn();
            World.WaitUntil(() => Game.mainUI.gameObject.activeSelf);
            Assert.Equal(Role.Trap, Game.playRole);
            Assert.Equal("Trap", Game.mainUI.roleNameText.text);
        });
    }

    [Fact]
    public void Envoy_AliveAfterRoundFiveEndsItAt100()
    {
        World.Title();
        Data_Role envoy = Game.GetRoleData(Role.Envoy);
        // WithRoles restores only the player's deck and the enemy's health, so Envoy's own max
        // health is saved and restored here as well.
        int hp = envoy.maxHp;
        try
        {
            envoy.maxHp = 60;
            WithRoles(Role.Envoy, Role.Revenge, Enumerable.Repeat(1, 10).ToArray(), 60, () =>
            {
                PlayFight();
                // Envoy survives past round five with both sides at 60 max health, and the duel
                // ends with the player's health set to 100 while the max stays 60.
                Assert.Contains("血量:100/60", Fight.playerAttr.text);
                Assert.Equal(Role.Envoy, Game.playRole);
            });
        }
        finally { envoy.maxHp = hp; }
    }

    [Fact]
    public void WholeGame_FourDuelsToNode51ThenEndingBackToTitleAndNewGame()
    {
        StartGame();
        for (int fight = 0; fight < 4; fight++)
        {
            int site = Game.site;
            Role player = Game.playRole;
            World.Click("FightBtn");
            Role enemy = Enemy();
            // The enemy just drawn has already been removed from the pool.
            Assert.DoesNotContain((int)enemy, Game.lastRoles);
            World.WaitUntil(() => Fight.fightState == FightState.show);
            Player.Wait(0.7f);
            while (Fight.fightState != FightState.end) PlayTurn();
            Player.Wait(0.1f);
            Assert.NotNull(Bubble());
            World.WaitUntil(() => Game.mainUI.gameObject.activeSelf);
            // The duel's winner becomes the player role, and a tie in health goes to the player.
            Assert.Equal(Hp(Fight.playerAttr) >= Hp(Fight.enemyAttr) ? player : enemy, Game.playRole);
            // The site moves to the next row: 10 * (row + 1) + (column + 1) / 2, so 22 goes to 31,
            // 31 to 41 and 41 to 51.
            Assert.Equal(10 * (site / 10 + 1) + (site % 10 + 1) / 2, Game.site);
            string[] shown = Game.mainUI.mapImg.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.gameObject.name).ToArray();
            Assert.Equal(Game.site.ToString(), shown[0]);
            // Node 51 has no next node, so only it is shown there; on every other node the current
            // and next nodes are shown.
            Assert.Equal(Game.site == 51 ? 1 : 2, shown.Length);
        }
        Assert.Equal(51, Game.site);
        Assert.Equal(0.6431373f, Game.mainUI.mapImg.transform.Find("51").GetComponent<Image>().color.r, 4);
        // Four duels each take one enemy from the seven, leaving three.
        Assert.Equal(3, Game.lastRoles.Count);

        World.Click("FightBtn");
        // The expected ending is the playRole's entry in end.json, indexed by role value minus
        // one, with its lines joined by newlines.
        string[][] endings = JsonConvert.DeserializeObject<string[][]>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "Text", "end.json")));
        Assert.True(Game.mainUI.endword.gameObject.activeSelf);
        Assert.Equal(string.Join("\n", endings[(int)Game.playRole - 1]), Game.mainUI.endword.endText.text);

        // Back from the ending returns to the title, a new game starts fresh, and BackBtn from the
        // map also reaches the title.
        World.Click("EndBackBtn");
        Assert.Contains("StartBtn", Player.Screen());
        World.Click("StartBtn");
        Player.Wait(0.3f);
        Assert.InRange(Game.site, 11, 18);
        Assert.Equal(7, Game.lastRoles.Count);
        Assert.True(Game.mainUI.gameObject.activeSelf);
        World.Click("BackBtn");
        Assert.Contains("StartBtn", Player.Screen());
    }

    [Fact]
    public void Ads_PlayThenLoadThroughTheStandIn()
    {
        World.Title();
        // One click shows the rewarded ad, reports it completed and loads the next one.
        string output = World.Output(() => World.Click("AdPlayBtn"));
        Assert.Contains("ads: showing Rewarded_Android", output);
        Assert.Contains("COMPLETED", output);
        Assert.Contains("ads: loaded Rewarded_Android", output);

        var ads = new PlayerAdsData();
        ads.Init();
        bool? shown = null;
        // ShowAdsByType reports completion through the callback; here it reports true.
        ads.ShowAdsByType(AdsType.Inter, done => shown = done);
        Assert.True(shown);
        var answers = new System.Collections.Generic.List<bool>();
        var show = new AdsCallBack(answers.Add);
        // The callback only answers on completion: the click adds nothing and COMPLETED adds one
        // true.
        show.OnUnityAdsShowClick("Rewarded_Android");
        show.OnUnityAdsShowComplete("Rewarded_Android", UnityEngine.Advertisements.UnityAdsShowCompletionState.COMPLETED);
        Assert.Equal(new[] { true }, answers);
    }

    [Fact]
    public void PrivacyOpensItsAddressAndExitEndsThePlayer()
    {
        World.Title();
        Assert.Contains("open URL: http://privacy.example/game_privacy", World.Output(() => World.Click("PrivacyBtn")));
        // The script clicks exit and then asks for the screen; the quit call is printed and no
        // title screen follows, so input stops at exit.
        string output = World.Output(() => Player.Run(new StringReader("click ExitBtn\nscreen\n")));
        Assert.Contains("Application.Quit", output);
        Assert.DoesNotContain("StartBtn", output);
    }
}
