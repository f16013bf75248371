/*
 * Builds scene 0 "Launcher" and scene 1 "Main" as their scene files would: every object, every
 * serialized field that the scripts read, and every button that a scene wires.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Call order fixes the build indices: Launcher is 0, which Player.Run loads first, and Main is
    /// 1.
    /// </summary>
    public static void Register()
    {
        SceneManager.AddScene("Launcher", BuildLauncher);
        SceneManager.AddScene("Main", BuildMain);
    }

    /// <summary>
    /// Runs during scene loading with Engine.building set, so no Awake fires here; the scene is
    /// woken only after every field below is assigned.
    /// </summary>
    static void BuildLauncher()
    {
        // Text assets are read from Assets/Text beside the program on every build of this scene; a
        // missing file throws.
        GameManager gameManager = Make("GameManager", null, 0, 0).AddComponent<GameManager>();
        gameManager.meetText = TextAsset("meet.json");
        gameManager.fightEndText = TextAsset("fightEnd.json");
        gameManager.endText = TextAsset("end.json");
        gameManager.allCardDataTxt = TextAsset("cards.txt");
        gameManager.allReasonTxt = TextAsset("reason.txt");
        gameManager.allDescribeTxt = TextAsset("describe.txt");

        GameObject voice = Make("VoiceManager", null, 0, 0);
        voice.AddComponent<VoiceManager>();
        Make("Music", voice.transform, 0, 0).AddComponent<AudioSource>();
        Make("Sound", voice.transform, 0, 0).AddComponent<AudioSource>();

        // Children are placed relative to their parent, so StartBtn at (0, -200) under this root
        // shows at (960, 340).
        GameObject canvas = Make("Launcher", null, 960, 540);
        Launcher launcher = canvas.AddComponent<Launcher>();
        launcher.advice = MakeImage("Advice", canvas.transform, 0, 0).gameObject;
        MakeText("AdviceText", launcher.advice.transform, 0, 0, "适度游戏益脑，沉迷游戏伤身");
        launcher.emphasizeImg = MakeImage("EmphasizeImg", canvas.transform, 0, -100).gameObject;
        launcher.describe = MakeText("Describe", canvas.transform, 0, -100, "八位角色，五回合对决，走到终点看见结局");
        // A button is its text object with a Button added, so a click command uses this name.
        MakeButton("StartBtn", canvas.transform, 0, -200, "开始游戏", launcher.StartGame);
        MakeButton("ExitBtn", canvas.transform, 0, -260, "退出", launcher.ExitGame);
        MakeButton("AdPlayBtn", canvas.transform, -300, -400, "看广告", launcher.TryPlayAds);
        MakeButton("AdLoadBtn", canvas.transform, -100, -400, "加载广告", launcher.TryLoadAds);
        MakeButton("PrivacyBtn", canvas.transform, 300, -400, "隐私政策", launcher.PrivacyHtml);
    }

    static void BuildMain()
    {
        GameObject panel = Make("MainUI", null, 960, 540);
        MainUI mainUI = panel.AddComponent<MainUI>();
        mainUI.mapImg = MakeImage("Map", panel.transform, 0, 0);
        // Map node names per row, bottom row first; each becomes an image under Map.
        int[][] levels = { new[] { 11, 12, 13, 14, 15, 16, 17, 18 }, new[] { 21, 22, 23, 24 }, new[] { 31, 32 }, new[] { 41 }, new[] { 51 } };
        for (int level = 0; level < levels.Length; level++)
            for (int i = 0; i < levels[level].Length; i++)
            {
                // Rows span 1600 units centred on Map: for row 21..24, n = 4 gives spacing 400, x
                // of -600, -200, 200, 600 and y = -400 + 150 * 1 = -250.
                float spacing = 1600f / levels[level].Length;
                MakeImage(levels[level][i].ToString(), mainUI.mapImg.transform, (i - (levels[level].Length - 1) / 2f) * spacing, -400 + 150 * level);
            }
        // DrawLine rewrites this RectTransform every frame, so the position given here does not
        // last.
        GameObject line = MakeImage("Line", panel.transform, 0, 0).gameObject;
        mainUI.line = line.AddComponent<DrawLine>();
        mainUI.roleNameText = MakeText("RoleNameText", panel.transform, -700, 450, "");
        mainUI.reasonText = MakeText("ReasonText", panel.transform, -700, 400, "");
        mainUI.describeText = MakeText("DescribeText", panel.transform, -700, 350, "");
        MakeButton("FightBtn", panel.transform, 700, -450, "战斗", mainUI.ClickFightBtn);
        MakeButton("BackBtn", panel.transform, -700, -450, "返回", mainUI.GoBack);

        // A root of its own, so hiding MainUI's panel leaves it as it is.
        GameObject end = MakeImage("EndWord", null, 960, 540).gameObject;
        mainUI.endword = end.AddComponent<EndWord>();
        mainUI.endword.endText = MakeText("EndText", end.transform, 0, 100, "");
        MakeButton("EndBackBtn", end.transform, 0, -300, "返回标题", mainUI.GoBack);

        GameObject fight = Make("FightManager", null, 960, 540);
        FightManager fm = fight.AddComponent<FightManager>();
        fm.deckCardScale = 0.3f;
        fm.handCardScale = 0.6f;
        fm.fieldCardScale = 0.8f;
        fm.graveCardScale = 0.4f;
        fm.playerDeck = MakeImage("PlayerDeck", fight.transform, 800, -400);
        fm.enemyDeck = MakeImage("EnemyDeck", fight.transform, 800, 400);
        fm.fields = new Image[4];
        // x runs -300, -100, 100, 300; fields 0 and 1 sit at y 100, fields 2 and 3 at y -100.
        for (int i = 0; i < 4; i++)
            fm.fields[i] = MakeImage("Field" + i, fight.transform, -300 + 200 * i, i < 2 ? 100 : -100);
        fm.playerHand = MakeHand("PlayerHand", "PlayerCard", fight.transform, -400);
        fm.enemyHand = MakeHand("EnemyHand", "EnemyCard", fight.transform, 400);
        fm.playerWordImg = MakeImage("PlayerWord", fight.transform, -600, -200);
        MakeText("PlayerWordText", fm.playerWordImg.transform, 0, 0, "");
        fm.enemyWordImg = MakeImage("EnemyWord", fight.transform, 600, 200);
        MakeText("EnemyWordText", fm.enemyWordImg.transform, 0, 0, "");
        fm.playerAttr = MakeText("PlayerAttr", fight.transform, -600, -300, "");
        fm.enemyAttr = MakeText("EnemyAttr", fight.transform, 600, 300, "");
        fm.tipText = MakeText("TipText", fight.transform, 0, 0, "请为双方各选一张牌").gameObject;
        // No listener is attached here, so a click does nothing until one is added.
        fm.confirmBtn = MakeButton("ConfirmBtn", fight.transform, 700, 0, "确定", null);
        GameObject process = MakeImage("FightProcess", fight.transform, 0, 0).gameObject;
        fm.fightProcess = process.AddComponent<FightProcess>();
        fm.fightProcess.processText = MakeText("ProcessText", process.transform, 0, 0, "");
        // The template is switched off at once, so Screen omits it and the scene's wake skips its
        // OneCard.
        fm.tweenImg = Make("TweenImg", fight.transform, 0, 0).transform;
        MakeCard("CardTemplate", "Card", fm.tweenImg).gameObject.SetActive(false);
        // MakeCard places every card at (0, 0), so the display card is moved afterwards.
        fm.displayCard = MakeCard("DisplayCard", "Display", fight.transform);
        fm.displayCard.transform.localPosition = new Vector3(-800, 0);
    }

    /// <summary>
    /// Six slots, slotName0 to slotName5 at x -500 to 500; each Button calls the OneHandCard on its
    /// own object.
    /// </summary>
    static PlayerHand MakeHand(string name, string slotName, Transform parent, float y)
    {
        PlayerHand hand = Make(name, parent, 0, y).AddComponent<PlayerHand>();
        for (int i = 0; i < 6; i++)
        {
            Image slot = MakeImage(slotName + i, hand.transform, -500 + 200 * i, 0);
            OneHandCard card = slot.gameObject.AddComponent<OneHandCard>();
            slot.gameObject.AddComponent<Button>().onClick.AddListener(card.OnClick);
        }
        return hand;
    }

    /// <summary>
    /// Child names take the prefix, so template and display card parts differ, such as CardName and
    /// DisplayName.
    /// </summary>
    static OneCard MakeCard(string name, string prefix, Transform parent)
    {
        Image image = MakeImage(name, parent, 0, 0);
        OneCard card = image.gameObject.AddComponent<OneCard>();
        card.cardName = MakeText(prefix + "Name", image.transform, 0, 60, "");
        card.cardImg = MakeImage(prefix + "Img", image.transform, 0, 20);
        card.cardEffect = MakeText(prefix + "Effect", image.transform, 0, -20, "");
        card.cardDescribe = MakeText(prefix + "Describe", image.transform, 0, -60, "");
        return card;
    }

    /// <summary>
    /// The helper shares its name with the TextAsset type; the new expression inside it still
    /// builds the type.
    /// </summary>
    static TextAsset TextAsset(string file)
    {
        return new TextAsset(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Assets", "Text", file)));
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the local position, so x, y are relative to
    /// parent; with no parent they are world coordinates.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x, float y)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    static Image MakeImage(string name, Transform parent, float x, float y)
    {
        return Make(name, parent, x, y).AddComponent<Image>();
    }

    static Text MakeText(string name, Transform parent, float x, float y, string text)
    {
        Text t = Make(name, parent, x, y).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Text and Button share one object; a null onClick leaves the button without a listener.
    /// </summary>
    static Button MakeButton(string name, Transform parent, float x, float y, string label, UnityAction onClick)
    {
        Text text = MakeText(name, parent, x, y, label);
        Button button = text.gameObject.AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }
}
