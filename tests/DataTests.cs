/*
 * Checks the game's loaded content end to end, through GameManager.Instacne. It covers each card
 * id from 1 to 32 and each role's reason and description. For every ordered pair of different
 * roles it checks the meeting dialogue and both outcome dialogues. It then shows each role's
 * ending after starting a game and setting the node to 51.
 */
using System.Linq;
using Xunit;

public class DataTests
{
    static void Lines(Data_Word words, Role one, Role two)
    {
        // role1 and role2 must hold the pair in ascending order, whichever order one and two were
        // passed in.
        Assert.Equal(new[] { (int)one, (int)two }.OrderBy(r => r), new[] { words.role1, words.role2 });
        Assert.NotEmpty(words.speakContent);
        Assert.Equal(words.speakContent.Length, words.speakRole.Length);
        Assert.All(words.speakContent, line => Assert.False(string.IsNullOrWhiteSpace(line)));
    }

    [Fact]
    public void GameManager_LoadsEveryCardRoleTextDialogueAndEnding()
    {
        World.Title();
        GameManager game = GameManager.Instacne;
        for (int id = 1; id <= 32; id++)
        {
            Data_Card card = GameManager.GetCardData(id);
            Assert.All(new[] { card.cardName, card.cardEffect, card.cardDescribe }, s => Assert.False(string.IsNullOrWhiteSpace(s)));
            Assert.Equal("Card_" + id, card.cardSprite.name);
        }
        for (Role one = Role.Knight; one <= Role.Trap; one++)
        {
            Assert.False(string.IsNullOrWhiteSpace(GameManager.GetReason(one)));
            Assert.False(string.IsNullOrWhiteSpace(GameManager.GetRoleDescribe(one)));
            for (Role two = Role.Knight; two <= Role.Trap; two++)
                if (one != two)
                {
                    Lines(game.GetWordData(one, two), one, two);
                    Lines(game.GetSuccessWordData(one, two, true), one, two);
                    Lines(game.GetSuccessWordData(one, two, false), one, two);
                    // The true and false outcome records for a pair must be separate objects, not
                    // one record returned twice.
                    Assert.NotSame(game.GetSuccessWordData(one, two, true), game.GetSuccessWordData(one, two, false));
                }
        }

        World.Click("StartBtn");
        UnityEngine.Player.Wait(0.3f);
        // At node 51 FightStart shows the ending text instead of starting a duel, so every role's
        // ending can be read without playing four duels.
        game.site = 51;
        for (Role one = Role.Knight; one <= Role.Trap; one++)
        {
            game.playRole = one;
            game.FightStart();
            Assert.False(string.IsNullOrWhiteSpace(game.mainUI.endword.endText.text));
        }
    }
}
