// The scene: what the engine's scene and asset files would hold. It builds every object inactive, wires it, then activates it, so Awake sees a finished scene.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scene
{
    /// <summary>
    /// The controller being built. Every builder part reads and fills it, so Build must assign it
    /// before it calls Items, Services, World and Hud.
    /// </summary>
    static GameController game;
    static Transform prefabs;
    static string webBase;
    /// <summary>
    /// Caches sprites by name, so every call to Art with the same name returns the same sprite
    /// object.
    /// </summary>
    static readonly Dictionary<string, Sprite> art = new Dictionary<string, Sprite>();

    public static GameController Build(string web)
    {
        webBase = web;
        var root = new GameObject("Game");
        // The root stays inactive while everything is wired, so no component under it runs Awake
        // until the activation at the end of Build.
        root.SetActive(false);
        prefabs = new GameObject("Prefabs").transform;
        // This parent is not under root and is never activated, so templates made under it never
        // wake. Only copies placed elsewhere run.
        prefabs.gameObject.SetActive(false);

        game = root.AddComponent<GameController>();
        game.updateUrl = "market://details?id=com.examplestudio.survival";
        // Runs first because later parts read the item, race and recipe statics it fills, and it
        // sets game.itemList.
        Items();
        var camera = Node("Main Camera", root.transform, false);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        UnityEngine.EventSystems.EventSystem.current = Node("EventSystem", root.transform, false).AddComponent<UnityEngine.EventSystems.EventSystem>();

        // Services comes before Hud because the menu and game screens read game.server and
        // game.networkManager when they wire their buttons.
        Services(root.transform);
        World(root.transform);
        Hud(root.transform);

        // Fills both trees while they are still inactive, the prefab tree first.
        Host.AutoFill.FillTree(prefabs.gameObject);
        Host.AutoFill.FillTree(root);
        Host.Console.UiRoot = game.hud.transform;
        // Returns null until a player exists, since game.player is empty in the menu.
        Host.Console.Focus = () => game.player == null ? null : game.player.transform;
        Host.Console.Describe = Describe;
        // Subscribed once here, so every engine tick compares the visible notices with those
        // already printed.
        Host.Engine.Tick += PrintMessages;
        // Everything under root wakes here. Templates under prefabs stay asleep because their
        // parent is separate and inactive.
        root.SetActive(true);
        return game;
    }

    /// <summary>The game's services, each on a child of the GameController object.</summary>
    static void Services(Transform root)
    {
        game.sound = Node("Sound", root, false).AddComponent<SoundController>();
        game.time = Node("Time", root, false).AddComponent<TimeController>();
        var network = Node("Network", root, false);
        network.AddComponent<PhotonView>();
        game.networkManager = network.AddComponent<NetworkManager>();
        game.goods = Node("Goods", root, false).AddComponent<GoodsController>();
        game.friends = Node("Friends", root, false).AddComponent<FriendsController>();
        var server = Node("Server", root, false);
        server.AddComponent<PhotonView>();
        game.server = server.AddComponent<ServerController>();
        game.dropManager = Node("DropManager", root, false).AddComponent<DropManager>();
        Node("AdManager", root, false).AddComponent<AdManager>();
        var check = Node("ServerCheck", root, false).AddComponent<ServerCheck>();
        check.url = webBase + "check?a=survival2";
        game.pppp = Node("Purchaser", root, false).AddComponent<Purchaser>();
        // These arrays are parallel: the product id at an index pairs with the gem count at the
        // same index. For example, gems_550 gives 550 and gems_sale gives 1200.
        game.pppp.productIds = new[] { "gems_100", "gems_550", "gems_sale" };
        game.pppp.productGems = new[] { 100, 550, 1200 };
        game.pppp.saleProductId = "gems_sale";
        // Registered by name, which is how the player object is looked up when it is instantiated
        // over the network.
        PhotonNetwork.Prefabs["Player"] = PlayerPrefab();
    }

    // ---- helpers ----

    static GameObject Node(string name, Transform parent, bool ui = true)
    {
        // UI nodes get a RectTransform at creation, and other nodes keep the plain Transform. HUD
        // code that casts to RectTransform relies on this.
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // Passing false keeps the new node's local position, rotation and scale instead of
        // preserving its world placement.
        go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject Panel(string name, Transform parent, bool active = true)
    {
        var go = Node(name, parent);
        // Callers pass false for panels that must start hidden until something opens them.
        go.SetActive(active);
        return go;
    }

    static TextMeshProUGUI Label(string name, Transform parent, string text = "")
    {
        var label = Node(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    static Image Picture(string name, Transform parent, Sprite sprite = null)
    {
        var image = Node(name, parent).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    /// <summary>A button whose click runs the action, as the editor's persistent listeners do; its label is a translation key.</summary>
    static GameObject Button(string name, Transform parent, string label, UnityAction action)
    {
        var go = Node(name, parent);
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        // A null action leaves the button with no listener, so a caller can add a listener that
        // targets a component it attaches afterwards.
        if (action != null) button.onClick.AddListener(action);
        // With a null label no child Text is made. Callers then put a TextMeshProUGUI on the
        // button object itself and set its text at run time.
        if (label != null) Label("Text", go.transform, label);
        return go;
    }

    /// <summary>Blank placeholder art, one sprite per name.</summary>
    static Sprite Art(string name)
    {
        if (!art.TryGetValue(name, out var sprite)) art[name] = sprite = Sprite.Blank(name);
        return sprite;
    }

    static GameObject Prefab(string name, bool ui = true)
    {
        return Node(name, prefabs, ui);
    }

    static T Asset<T>(string name, Action<T> set) where T : ScriptableObject, new()
    {
        // The name is assigned before the callback runs, so the callback only fills in the
        // kind-specific fields.
        var asset = new T { name = name };
        set(asset);
        return asset;
    }

    /// <summary>
    /// Maps each notice item to the text printed for it last, so a notice that stays on screen is
    /// printed only once.
    /// </summary>
    static readonly Dictionary<UI_MessageItem, string> shown = new Dictionary<UI_MessageItem, string>();

    /// <summary>Prints each notice as it appears.</summary>
    static void PrintMessages()
    {
        var active = game.hud.message.container.GetComponentsInChildren<UI_MessageItem>();
        foreach (var item in active)
        {
            // Prints when the item is new or its text has changed. A pooled item that is reused
            // with new words is printed again.
            if (!shown.TryGetValue(item, out var last) || last != item.text.text) Host.Log.Write("[message] " + item.text.text);
            shown[item] = item.text.text;
        }
        // Forgets items that are no longer active, so a notice that comes back later prints again
        // even with the same text. ToList copies the keys first because removing entries while
        // enumerating the dictionary would throw.
        foreach (var item in shown.Keys.Except(active).ToList()) shown.Remove(item);
    }

    /// <summary>What "screen" tells about a world object: hit points and state for the game's objects; null for scenery.</summary>
    static string Describe(GameObject go)
    {
        var player = go.GetComponent<PlayerController>();
        // Remote players are checked first, and only the name and death are reported for them. Hit
        // points are shown only for the local player.
        if (player != null && !player.PhotonView.isMine)
            return "player " + player.PhotonView.owner.name + " (remote)" + (player.dead ? " dead" : "");
        // Mathf.Max clamps the value so that overkill damage shows as 0, never a negative number.
        if (player != null)
            return "player hp " + Mathf.Max(0, player.Stats.currentHP) + "/" + player.Stats.MaxHP + (player.dead ? " dead" : "");
        var unit = go.GetComponent<Unit>();
        // The Npc test comes before the general unit case, so an Npc is reported by name and never
        // as an enemy.
        if (unit is Npc npc) return "npc " + npc.npcName;
        if (unit != null)
            return "enemy hp " + typeof(Unit).GetField("hp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(unit) + (unit.alive ? "" : " dying");
        var resource = go.GetComponent<Resource>();
        if (resource != null) return "resource hp " + resource.currentHp + (resource.alive ? "" : " gone");
        var drop = go.GetComponent<ItemDrop>();
        if (drop != null) return "drop " + drop.itemAsset.title;
        var portal = go.GetComponent<Teleporter>();
        if (portal != null) return "portal " + (portal.Enabled ? "open" : "closed");
        var obj = go.GetComponent<Objects>();
        // Any other game object reports its class name in lower case, for example a subclass named
        // Chest gives "chest".
        if (obj != null) return obj.GetType().Name.ToLowerInvariant();
        if (go.GetComponent<DialogTrigger>() != null) return "dialog trigger";
        if (go.GetComponent<LevelTraps>() != null) return "level trap";
        if (go.GetComponent<PlayerDetector>() != null) return "heal zone";
        var text = go.GetComponent<TextMeshPro>();
        // A TextMeshPro with empty text counts as scenery and falls through to null.
        if (text != null && text.text.Length > 0) return "\"" + text.text + "\"";
        return null;
    }
}
