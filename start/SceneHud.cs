// The scene's HUD: the menu, the game HUD, the inventory screens and every panel, with buttons wired as the editor would.
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    /// <summary>
    /// Kept static because Panels later gives the same promo its second image, on the game over
    /// screen.
    /// </summary>
    static Promo promo;

    static void Hud(Transform root)
    {
        var canvas = Node("HUD", root);
        var hud = canvas.AddComponent<HudController>();
        game.hud = hud;
        canvas.AddComponent<CanvasScaler>();
        // The cast works because Node builds UI nodes with a RectTransform.
        hud.canvasRect = (RectTransform)canvas.transform;
        // Sized to the screen once, at build time.
        hud.canvasRect.sizeDelta = new Vector2(Screen.width, Screen.height);
        // Not a UI node, and parented to root, not the canvas.
        var lang = Node("Language", root, false);
        game.lang = lang.AddComponent<LanguageController>();
        var shot = Node("ScreenShot", root, false).AddComponent<TakeScreenShot>();

        // The order matters. Menu sets hud.characterCreate and GameScreens sets hud.inventoryHUD,
        // and Panels reads both.
        Menu(canvas.transform, hud);
        GameScreens(canvas.transform, hud, shot);
        Panels(canvas.transform, hud);
    }

    static void Set(object target, string field, object value)
    {
        // Finds public and private instance fields by exact name on the object's runtime type. A
        // misspelled name, or a private field declared in a base class, returns null, and SetValue
        // then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    /// <summary>Labels of a panel, made inside the part of it that opens and closes.</summary>
    static void Labels(object target, Transform parent, params string[] fields)
    {
        // Each label's object is named after the field it fills.
        foreach (var field in fields) Set(target, field, Label(field, parent));
    }

    static void Menu(Transform canvas, HudController hud)
    {
        var go = Node("Menu", canvas);
        var menu = go.AddComponent<UI_Menu>();
        hud.menu = menu;
        var create = go.AddComponent<UI_CharacterCreate>();
        hud.characterCreate = create;
        create.races = races;
        create.freeRaces = 2;
        // The menu's private field points at the same component that is also exposed as
        // hud.characterCreate.
        Set(menu, "uicharacterCreation", create);

        var main = Panel("MainMenu", go.transform);
        Set(menu, "mainMenu", main);
        Button("Play", main.transform, "Play", menu.CharacterSelect);
        Button("Options", main.transform, "Options", hud.ShowOptions);
        Button("Quit", main.transform, "Quit", hud.ShowQuit);
        Set(menu, "uid", Label("UID", main.transform));
        promo = Node("Promo", main.transform).AddComponent<Promo>();
        promo.url = webBase + "promo?a=pixelsurvival2";
        // The whole promo node is clickable, not only its image.
        promo.gameObject.AddComponent<Button>().onClick.AddListener(promo.GoPromo);
        Set(promo, "menuImage", Picture("PromoImage", promo.transform));
        var random = Node("MoreGames", main.transform).AddComponent<UI_RandomMenuButton>();
        // Both entries are the button GameObjects that Button returns. Rate runs game.UpdateNow,
        // and News opens the promo page.
        random.buttons = new[] { Button("Rate", random.transform, "Rate us", game.UpdateNow), Button("News", random.transform, "News", promo.GoPromo) };
        var egg = Node("Egg", main.transform);
        var ball = egg.AddComponent<SecretWhiteBall>();
        ball.prize = petEgg;
        // Image and Button sit on the same object as the component that references them.
        ball.eggImg = egg.AddComponent<Image>();
        ball.egg = egg.AddComponent<Button>();
        ball.egg.onClick.AddListener(ball.Click);
        var restore = Node("Restore", main.transform).AddComponent<UI_Restore>();
        Set(restore, "input", Node("OldUID", restore.transform).AddComponent<InputField>());
        Button("RestoreButton", restore.transform, "Restore", restore.Restore);
        var requests = Node("FriendRequests", go.transform).AddComponent<UI_FriendRequest>();
        game.server.friendRequest = requests;
        // The request panel starts hidden. Its own transform is the list, so request rows go
        // straight into it.
        requests.mainContainer = Panel("Requests", requests.transform, false);
        requests.list = requests.mainContainer.transform;
        // The pool is created under the id the request component declares, with the row template
        // from FriendRequestPrefab.
        FastPoolManager.CreatePool(UI_FriendRequest.m_PrefabID, FriendRequestPrefab());

        Set(menu, "singleMenu", Panel("SingleMenu", go.transform));
        var select = Panel("CharacterSelect", go.transform);
        Set(menu, "characterSelect", select);
        var labels = new List<TextMeshProUGUI>();
        for (int i = 0; i < 3; i++)
        {
            // A copy is needed because the for variable is shared across iterations. Without it,
            // all three lambdas would see 3 after the loop and select a slot past the end.
            int slot = i;
            // The label is null, so the slot text is a TextMeshProUGUI on the button object
            // itself. These become create.slotLabels.
            labels.Add(Button("Slot" + i, select.transform, null, () => create.SelectSlot(slot)).AddComponent<TextMeshProUGUI>());
        }
        create.slotLabels = labels.ToArray();
        Button("Back", select.transform, "Back", menu.MainMenu);

        var creation = Panel("CharacterCreation", go.transform);
        Set(menu, "characterCreation", creation);
        create.nicknameInput = Node("Nickname", creation.transform).AddComponent<InputField>();
        create.raceImage = Picture("Race", creation.transform);
        for (int i = 0; i < races.Length; i++)
        {
            // The same loop copy as above, so each race button selects its own index: 0, 1 or 2.
            int race = i;
            Button(races[i].name, creation.transform, races[i].name, () => create.SelectRace(race));
        }
        Button("Create", creation.transform, "Create", create.Create);
        Button("Back", creation.transform, "Back", menu.CharacterSelect);

        var ready = Panel("ReadyScreen", go.transform);
        Set(menu, "readyScreen", ready);
        // Continue and Solo both start single player. They differ only in which field the menu
        // holds them by.
        Set(menu, "readyContinue", Button("Continue", ready.transform, "Continue", menu.SinglePlayer));
        Set(menu, "readySingle", Button("Solo", ready.transform, "Solo", menu.SinglePlayer));
        Set(menu, "readyMulti", Button("Online", ready.transform, "Online", menu.Multiplayer));
        Button("Back", ready.transform, "Back", menu.CharacterSelect);

        var multi = Panel("MultiplayerMenu", go.transform);
        Set(menu, "multiplayerMenu", multi);
        Set(menu, "findGameButton", Button("FindGame", multi.transform, "Find Game", menu.LookForGame));
        Set(menu, "createPrivateButton", Button("CreatePrivate", multi.transform, "Create Private", menu.CreatePrivate));
        Set(menu, "joinFriendButton", Button("Friends", multi.transform, "Friends", menu.JoinFriendGame));
        Set(menu, "startGameButton", Button("StartGame", multi.transform, "Start Game", menu.StartGame));
        Set(menu, "disconnectButton", Button("Disconnect", multi.transform, "Disconnect", menu.Disconnect));
        Button("LeaveRoom", multi.transform, "Leave Room", menu.LeaveRoom);
        // Back here disconnects instead of only switching panels.
        Button("Back", multi.transform, "Back", menu.Disconnect);
        // Made with no action and no label because the listener targets UI_PrivateToggle, which is
        // added to the button afterwards.
        var toggle = Button("PrivateToggle", multi.transform, null, null);
        var privacy = toggle.AddComponent<UI_PrivateToggle>();
        privacy.text = toggle.AddComponent<TextMeshProUGUI>();
        toggle.GetComponent<Button>().onClick.AddListener(privacy.Toggle);
        Set(menu, "privateToggle", toggle);
        var rooms = Node("Room", multi.transform);
        Set(menu, "multiplayerRoomList", rooms.transform);
        Set(menu, "playerListPrefab", RoomRowPrefab());
        var friends = Panel("FriendsContainer", multi.transform);
        Set(menu, "friendsContainer", friends);
        Set(menu, "friendsList", Node("FriendsList", friends.transform).transform);
        Set(menu, "friendListPrefab", FriendRowPrefab());
        Set(menu, "hideFriendsList", Button("HideFriends", multi.transform, "Hide", menu.HideFriendsList));
        Set(menu, "refreshFriends", Button("RefreshFriends", multi.transform, "Refresh", game.networkManager.FindFriends));
        Set(menu, "addFriendButton", Button("AddFriend", multi.transform, "Add Friend", menu.ShowAddFriend));
        // Hidden until ShowAddFriend opens it. It only holds a hint and a close button.
        var add = Panel("AddFriendPanel", multi.transform, false);
        Label("Info", add.transform, "Add players from the room list");
        Button("Close", add.transform, "Close", menu.HideAddFriend);
        Set(menu, "addFriendPanel", add);
    }

    static void GameScreens(Transform canvas, HudController hud, TakeScreenShot shot)
    {
        var gameUI = Node("GameUI", canvas);
        hud.gameUI = gameUI;
        var gameHUD = Panel("GameHUD", gameUI.transform);
        hud.gameHUD = gameHUD;
        hud.hp = Node("HP", gameHUD.transform).AddComponent<UI_Bar>();
        hud.mp = Node("MP", gameHUD.transform).AddComponent<UI_Bar>();
        hud.stamina = Node("Stamina", gameHUD.transform).AddComponent<UI_Bar>();
        hud.clock = Node("Clock", gameHUD.transform).AddComponent<UI_Clock>();
        // The hotkey container lives on the always-visible game HUD. It is handed to the inventory
        // below as the bar container.
        var hotkeys = Node("HotKeys", gameHUD.transform);
        var attack = Button("Attack", gameHUD.transform, "Attack", null);
        // The listener is added after ActionButton exists, for the same reason as the private
        // toggle.
        hud.attackButton = attack.AddComponent<ActionButton>();
        attack.GetComponent<Button>().onClick.AddListener(hud.attackButton.Attack);
        // A lambda is used because ShowInventory takes a bool, which a button listener cannot
        // pass.
        Button("Bag", gameHUD.transform, "Bag", () => hud.ShowInventory(true));
        Button("Sell", gameHUD.transform, "Sell", hud.ShowSell);
        Button("StorageBox", gameHUD.transform, "Storage", hud.ShowStorage);
        Button("Camera", gameHUD.transform, "Photo", shot.ScreenIt);
        Button("GemStore", gameHUD.transform, "Store", hud.ToggleIAP);
        Button("Leave", gameHUD.transform, "Leave Game", hud.LeaveGame);
        hud.freeSpinButton = Button("FreeSpin", gameHUD.transform, "Free Spin", hud.ShowFreeGiftSpin);
        // The gem count text is a TextMeshProUGUI on the button itself. Clicking it opens the
        // gem-only store.
        var gems = Button("Gems", gameHUD.transform, null, hud.ShowGemIAPOnly);
        hud.uiGems = gems.AddComponent<UI_Gems>();
        hud.uiGems.inGameGemCount = gems.AddComponent<TextMeshProUGUI>();
        hud.disconnectButton = Button("DisconnectButton", gameHUD.transform, "Disconnect", game.networkManager.Disconnect);
        hud.status = Node("Status", gameHUD.transform).AddComponent<UI_Status>();
        hud.status.statusContainer = Node("Statuses", hud.status.transform).transform;
        // Enum.GetNames returns names in value order, so each label's child index equals its
        // UnitStatus value: Poisoned is 0 and Slowed is 1. The labels start inactive.
        foreach (var status in System.Enum.GetNames(typeof(UnitStatus)))
            Label(status, hud.status.statusContainer, status).gameObject.SetActive(false);
        hud.playerIndicator = Node("Indicators", gameHUD.transform).AddComponent<PlayerIndicatorController>();
        hud.playerIndicator.indicatorPrefab = IndicatorPrefab();
        hud.chat = Node("Chat", gameHUD.transform).AddComponent<UI_Chat>();
        hud.deathCountDown = Node("DeathCountDown", gameHUD.transform).AddComponent<UI_DeathCountDown>();

        var inventoryHUD = Panel("InventoryHUD", gameUI.transform);
        hud.inventoryHUD = inventoryHUD;
        // The inventory component sits on GameUI, while its slots go under the inventory screen.
        var inventory = Node("Inventory", gameUI.transform).AddComponent<InventoryManager>();
        hud.inventory = inventory;
        inventory.GEM = gem;
        inventory.inventoryContainerList = Node("Slots", inventoryHUD.transform).transform;
        inventory.inventoryBarContainerList = hotkeys.transform;
        inventory.InventorySlotPrefab = SlotPrefab<UI_InventorySlot>("InventorySlot");
        inventory.InventoryHotKeyButtonPrefab = SlotPrefab<UI_InventorySlot>("HotKeySlot");
        // The dragging image template is a prefab with only an Image.
        inventory.DraggingItemImagePrefab = Prefab("DraggingItem");
        inventory.DraggingItemImagePrefab.AddComponent<Image>();
        var equipment = Node("Equipment", inventoryHUD.transform);
        var slots = new List<UI_EquipementSlot>();
        // Ring appears twice, so there are five equipment slots and two of them take rings.
        foreach (var type in new[] { ItemType.Helm, ItemType.Armor, ItemType.Shield, ItemType.Ring, ItemType.Ring })
        {
            var slot = Node(type + "Slot", equipment.transform).AddComponent<UI_EquipementSlot>();
            slot.slotType = type;
            slots.Add(slot);
        }
        // The slots array goes into a private field through Set.
        Set(inventory, "equipmentSlot", slots.ToArray());
        Node("Trash", inventoryHUD.transform).AddComponent<UI_Trash>();
        Button("Split1", inventoryHUD.transform, "Split 1", inventory.SplitStackOne);
        Button("Split10", inventoryHUD.transform, "Split 10", inventory.SplitStackTen);
        Button("Split100", inventoryHUD.transform, "Split 100", inventory.SplitStackHundred);
        Button("Close", inventoryHUD.transform, "Close", () => hud.ShowInventory(false));
        var menuItems = Node("MenuItems", inventoryHUD.transform);
        hud.menuItems = menuItems;
        Button("Character", menuItems.transform, "Character", hud.ShowCharacterInfo);
        Button("Crafting", menuItems.transform, "Crafting", hud.ShowCrafting);
        Button("Combine", menuItems.transform, "Combine", hud.ShowCombine);

        hud.charInfo = Node("CharacterInfo", inventoryHUD.transform).AddComponent<UI_CharacterInfo>();
        hud.charInfo.mainContainer = Panel("CharacterPanel", hud.charInfo.transform);
        // The character panel's text fields are filled by field name.
        Labels(hud.charInfo, hud.charInfo.mainContainer.transform, "nickname", "hpText", "mpText", "staminaText", "damageText", "defenseText");
        var crafting = Node("Crafting", inventoryHUD.transform).AddComponent<CraftingManager>();
        hud.crafting = crafting;
        crafting.mainContainer = Panel("CraftingPanel", crafting.transform);
        crafting.weaponsTab = Panel("Weapons", crafting.mainContainer.transform);
        // Only the weapons tab starts visible. The items tab opens through ShowItems.
        crafting.itemsTab = Panel("Items", crafting.mainContainer.transform, false);
        // Each tab holds one slot, both with index 0.
        CraftSlot(crafting.weaponsTab.transform, bowRecipe, 0);
        CraftSlot(crafting.itemsTab.transform, ringRecipe, 0);
        Button("WeaponsTab", crafting.mainContainer.transform, "Weapons", crafting.ShowWeapons);
        Button("ItemsTab", crafting.mainContainer.transform, "Items", crafting.ShowItems);
        Button("Workbench", crafting.mainContainer.transform, "Workbench", crafting.ShowWorkbench);
        // Two recipes, so the first time the workbench opens, WorkBenchCraftingManager.Show makes
        // two slots from the template: shield at index 0 and bow at index 1.
        crafting.workbenchRecipes = new CraftingRecipeList { recipes = new[] { shieldRecipe, bowRecipe } };

        var storage = Node("Storage", inventoryHUD.transform).AddComponent<Storage>();
        hud.storage = storage;
        storage.mainContainer = Panel("StoragePanel", storage.transform);
        storage.slotContainer = Node("StorageSlots", storage.mainContainer.transform).transform;
        storage.storageSlotPrefab = SlotPrefab<UI_StorageSlot>("StorageSlot");

        var combine = Node("Combine", inventoryHUD.transform).AddComponent<CombineController>();
        hud.combine = combine;
        combine.mainContainer = Panel("CombinePanel", combine.transform);
        var combineSlots = new List<UI_CombineSlot>();
        for (int i = 0; i < 3; i++) combineSlots.Add(Node("CombineSlot" + i, combine.mainContainer.transform).AddComponent<UI_CombineSlot>());
        combine.combineSlots = combineSlots.ToArray();
        // Each combine tier holds exactly one recipe.
        combine.tier1 = new[] { shieldRecipe };
        combine.tier2 = new[] { bowRecipe };
        combine.tier3 = new[] { ringRecipe };
        // A foreach variable is fresh on each pass, so each lambda keeps its own tier without the
        // copy the for loops need.
        foreach (CombineTier tier in System.Enum.GetValues(typeof(CombineTier)))
            Button("Book" + tier, combine.mainContainer.transform, tier.ToString(), () => hud.ShowComboBook(tier));
        combine.recipeBook = Panel("RecipeBook", combine.mainContainer.transform, false);
        // The recipe book starts hidden and holds its title and recipe labels.
        Labels(combine, combine.recipeBook.transform, "bookTitle", "bookRecipes");
        Button("CloseBook", combine.recipeBook.transform, "Close", combine.HideRecipeList);

        var sell = Node("SellScreen", inventoryHUD.transform).AddComponent<UI_SellScreen>();
        hud.sellScreen = sell;
        // Hidden until the sell screen is opened. The sell slot and price label live inside it.
        sell.mainContainer = Panel("SellPanel", sell.transform, false);
        Node("SellSlot", sell.mainContainer.transform).AddComponent<UI_SellSlot>();
        sell.price = Label("Price", sell.mainContainer.transform);

        var shop = Node("Shop", inventoryHUD.transform).AddComponent<ShopController>();
        hud.shop = shop;
        shop.mainContainer = Panel("ShopPanel", shop.transform);
        shop.list = Node("ShopList", shop.mainContainer.transform).transform;
        shop.rowPrefab = ShopRowPrefab();
        // The buy button is kept on the shop and wired to shop.Buy, while each row buys through
        // its own listener.
        shop.buyButton = Button("Buy", shop.mainContainer.transform, "Buy", shop.Buy);

        var workbench = Node("Workbench", inventoryHUD.transform).AddComponent<WorkBenchCraftingManager>();
        hud.workbench = workbench;
        workbench.mainContainer = Panel("WorkbenchPanel", workbench.transform);
        workbench.list = Node("Recipes", workbench.mainContainer.transform).transform;
        // A template under the prefabs parent. WorkBenchCraftingManager.NewSlot copies it under
        // the recipe list for each slot it needs.
        workbench.slotPrefab = Prefab("WorkbenchSlot");
        var benchSlot = workbench.slotPrefab.AddComponent<UI_WorkbenchCraftSlot>();
        workbench.slotPrefab.AddComponent<Button>().onClick.AddListener(benchSlot.ShowInfo);
    }

    static void CraftSlot(Transform parent, ReceipesAsset recipe, int index)
    {
        // Spaces are removed from the recipe name for the node name, so "Bow Recipe" becomes
        // "BowRecipe".
        var go = Node(recipe.name.Replace(" ", ""), parent);
        var slot = go.AddComponent<UI_CraftSlot>();
        slot.recipe = recipe;
        slot.slotIndex = index;
        go.AddComponent<Button>().onClick.AddListener(slot.ShowInfo);
    }

    /// <summary>Panels that show over everything; each wakes at start and hides itself.</summary>
    static void Panels(Transform canvas, HudController hud)
    {
        var messages = Node("Messages", canvas).AddComponent<UI_Message>();
        hud.message = messages;
        messages.container = messages.transform;
        // The message item is a template under prefabs. UI_Message receives it as its message
        // prefab, with a fixed pool id.
        var item = Prefab("Message").AddComponent<UI_MessageItem>();
        item.poolId = 5768;
        item.text = item.gameObject.AddComponent<TextMeshProUGUI>();
        messages.message = item;

        // Item info opens inside the inventory screen.
        hud.itemInfo = InfoPanel("ItemInfo", hud.inventoryHUD.transform);
        // Craft info sits directly on the canvas. Both CraftingManager and the workbench open it,
        // and WorkBenchCraftingManager.Hide closes it.
        hud.craftInfo = InfoPanel("CraftInfo", canvas);

        var over = Node("Gameover", canvas).AddComponent<UI_Gameover>();
        hud.gameover = over;
        // Three reward items are offered on game over: token, gem and pet egg.
        over.rewards = new[] { token, gem, petEgg };
        over.menuButton = Button("LeaveGame", over.transform, null, hud.LeaveGame);
        // The leave button has no fixed label. Its text lives on the button itself so UI_Gameover
        // can set it.
        over.menuButtonText = over.menuButton.AddComponent<TextMeshProUGUI>();
        over.townButton = Button("Town", over.transform, "Back to town", over.ReturnToTown);
        over.adReviveButton = Button("AdRevive", over.transform, "Revive (ad)", over.AdRevive);
        // Fills the promo's second image, on the game over panel. Menu filled its menuImage.
        Set(promo, "image", Picture("PromoImage", over.transform));

        var teleport = Node("Teleport", canvas).AddComponent<UI_Teleporting>();
        hud.teleport = teleport;
        teleport.mainContainer = Panel("ZoneList", teleport.transform);
        teleport.list = Node("Zones", teleport.mainContainer.transform).transform;
        Button("Close", teleport.mainContainer.transform, "Close", () => teleport.Hide());
        teleport.zonePrefab = ZoneButtonPrefab();

        var talk = Node("Conversation", canvas).AddComponent<UI_Conversation>();
        hud.conversation = talk;
        talk.mainContainer = Panel("Dialog", talk.transform);
        Labels(talk, talk.mainContainer.transform, "nameText", "dialogText");
        // The portrait is an Animator on its own node, not a static image.
        talk.portrait = Node("portrait", talk.mainContainer.transform).AddComponent<Animator>();
        Button("Next", talk.mainContainer.transform, "Next", talk.Next);

        hud.uiIap = Iap(canvas);
        hud.giftSpinner = Spinner(canvas);

        var options = Node("Options", canvas).AddComponent<UI_Options>();
        hud.options = options;
        options.mainContainer = Panel("OptionsPanel", options.transform);
        var language = Button("Language", options.mainContainer.transform, "Language", game.lang.SwitchLanguage);
        language.GetComponent<Button>().onClick.AddListener(hud.characterCreate.RefreshSlots);   // slot labels hold translated text, no keys: rewritten on a switch
        Button("Close", options.mainContainer.transform, "Close", () => options.Close());

        hud.yesNoPrompt = Prompt("YesNoPrompt", canvas);
        hud.quitPrompt = Prompt("QuitPrompt", canvas);
        // The quit prompt gets fixed texts. The yes/no prompt keeps its texts blank for callers to
        // set.
        hud.quitPrompt.text.text = "Quit the game?";
        hud.quitPrompt.yesText.text = "Yes";
        hud.quitPrompt.noText.text = "No";
        // Added after prompt.Yes, so a click runs the prompt's Yes first and then quits.
        hud.quitPrompt.yesText.GetComponent<Button>().onClick.AddListener(Application.Quit);

        var sale = Node("SalePromo", canvas).AddComponent<SalePromo>();
        hud.salePromo = sale;
        Button("BuyDeal", sale.transform, "Buy", sale.Buy);
        Button("HideDeal", sale.transform, "Close", sale.Hide);

        // The loading panel is active at start, unlike the hidden flash below.
        hud.loading = Panel("Loading", canvas);
        Label("Text", hud.loading.transform, "Loading...");
        hud.transition = Picture("Transition", canvas);
        hud.flash = Picture("Flash", canvas, Art("Flash"));
        // Starts hidden, so it only appears when something turns it on.
        hud.flash.gameObject.SetActive(false);
    }

    static UI_ItemInfo InfoPanel(string name, Transform parent)
    {
        var info = Node(name, parent).AddComponent<UI_ItemInfo>();
        var texts = new List<TextMeshProUGUI>();
        var images = new List<Image>();
        // Three material rows, with each image a child of its text. Recipes here need at most
        // three materials, and the ring recipe uses all three.
        for (int i = 0; i < 3; i++)
        {
            texts.Add(Label("Material" + i, info.transform));
            images.Add(Picture("MaterialImage" + i, texts[i].transform));
        }
        info.matsText = texts.ToArray();
        info.matsImage = images.ToArray();
        Button("Close", info.transform, "Close", info.Close);
        return info;
    }

    static UI_YesNoPrompt Prompt(string name, Transform canvas)
    {
        var prompt = Node(name, canvas).AddComponent<UI_YesNoPrompt>();
        prompt.text = Label("Text", prompt.transform);
        // The yes and no texts are on the buttons themselves, since Button got null labels.
        prompt.yesText = Button("Yes", prompt.transform, null, prompt.Yes).AddComponent<TextMeshProUGUI>();
        prompt.noText = Button("No", prompt.transform, null, prompt.No).AddComponent<TextMeshProUGUI>();
        return prompt;
    }

    static UI_IAP Iap(Transform canvas)
    {
        var iap = Node("IAP", canvas).AddComponent<UI_IAP>();
        iap.mainContainer = Panel("IAPPanel", iap.transform);
        var main = iap.mainContainer.transform;
        iap.gemButton = Button("GemsTab", main, "Gems", () => iap.ShowGems());
        iap.cardButton = Button("CardsTab", main, "Cards", iap.ShowCards);
        iap.helmButton = Button("HelmsTab", main, "Helms", iap.ShowHelm);
        iap.armorButton = Button("ArmorTab", main, "Armor", iap.ShowArmor);
        iap.itemButton = Button("ItemsTab", main, "Items", iap.ShowItems);
        Button("Close", main, "Close", () => iap.Hide());
        iap.gemsPanel = Panel("GemsPanel", main);
        iap.list = iap.gemsPanel.transform;
        iap.cardsPanel = Panel("CardsPanel", main);
        iap.equipItemiapList = iap.cardsPanel.transform;
        iap.helmPanel = Panel("HelmsPanel", main);
        iap.helmItemiapList = iap.helmPanel.transform;
        iap.armorPanel = Panel("ArmorPanel", main);
        iap.armorItemiapList = iap.armorPanel.transform;
        iap.itemsPanel = Panel("ItemsPanel", main);
        iap.itemiapList = iap.itemsPanel.transform;
        iap.confirmPanel = Panel("ConfirmPanel", main);
        // No action is set here. Only the Button component is handed to the store.
        var confirm = Button("Confirm", iap.confirmPanel.transform, "Buy", null);
        iap.confirmButton = confirm.GetComponent<Button>();
        Labels(iap, iap.confirmPanel.transform, "confirmTitle", "confirmDesc", "confirmStats_Dmg", "confirmStats_Def", "confirmStats_MATk", "confirmStats_Hp", "confirmStats_Mp", "confirmStats_Sta");
        // The tuples are item, gems, coins, tokens and quantity. For example, 3 potions cost 2
        // gems, 50 arrows cost 10 coins, and a key costs 2 survival tokens.
        iap.itemiap = IapList((potion, 2, 0, 0, 3), (arrows, 0, 10, 0, 50), (key, 0, 0, 2, 1));
        iap.equipItemiap = IapList((card, 10, 0, 0, 1));
        iap.helmItemiap = IapList((helm, 5, 0, 0, 1));
        iap.armorItemiap = IapList((armor, 0, 30, 0, 1));
        iap.prefab = GemProductPrefab();
        iap.itemiapPrefab = IapRowPrefab<UI_IAPItemButton>("IapItem");
        iap.equipItemiapPrefab = IapRowPrefab<UI_IAPEquipmentItemButton>("IapEquipment");
        // Helm and armor rows reuse the equipment row template.
        iap.helmItemiapPrefab = iap.equipItemiapPrefab;
        iap.armorItemiapPrefab = iap.equipItemiapPrefab;
        return iap;
    }

    static UI_GiftSpinner Spinner(Transform canvas)
    {
        var spinner = Node("GiftSpinner", canvas).AddComponent<UI_GiftSpinner>();
        spinner.mainContainer = Panel("SpinnerPanel", spinner.transform);
        spinner.spinner = Node("Wheel", spinner.mainContainer.transform).transform;
        var containers = new List<Transform>();
        var images = new List<Image>();
        // Twelve gift spots on the wheel. Every gift list must also have 12 entries.
        for (int i = 0; i < 12; i++)
        {
            var gift = Node("Gift" + i, spinner.spinner);
            containers.Add(gift.transform);
            images.Add(gift.AddComponent<Image>());
        }
        spinner.giftContainers = containers.ToArray();
        spinner.giftImages = images.ToArray();
        // Fills 12 places by cycling through the picks. With 4 picks each item appears 3 times,
        // and with 6 picks twice. With 5 picks, place 11 would get pick 1, because 11 % 5 is 1.
        ItemAsset[] Gifts(params ItemAsset[] pick)
        {
            var list = new ItemAsset[12];
            for (int i = 0; i < 12; i++) list[i] = pick[i % pick.Length];
            return list;
        }
        spinner.gifts1 = Gifts(coin, gem, wood, arrows);
        spinner.gifts2 = Gifts(gem, potion, coin, stone);
        spinner.gifts3 = Gifts(token, coin, arrows, wood, gem, key);
        // Coin is listed twice, so it fills 6 of the 12 places, while gem and pet egg fill 3 each.
        spinner.gifts4 = Gifts(coin, coin, gem, petEgg);
        spinner.spinButton = Button("Spin", spinner.mainContainer.transform, "Spin", spinner.Spin);
        spinner.watchAdSpinButton = Button("WatchAd", spinner.mainContainer.transform, "Spin again (ad)", spinner.WatchAdForSpin);
        Button("Close", spinner.mainContainer.transform, "Close", spinner.Hide);
        return spinner;
    }

    // ---- UI prefabs ----

    static GameObject SlotPrefab<T>(string name) where T : UI_InventorySlot
    {
        var go = Prefab(name);
        go.AddComponent<Image>();
        // T is UI_InventorySlot or a subclass, so storage slots share the inventory slot shape.
        go.AddComponent<T>();
        return go;
    }

    static GameObject RoomRowPrefab()
    {
        var go = Prefab("RoomRow");
        var row = go.AddComponent<UI_RoomListItem>();
        // Room rows use the legacy Text component, not TextMeshPro.
        row.title = go.AddComponent<Text>();
        row.addFriendButton = Button("AddFriend", go.transform, "Add Friend", row.AddFriend);
        return go;
    }

    static GameObject FriendRowPrefab()
    {
        var go = Prefab("FriendRow");
        var row = go.AddComponent<UI_FriendListItem>();
        // The icon for offline is at index 0 and online at index 1.
        row.onlineIcons = new[] { Art("Offline"), Art("Online") };
        // The join text sits on the button so the row can change it.
        row.join = Button("Join", go.transform, null, row.Join).AddComponent<TextMeshProUGUI>();
        Button("Remove", go.transform, "Remove", row.RemoveFriend);
        return go;
    }

    static GameObject FriendRequestPrefab()
    {
        var go = Prefab("FriendRequest");
        var row = go.AddComponent<UI_FriendRequestAction>();
        row.nicknameText = go.AddComponent<Text>();
        Button("Accept", go.transform, "Accept", row.Accept);
        Button("Decline", go.transform, "Decline", row.Decline);
        return go;
    }

    static GameObject ZoneButtonPrefab()
    {
        var go = Prefab("ZoneButton");
        var button = go.AddComponent<UI_TeleportButton>();
        button.startButtonText = Button("Activate", go.transform, null, button.Activate).AddComponent<TextMeshProUGUI>();
        return go;
    }

    static GameObject ShopRowPrefab()
    {
        var go = Prefab("ShopRow");
        var row = go.AddComponent<UI_ShopSellItem>();
        go.AddComponent<Button>().onClick.AddListener(row.Buy);
        return go;
    }

    static GameObject GemProductPrefab()
    {
        var go = Prefab("GemProduct");
        var button = go.AddComponent<UI_IAPButton>();
        // Two pairs of panels, held in the gems2 and gems3 arrays.
        button.gems2 = new[] { Panel("Gems2a", go.transform), Panel("Gems2b", go.transform) };
        button.gems3 = new[] { Panel("Gems3a", go.transform), Panel("Gems3b", go.transform) };
        go.AddComponent<Button>().onClick.AddListener(button.Purchase);
        return go;
    }

    static GameObject IapRowPrefab<T>(string name) where T : UI_IAPItemButton
    {
        var go = Prefab(name);
        var row = go.AddComponent<T>();
        // The listener is added after T exists, so a click runs that row's own Purchase.
        go.AddComponent<Button>().onClick.AddListener(row.Purchase);
        return go;
    }

    static GameObject IndicatorPrefab()
    {
        var go = Prefab("Indicator");
        var indicator = go.AddComponent<PlayerIndicator>();
        // The frame and face pictures get fixed placeholder art.
        indicator.frame = Picture("frame", go.transform, Art("IndicatorFrame"));
        indicator.image = Picture("image", go.transform, Art("IndicatorFace"));
        return go;
    }
}
