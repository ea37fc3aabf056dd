/*
 * Builds a playable scene entirely in code and drives it from text commands. Build clears any
 * earlier scene and seeds Random. It then assembles prefabs, popups, the game manager with its
 * houses, cards and crows, the turn and war panels, card pools and a camera, and steps 75 frames.
 * Run turns each command into a mouse press, a button invoke, a pointer click or a held key, steps
 * frames and answers with Changes. Changes compares the screen with lastScreen, the only state
 * kept between commands, so each reply lists just what appeared or vanished since the last one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Does Unity's part: builds what the game's scene and card assets hold, then steps it from commands
public class Board
{
    public const string Commands = "Commands: click | click NAME | rclick | hold W/A/S/D/Space FRAMES | quit";

    // About 1.5 s of game time, for the game's delays and moves to finish
    const int FramesPerCommand = 75;

    /// <summary>
    /// BuildHouse turns each entry into one LeaderCardData. A house's leaderDeck holds the entries
    /// whose first field is that house, in this order, which is three per house here. The rule text
    /// only fills abilityDescription.
    /// </summary>
    static readonly (HouseType house, string name, LeaderAbility ability, string rule)[] Leaders =
    {
        (HouseType.Draeven, "Elias Draeven", LeaderAbility.Storm, "Adds 3 tension toward the Empire each Tension Phase."),
        (HouseType.Draeven, "Kael Dravonir", LeaderAbility.Purge, "Winning a war also purges the Peasant crows at the loser."),
        (HouseType.Draeven, "Garrick Bloodspire", LeaderAbility.Warborn, "War breaks out above 8 tension instead of 10."),
        (HouseType.Thaleen, "Benedict Thaleen", LeaderAbility.Kingshield, "Adds no tension toward the Empire. Peace if Thaleen is the last monarch."),
        (HouseType.Thaleen, "Selara Veinwright", LeaderAbility.Gilded, "Pays the Empire 2 gold instead of tension; pays gold instead of tension as consul or miser. The crows fail if she is the last monarch."),
        (HouseType.Thaleen, "Osric Thaleen", LeaderAbility.Broker, "Wars with this house spare the soldiers and the crows."),
        (HouseType.Morcant, "Elnara Morcant", LeaderAbility.Seer, "Adds 3 tension toward Draeven each Tension Phase."),
        (HouseType.Morcant, "Mirelle Morcant", LeaderAbility.Veiled, "No rule of her own."),
        (HouseType.Morcant, "Bran Morcant", LeaderAbility.Runeforge, "Keeps all soldiers after winning a war."),
        (HouseType.Empire, "Corvus Griffen", LeaderAbility.EmperorCorvus, "Each Tension Phase every monarch gains 1 tension toward the Empire (not under Kingshield) and pays him up to 2 gold."),
        (HouseType.Empire, "Alaric", LeaderAbility.EmperorAlaric, "Five masks and five identities are dealt instead of three."),
        (HouseType.Empire, "Isolde", LeaderAbility.EmpressIsolde, "Gives up a mask, else an identity, instead of dying."),
    };

    /// <summary>
    /// Index 0 must stay the Spy, since BuildScene takes allIdentityCards[0] as spyIdentityCard.
    /// Peasant, Merchant and Mercenary each appear twice, so the built list holds seven cards, with
    /// two separate copies of each of those.
    /// </summary>
    static readonly (IdentityType type, string home, string foreign, string homeRule, string foreignRule)[] Identities =
    {
        (IdentityType.Spy, "Ease Tension", "Assassinate", "Lowers one house's tension toward this house by 1.", "Kills this house's leader if it has fewer than 10 soldiers; the house gains 5 tension toward the Empire and 5 toward your mask."),
        (IdentityType.Peasant, "Cultivate", "Stir", "+1 gold to the Empire and to this house.", "Adds or removes 2 tension between this house and your mask's house."),
        (IdentityType.Peasant, "Cultivate", "Stir", "+1 gold to the Empire and to this house.", "Adds or removes 2 tension between this house and your mask's house."),
        (IdentityType.Merchant, "Levy", "Trade", "Adds or removes 3 soldiers here.", "+3 gold here and to your mask's house; 2 less tension between them."),
        (IdentityType.Merchant, "Levy", "Trade", "Adds or removes 3 soldiers here.", "+3 gold here and to your mask's house; 2 less tension between them."),
        (IdentityType.Mercenary, "Combat", "Raid", "Passive: adds 5 to this house's power in a war.", "Your mask's house gains 3 tension toward this house."),
        (IdentityType.Mercenary, "Combat", "Raid", "Passive: adds 5 to this house's power in a war.", "Your mask's house gains 3 tension toward this house."),
    };

    static readonly string[] HelpPages =
    {
        "Each round: Start Round, every crow's turn, Tension, War Check, Reinforcement. Click to close a phase overlay.",
        "Your turn: Move (click a house, right-click cancels) or Stay, then an Identity Action, the Spy Shop or Pass.",
        "Camera: WASD moves it, hold Space to zoom. Click a portrait or a crow for its details.",
    };

    public COTCGameManager manager;
    /// <summary>
    /// Screen lines from the previous Changes call. It starts empty, so the first call reports
    /// every visible line as added.
    /// </summary>
    List<string> lastScreen = new List<string>();
    /// <summary>
    /// One sprite per house, made once so that CrowImageHolder and MaskPoolDisplayer hold the same
    /// Sprite objects for each mask.
    /// </summary>
    readonly Dictionary<HouseType, Sprite> maskArt = new Dictionary<HouseType, Sprite>();

    public static Board Build(int seed)
    {
        // Destroys every object of an earlier board and resets the frame count and input, so a
        // second Build starts from an empty scene.
        Host.Unload();
        // Seeded before anything is built, so the Random draws the game makes follow the seed
        // given.
        UnityEngine.Random.InitState(seed);
        Board board = new Board();
        board.BuildScene();
        // In the first of these frames every active behaviour gets Awake and then Start, so the
        // game has set itself up before the first command or Changes call.
        Host.Step(FramesPerCommand);
        return board;
    }

    void BuildScene()
    {
        // Done first because the mask pool and the image holder below read this map; each sprite
        // is named after its house, as in DraevenMask.
        foreach (HouseType type in Enum.GetValues(typeof(HouseType))) maskArt[type] = Art(type + "Mask");

        // Prefabs stay under an inactive root, as assets are kept out of the scene
        GameObject assets = Make("Prefabs", null, Vector3.zero);
        assets.SetActive(false);
        GameObject coin = Make("Coin", assets.transform, Vector3.zero);
        GameObject soldier = Make("Soldier", assets.transform, Vector3.zero);
        GameObject token = Make("TensionToken", assets.transform, Vector3.zero);

        // A plain object with no Canvas component that only parents the UI. The house popup is
        // built before the houses because each house keeps a reference to it; the crow popup is
        // not stored here.
        Transform canvas = Make("Canvas", null, Vector3.zero).transform;
        HouseDetailPopup housePopup = BuildHousePopup(canvas);
        BuildCrowPopup(canvas);

        manager = Add<COTCGameManager>("GameManager", null, Vector3.zero);
        // The houses sit at the four corners of a 24 by 16 rectangle around the origin. Their 8 by
        // 8 click regions span x -16 to -8 and 8 to 16, so they do not overlap.
        manager.houseDraeven = BuildHouse(HouseType.Draeven, new Vector3(-12, 0, 8), coin, soldier, token, housePopup);
        manager.houseThaleen = BuildHouse(HouseType.Thaleen, new Vector3(12, 0, 8), coin, soldier, token, housePopup);
        manager.houseMorcant = BuildHouse(HouseType.Morcant, new Vector3(-12, 0, -8), coin, soldier, token, housePopup);
        manager.houseEmpire = BuildHouse(HouseType.Empire, new Vector3(12, 0, -8), coin, soldier, token, housePopup);

        manager.allIdentityCards = Identities.Select(i => Card(i.type, i.home, i.foreign, i.homeRule, i.foreignRule)).ToList();
        manager.spyIdentityCard = manager.allIdentityCards[0];
        manager.sourceEventDeck = ScriptableObject.CreateInstance<EventDeck>();
        manager.sourceEventDeck.cards = new List<EventCard>
        {
            Event("Good Harvest", EventType.GoodHarvest, "The fields give plenty."),
            Event("Drought", EventType.Drought, "The wells run dry."),
            Event("War Preparations", EventType.WarPreparations, "The houses sharpen their swords."),
        };

        CrowImageHolder images = Add<CrowImageHolder>("CrowImages", null, Vector3.zero);
        // One sprite per IdentityType value, named for it, as in SpyCard; the mask sprites reuse
        // the objects in maskArt.
        images.identitySprites = Enum.GetValues(typeof(IdentityType)).Cast<IdentityType>().Select(t => new IdentitySpriteMapping { type = t, sprite = Art(t + "Card") }).ToList();
        images.maskSprites = maskArt.Select(m => new MaskSpriteMapping { type = m.Key, sprite = m.Value }).ToList();
        images.defaultIdentitySprite = Art("BlankIdentityCard");
        images.defaultMaskSprite = Art("BlankMaskCard");

        HouseController[] houses = { manager.houseDraeven, manager.houseThaleen, manager.houseMorcant, manager.houseEmpire };
        manager.crows = new List<CrowController>();
        // Crows are named Crow1 to Crow4 and added to manager.crows in that order, at indexes 0 to
        // 3.
        for (int i = 1; i <= 4; i++)
        {
            CrowController crow = Add<CrowController>("Crow" + i, null, Vector3.zero);
            crow.gameObject.AddComponent<ClickableCrow>();
            crow.gameObject.AddComponent<SpriteRenderer>().sprite = Art("CrowFigure");
            // Each crow gets a spot at every house at local x = -3.5 + i * 1.5, z = -3, so Crow1
            // to Crow4 stand side by side at x -2, -0.5, 1 and 2.5. The lambda reads i while
            // ToList runs inside this iteration, so each crow gets its own value.
            crow.moveAnchors = houses.Select(h => new CrowMoveAnchor { targetHouse = h.houseType, anchorPoint = Make($"Crow{i}SpotAt{h.houseType}", h.transform, new Vector3(-3.5f + i * 1.5f, 0, -3)).transform }).ToList();
            crow.cardVisual = Add<CrowCardVisual>($"Crow{i}Cards", crow.transform, new Vector3(0, 2, 0));
            crow.cardVisual.identityCardRenderer = Add<SpriteRenderer>($"Crow{i}IdentityCard", crow.cardVisual.transform, new Vector3(-0.5f, 0, 0));
            crow.cardVisual.maskCardRenderer = Add<SpriteRenderer>($"Crow{i}MaskCard", crow.cardVisual.transform, new Vector3(0.5f, 0, 0));
            manager.crows.Add(crow);
        }

        manager.phaseOverlay = BuildOverlay(canvas);
        manager.warResolutionUI = BuildWarPanel(canvas);
        BuildTurnUI(canvas);
        BuildHelp(canvas);

        IdentityPoolDisplayer identityPool = Add<IdentityPoolDisplayer>("IdentityPool", null, new Vector3(-3, 0, 1));
        // Five slots per pool, one unit apart at local x 1 to 5. With each pool at x -3 they span
        // world x -2 to 2, identities at z 1 and masks at z -1.
        identityPool.identitySlots = Enumerable.Range(1, 5).Select(i => Add<SpriteRenderer>("IdentitySlot" + i, identityPool.transform, new Vector3(i, 0, 0))).ToArray();
        MaskPoolDisplayer maskPool = Add<MaskPoolDisplayer>("MaskPool", null, new Vector3(-3, 0, -1));
        maskPool.maskSlots = Enumerable.Range(1, 5).Select(i => Add<SpriteRenderer>("MaskSlot" + i, maskPool.transform, new Vector3(i, 0, 0))).ToArray();
        maskPool.draevenMaskSprite = maskArt[HouseType.Draeven];
        maskPool.thaleenMaskSprite = maskArt[HouseType.Thaleen];
        maskPool.morcantMaskSprite = maskArt[HouseType.Morcant];
        maskPool.empireMaskSprite = maskArt[HouseType.Empire];

        Camera camera = Add<Camera>("MainCamera", null, new Vector3(0, 30, 0));
        camera.transform.rotation = Quaternion.Euler(60, 0, 0);
        camera.gameObject.AddComponent<SimpleCameraController>();
    }

    /// <summary>
    /// The three prefabs and the popup are shared by every house. Each house gets its own spawn
    /// points, a tension anchor for each other house, a portrait, a click region and a leader deck.
    /// </summary>
    HouseController BuildHouse(HouseType type, Vector3 position, GameObject coin, GameObject soldier, GameObject token, HouseDetailPopup popup)
    {
        HouseController house = Add<HouseController>("House" + type, null, position);
        house.houseType = type;
        house.coinPrefab = coin;
        house.soldierPrefab = soldier;
        house.tensionTokenPrefab = token;
        house.coinSpawnPoint = Make(type + "Coins", house.transform, new Vector3(-3, 0, 2)).transform;
        house.soldierSpawnPoint = Make(type + "Soldiers", house.transform, new Vector3(-3, 0, 0)).transform;
        house.tensionAnchors = new List<TensionAnchor>();
        foreach (HouseType rival in Enum.GetValues(typeof(HouseType)))
        {
            if (rival == type) continue;
            // Anchors stack down z by count: the first rival in enum order sits at z 0, the next
            // at -1 and the third at -2.
            Transform anchor = Make($"{type}TensionWith{rival}", house.transform, new Vector3(2, 0, -house.tensionAnchors.Count)).transform;
            house.tensionAnchors.Add(new TensionAnchor { targetHouse = rival, anchorPoint = anchor });
        }
        house.leaderPortraitUI = Add<Image>(type + "Portrait", house.transform, new Vector3(2, 1, 2));
        house.leaderPortraitUI.gameObject.AddComponent<ClickablePortrait>();
        house.popupManager = popup;

        // The board square that a crow moves to
        HouseClickRegion region = Add<HouseClickRegion>(type.ToString(), house.transform, Vector3.zero);
        // The region object is named just by the house, as in Draeven, so "click Draeven" finds
        // it. Having no Button, it is clicked through the pointer route in Click.
        region.linkedHouse = house;
        region.gameObject.AddComponent<BoxCollider>().size = new Vector3(8, 1, 8);

        house.leaderDeck = Leaders.Where(l => l.house == type).Select(l => Leader(l.name, l.house, l.ability, l.rule)).ToList();
        return house;
    }

    PhaseOverlayUI BuildOverlay(Transform canvas)
    {
        PhaseOverlayUI overlay = Add<PhaseOverlayUI>("PhaseOverlay", canvas, Vector3.zero);
        overlay.overlayPanel = Make("OverlayPanel", overlay.transform, Vector3.zero);
        overlay.phaseTitleText = Text("PhaseTitle", overlay.overlayPanel.transform);
        overlay.promptText = Text("PhasePrompt", overlay.overlayPanel.transform);
        return overlay;
    }

    void BuildTurnUI(Transform canvas)
    {
        // Each button calls a PlayerTurnUI handler directly. The object names here are what "click
        // NAME" uses, as in click Move or click ConfirmShop.
        PlayerTurnUI turn = Add<PlayerTurnUI>("PlayerTurnUI", canvas, Vector3.zero);
        turn.turnIndicatorText = Text("TurnIndicator", turn.transform);
        turn.instructionText = Text("Instruction", turn.transform);

        turn.movePanel = Make("MovePanel", turn.transform, Vector3.zero);
        AddButton("Move", turn.movePanel.transform, turn.OnClick_Move);
        AddButton("Stay", turn.movePanel.transform, turn.OnClick_Stay);

        turn.actionPanel = Make("ActionPanel", turn.transform, Vector3.zero);
        Button action = AddButton("IdentityAction", turn.actionPanel.transform, turn.OnClick_IdentityAction);
        turn.identityActionButtonText = Text("IdentityActionLabel", action.transform);
        AddButton("SpyShop", turn.actionPanel.transform, turn.OnClick_OpenSpyShop);
        AddButton("Pass", turn.actionPanel.transform, turn.OnClick_Pass);

        turn.spyShopPanel = Make("SpyShopPanel", turn.transform, Vector3.zero);
        Transform shop = turn.spyShopPanel.transform;
        turn.spyIdentityText = Text("ShopIdentity", shop);
        turn.spyIdentityIcon = Add<Image>("ShopIdentityIcon", shop, Vector3.zero);
        turn.spyMaskText = Text("ShopMask", shop);
        AddButton("ChangeIdentity", shop, turn.OnClick_ChangeIdentity);
        AddButton("ChangeMask", shop, turn.OnClick_ChangeMask);
        AddButton("ConfirmShop", shop, turn.OnClick_ConfirmSpyShop);
        AddButton("CancelShop", shop, turn.OnClick_CancelSpyShop);

        turn.parameterPanel = Make("ParameterPanel", turn.transform, Vector3.zero);
        Transform param = turn.parameterPanel.transform;
        turn.paramDescriptionText = Text("ParamDescription", param);
        turn.paramValueText = Text("ParamValue", param);
        AddButton("ChangeParam", param, turn.OnClick_ChangeParam);
        AddButton("ConfirmParam", param, turn.OnClick_ConfirmParam);
        AddButton("CancelParam", param, turn.OnClick_CancelParam);
    }

    WarResolutionUI BuildWarPanel(Transform canvas)
    {
        WarResolutionUI war = Add<WarResolutionUI>("WarResolutionUI", canvas, Vector3.zero);
        war.panelRoot = Make("WarPanel", war.transform, Vector3.zero);
        Transform panel = war.panelRoot.transform;
        war.leftCardArt = Add<Image>("AttackerCard", panel, Vector3.zero);
        war.leftHouseText = Text("AttackerHouse", panel);
        war.leftResultText = Text("AttackerResult", panel);
        // Only the GameObject is stored, so the highlight sprite is set through its Image
        // component; each side gets its own WinnerHighlight sprite object.
        war.leftWinnerHighlight = Add<Image>("AttackerHighlight", panel, Vector3.zero).gameObject;
        war.leftWinnerHighlight.GetComponent<Image>().sprite = Art("WinnerHighlight");
        war.rightCardArt = Add<Image>("DefenderCard", panel, Vector3.zero);
        war.rightHouseText = Text("DefenderHouse", panel);
        war.rightResultText = Text("DefenderResult", panel);
        war.rightWinnerHighlight = Add<Image>("DefenderHighlight", panel, Vector3.zero).gameObject;
        war.rightWinnerHighlight.GetComponent<Image>().sprite = Art("WinnerHighlight");
        war.continueButton = AddButton("Continue", panel, null);
        return war;
    }

    HouseDetailPopup BuildHousePopup(Transform canvas)
    {
        HouseDetailPopup popup = Add<HouseDetailPopup>("HouseDetailPopup", canvas, Vector3.zero);
        // The content panel is a Button with no listener, so it is listed as a button line and can
        // be clicked by name.
        popup.contentPanel = AddButton("HousePopup", popup.transform, null).gameObject;
        Transform panel = popup.contentPanel.transform;
        popup.leaderCardImage = Add<Image>("HousePopupCard", panel, Vector3.zero);
        popup.leaderNameText = Text("HousePopupLeader", panel);
        popup.abilityDescriptionText = Text("HousePopupAbility", panel);
        popup.leadersRemainingText = Text("HousePopupLeaders", panel);
        popup.soldiersText = Text("HousePopupSoldiers", panel);
        popup.goldText = Text("HousePopupGold", panel);
        popup.tensionListText = Text("HousePopupTension", panel);
        return popup;
    }

    void BuildCrowPopup(Transform canvas)
    {
        CrowDetailPopup popup = Add<CrowDetailPopup>("CrowDetailPopup", canvas, Vector3.zero);
        popup.contentPanel = AddButton("CrowPopup", popup.transform, null).gameObject;
        Transform panel = popup.contentPanel.transform;
        popup.identityIconImage = Add<Image>("CrowPopupIcon", panel, Vector3.zero);
        popup.identityNameText = Text("CrowPopupIdentity", panel);
        popup.currentMaskText = Text("CrowPopupMask", panel);
        popup.homeAbilityText = Text("CrowPopupHome", panel);
        popup.foreignAbilityText = Text("CrowPopupForeign", panel);
    }

    void BuildHelp(Transform canvas)
    {
        HelpPanelController help = Add<HelpPanelController>("HelpController", canvas, Vector3.zero);
        // Help and NextPage sit beside the panel rather than inside it, so they stay visible while
        // the panel is off.
        AddButton("Help", help.transform, help.TogglePanel);
        AddButton("NextPage", help.transform, help.NextPage);
        help.helpPanel = Make("HelpPanel", help.transform, Vector3.zero);
        help.pages = HelpPages.Select((page, i) => Text("HelpPage" + (i + 1), help.helpPanel.transform, page)).ToArray();
    }

    // --- Commands ---

    public string Run(string command)
    {
        // Runs of spaces are dropped, so "  hold  w  20 " gives three words. A blank line returns
        // "" without stepping a frame.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";

        // A bare click presses the left button wherever mousePosition already is; like rclick, it
        // then falls through to the shared step below.
        if (words[0] == "click" && words.Length == 1) Input.PressMouseButton(0);
        else if (words[0] == "click") return Click(string.Join(" ", words.Skip(1))) ?? Changes();
        else if (words[0] == "rclick" && words.Length == 1) Input.PressMouseButton(1);
        else if (words[0] == "hold" && words.Length == 3 && Enum.TryParse(words[1], true, out KeyCode key) && key != KeyCode.None && int.TryParse(words[2], out int frames) && frames > 0)
        {
            // The screen is read while the key is still held
            Input.SetKey(key, true);
            // Steps the requested count instead of the usual 75. Hold needs exactly a key and a
            // positive frame count, and the key is matched case-insensitively, so "hold w 20"
            // holds W for 20 frames, 0.4 s of game time.
            Host.Step(frames);
            string changes = Changes();
            // No frame runs after the release, so the game first sees the key up in the next
            // command's frames.
            Input.SetKey(key, false);
            return changes;
        }
        else return $"No such command: '{command}'. {Commands}";

        // PressMouseButton marks the button down only in the following frame, so this step
        // delivers it in its first frame and gives the game 75 frames to react.
        Host.Step(FramesPerCommand);
        return Changes();
    }

    // A Button is pressed; anything else gets the pointer over it, the left button down and the click
    string Click(string name)
    {
        // Gets the rest of the command rejoined with single spaces. A miss returns its message
        // without stepping or calling Changes, so the next reply still covers every change since
        // the last one.
        GameObject target = GameObject.Find(name);
        if (target == null) return $"Nothing named '{name}' is on the screen.";

        Button button = target.GetComponent<Button>();
        if (button != null)
        {
            button.onClick.Invoke();
        }
        else
        {
            // With the camera still at (0, 30, 0), the Draeven region at (-12, 0, 8) becomes
            // screen point (-12, 8, 30). ScreenPointToRay maps that back to a downward ray from
            // (-12, 30, 8), which meets the region's box.
            Input.mousePosition = Camera.main.WorldToScreenPoint(target.transform.position);
            Input.PressMouseButton(0);
            // The target's click handlers are also called at once with empty event data, besides
            // the press that polling code sees next frame.
            foreach (IPointerClickHandler handler in target.GetComponents<IPointerClickHandler>()) handler.OnPointerClick(new PointerEventData());
        }
        Host.Step(FramesPerCommand);
        return null;
    }

    // What the screen shows now that it did not before, and what it no longer shows
    public string Changes()
    {
        List<string> screen = Host.Screen();
        // Removed lines come first with "- ", then new ones with "+ ". Except works on distinct
        // values, so a line shown twice counts once, and a second copy appearing or vanishing is
        // not reported.
        IEnumerable<string> lines = lastScreen.Except(screen).Select(l => "- " + l).Concat(screen.Except(lastScreen).Select(l => "+ " + l));
        // Stored even when nothing changed, so each reply covers only the frames since the
        // previous Changes call.
        lastScreen = screen;
        return string.Join("\n", lines);
    }

    // --- Scene building ---

    static GameObject Make(string name, Transform parent, Vector3 localPosition)
    {
        GameObject gameObject = new GameObject(name);
        // The parent is set before the position, so the position is local to it; with a null
        // parent the object is at the root and the position is in world space.
        gameObject.transform.parent = parent;
        gameObject.transform.localPosition = localPosition;
        return gameObject;
    }

    static T Add<T>(string name, Transform parent, Vector3 localPosition) where T : Component, new()
    {
        return Make(name, parent, localPosition).AddComponent<T>();
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        TextMeshProUGUI label = Add<TextMeshProUGUI>(name, parent, Vector3.zero);
        // Host.Screen leaves out empty texts, so a label made with the default "" appears only
        // once it is given text.
        label.text = text;
        return label;
    }

    static Button AddButton(string name, Transform parent, UnityAction action)
    {
        Button button = Add<Button>(name, parent, Vector3.zero);
        if (action != null) button.onClick.AddListener(action);
        return button;
    }

    // Placeholder art: a blank sprite named for what it shows
    static Sprite Art(string name)
    {
        // Each call makes a new Sprite, so two calls with one name give two different objects.
        return new Sprite { name = name };
    }

    static LeaderCardData Leader(string name, HouseType house, LeaderAbility ability, string rule)
    {
        LeaderCardData leader = ScriptableObject.CreateInstance<LeaderCardData>();
        leader.name = leader.characterName = name;
        leader.house = house;
        leader.ability = ability;
        leader.abilityDescription = rule;
        leader.portrait = Art("Portrait " + name);
        leader.cardArt = Art("Card " + name);
        // Empire leaders get 3 gold and 2 soldiers as their maxima, and the other houses get 2 and
        // 4.
        leader.maxGold = house == HouseType.Empire ? 3 : 2;
        leader.maxSoldiers = house == HouseType.Empire ? 2 : 4;
        return leader;
    }

    static IdentityCardData Card(IdentityType type, string home, string foreign, string homeRule, string foreignRule)
    {
        IdentityCardData card = ScriptableObject.CreateInstance<IdentityCardData>();
        card.name = type + "Identity";
        card.type = type;
        card.icon = Art(type + "Icon");
        card.actionNameOnHome = home;
        card.actionNameOnForeign = foreign;
        card.actionDescriptionOnHome = homeRule;
        card.actionDescriptionOnForeign = foreignRule;
        return card;
    }

    static EventCard Event(string name, EventType type, string description)
    {
        EventCard card = ScriptableObject.CreateInstance<EventCard>();
        card.name = card.eventName = name;
        card.eventType = type;
        card.description = description;
        card.artwork = Art("Event " + name);
        return card;
    }
}
