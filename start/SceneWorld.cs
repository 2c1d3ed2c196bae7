// The scene's world: the town with its NPCs, portals and chests, the two zones with their enemies, and the world prefabs and pools.
using TMPro;
using UnityEngine;

public static partial class Scene
{
    /// <summary>
    /// Keeps the ad chest built in World in a static field, so it stays reachable after World
    /// returns; the same instance is also handed to the AdPromo below.
    /// </summary>
    static AdChest adChest;
    /// <summary>The revive area's layer, which touches players only (the project's collision matrix).</summary>
    const int ReviveLayer = 12;

    static void World(Transform root)
    {
        // Walks all 32 layers and turns off revive-area collisions with every layer except the
        // player layer, the revive layer itself included, so layer 12 only meets players.
        for (int layer = 0; layer < 32; layer++)
            if (layer != Definitions.kPlayerLayer) Physics2D.IgnoreLayerCollision(ReviveLayer, layer);
        // The pools are created first, before any zone, enemy or effect exists; the DeathEffect
        // values are cast to int and used as pool ids.
        FastPoolManager.CreatePool(Definitions.kDmgTextPoolId, DamageTextPrefab());
        FastPoolManager.CreatePool((int)DeathEffect.Smoke, EffectPrefab("Smoke"));
        FastPoolManager.CreatePool((int)DeathEffect.Sparkle, EffectPrefab("Sparkle"));
        // The empty configure lambdas leave these items bare because their prefabs are set just
        // below: EnemyPrefab reads each asset's title and stores the asset on the enemy, and the
        // asset then gets the prefab back.
        slimeAsset = Item(301, "Slime", ItemType.Material, i => { });
        chargerAsset = Item(302, "Charger", ItemType.Material, i => { });
        dinoAsset = Item(303, "Boss Dino", ItemType.Material, i => { });
        slimeAsset.prefab = EnemyPrefab<Enemy>(slimeAsset, Unit("Slime", u => { u.maxHp = 6; u.damage = 2; u.specialSkill = StatusType.Poison; u.canWander = true; u.sightRange = 7; }));
        chargerAsset.prefab = EnemyPrefab<Charger>(chargerAsset, Unit("Charger", u => { u.maxHp = 10; u.damage = 3; u.defense = 1; u.moveSpeed = 40; u.sightRange = 8; }));
        // Boss Dino is the only unit here with a jump force and localDropOnly; the others leave
        // those fields at their defaults.
        dinoAsset.prefab = EnemyPrefab<BossDino>(dinoAsset, Unit("Boss Dino", u => { u.maxHp = 40; u.damage = 5; u.defense = 2; u.moveSpeed = 40; u.sightRange = 10; u.jumpForce = new Vector2(300, 0); u.localDropOnly = true; }));

        var map = Node("Map", root, false);
        game.map = map.AddComponent<Map>();
        var town = Node("Town", root, false);
        game.town = town.AddComponent<TownController>();
        // The town entry is an empty marker at the town's origin, stored on the map rather than on
        // the town.
        game.map.townEntry = Spot("Entry", town.transform, 0, 0);

        // The elder must exist before the Arena asset is built, because the arena names it as
        // npcOwner.
        var elder = NpcAt<Npc>("Elder", town.transform, -9, 0);
        elder.quests = Asset<QuestAsset>("Elder Quest", q =>
        {
            q.questId = "elder";
            q.dialogs = new[] { "The arena is dangerous.", "Bring me 3 wood first." };
            q.completeDialogs = new[] { "Thank you! Take these tokens." };
            q.requiredItem = wood;
            q.requiredQuantity = 3;
            q.reward = token;
            q.rewardQuantity = 2;
        });
        elder.errorDialog = new[] { "You carry too much for the arena." };

        // The zoneId values 0 and 1 match the fromZone numbers given to each zone's exit portal
        // further down.
        var forest = Asset<ZoneAsset>("Forest", z => { z.zoneId = 0; z.zoneTitle = "Forest"; z.desc = "Trees, rocks and slimes"; z.zoneImage = Art("Forest"); z.portalSprite = Art("ForestPortal"); z.closeOnUse = true; });
        var arena = Asset<ZoneAsset>("Arena", z => { z.zoneId = 1; z.zoneTitle = "Arena"; z.zoneImage = Art("Arena"); z.portalSprite = Art("ArenaPortal"); z.survival = true; z.closeOnUse = true; z.npcOwner = elder; z.cost = 20; z.costAsset = coin; z.itemLimit = 8; });

        var forestZone = ZoneAt<Zone>("Forest", map.transform, forest, 100);
        forestZone.enemies = new[] { slimeAsset, chargerAsset };
        forestZone.enemySpots = new[] { new Vector2(6, 0), new Vector2(9, 0) };
        forestZone.resources = new[] { tree, rock };
        forestZone.resourceSpots = new[] { new Vector2(2, 0), new Vector2(-2, 0) };
        var trapAsset = Asset<LevelTrapAsset>("Spikes", t => { t.id = 501; t.prefab = LevelTrapPrefab(); });
        // The scene spikes get the trap asset, while the asset's own prefab is a separate object
        // built by LevelTrapPrefab.
        var spikes = Thing("Spikes", town.transform, 15, 6, 1);
        spikes.AddComponent<LevelTraps>().asset = trapAsset;
        var block = Thing("Block", forestZone.transform, 4, 0, 1);
        block.layer = Definitions.kBlockTrap;
        block.AddComponent<Trap>().itemAsset = blockAsset;
        // The block placed in the forest zone becomes blockAsset's prefab, so the asset points at
        // an object already in the scene.
        blockAsset.prefab = block;
        var arenaZone = ZoneAt<SurvivalZoneController>("Arena", map.transform, arena, 200);
        arenaZone.enemies = new[] { dinoAsset, slimeAsset };
        arenaZone.enemySpots = new[] { new Vector2(8, 0), new Vector2(11, 0) };

        // The order matters: zones below read portals[0] as the forest portal and portals[1] as
        // the arena portal, and both town portals use fromZone -1 with exit false.
        game.town.portals = new[] { PortalAt("ForestPortal", town.transform, forest, 0, 4, -1, false), PortalAt("ArenaPortal", town.transform, arena, 3, 4, -1, false) };
        // Each zone lists its town portal plus its own exit, whose fromZone equals the zone's id,
        // for example 0 for the forest.
        forestZone.portals = new[] { game.town.portals[0], PortalAt("Exit", forestZone.transform, forest, -5, 0, 0, true) };
        arenaZone.portals = new[] { game.town.portals[1], PortalAt("Exit", arenaZone.transform, arena, -5, 0, 1, true) };
        var host = Thing("HostPortal", town.transform, -3, 4, 1);
        game.town.hostPortal = host.AddComponent<HostPortal>();

        // NPCs stand in a row on y 0, at x -9, -6, -3, 3, 6 and 9, each as a one-unit Thing.
        NpcAt<StoreKeeper>("Merchant", town.transform, 3, 0).items = new[] { sword, axe, pickaxe, arrows, potion, bow };
        NpcAt<HouseNpc>("House", town.transform, -3, 0).items = new[] { helm, shield };
        NpcAt<Crafter>("Crafter", town.transform, 6, 0);
        NpcAt<GateKeeper>("GateKeeper", town.transform, -6, 0);
        NpcAt<NpcIAP>("GemTrader", town.transform, 9, 0);

        var locked = Thing("Chest", town.transform, 6, 3, 1);
        var lockedChest = locked.AddComponent<LockedChest>();
        lockedChest.itemAsset = chest;
        lockedChest.requiredKey = key;
        // The old chest uses the same LockedChest component, but no requiredKey is set on it.
        var open = Thing("OldChest", town.transform, 9, 3, 1);
        open.AddComponent<LockedChest>().itemAsset = chest;
        var ad = Thing("AdChest", town.transform, -6, 3, 1);
        adChest = ad.AddComponent<AdChest>();
        adChest.itemAsset = adChestAsset;
        // As with the block, the ad chest in the scene also serves as its asset's prefab.
        adChestAsset.prefab = ad;
        adChest.text = Node("Text", ad.transform, false);
        adChest.textMesh = adChest.text.AddComponent<TextMeshPro>();
        var adPromo = Node("AdPromo", town.transform, false).AddComponent<AdPromo>();
        adPromo.adChest = adChest;
        // The first promo spot sits on the ad chest's own position at (-6, 3).
        adPromo.spots = new[] { Spot("AdSpot1", town.transform, -6, 3), Spot("AdSpot2", town.transform, 12, 3) };
        adPromo.delay = 60;
        game.adPromo = adPromo;

        var villager = Node("Villager", town.transform, false);
        villager.transform.localPosition = new Vector3(12, 0, 0);
        // Unlike Thing, the villager has no sprite child, only a collider three wide and two high.
        villager.AddComponent<BoxCollider2D>().size = new Vector2(3, 2);
        villager.AddComponent<DialogTrigger>().dialogs = new[] { "Nice day!", "Watch out for slimes.", "The arena opens for brave ones." };
    }

    /// <summary>
    /// Makes an empty transform placed relative to its parent and used only as a position marker.
    /// </summary>
    static Transform Spot(string name, Transform parent, float x, float y)
    {
        var spot = Node(name, parent, false).transform;
        spot.localPosition = new Vector3(x, y, 0);
        return spot;
    }

    /// <summary>A world object as the game's Objects expect it: the sprite is child 0, a collider on the root.</summary>
    static GameObject Thing(string name, Transform parent, float x, float y, float size)
    {
        var go = Node(name, parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        var sprite = Node("Sprite", go.transform, false);
        // The sprite is looked up by the object's name, so an NPC named "Merchant" shows the art
        // named "Merchant".
        sprite.AddComponent<SpriteRenderer>().sprite = Art(name);
        sprite.AddComponent<Animator>();
        return go;
    }

    /// <summary>
    /// Builds the NPC on a one-unit Thing; npcName is the object name, and each NPC gets its own
    /// new override controller carrying that name.
    /// </summary>
    static T NpcAt<T>(string name, Transform parent, float x, float y) where T : Npc
    {
        var npc = Thing(name, parent, x, y, 1).AddComponent<T>();
        npc.npcName = name;
        npc.dialogAnim = new AnimatorOverrideController { name = name };
        return npc;
    }

    /// <summary>
    /// Zones hang off the map at the given x and y 0; for example the forest at x 100 gets its
    /// entry spot at the zone's local origin, which is x 100 in map space.
    /// </summary>
    static T ZoneAt<T>(string name, Transform map, ZoneAsset asset, float x) where T : Zone
    {
        var go = Node(name, map, false);
        go.transform.localPosition = new Vector3(x, 0, 0);
        go.AddComponent<PhotonView>();
        var zone = go.AddComponent<T>();
        zone.zoneAsset = asset;
        zone.entryPoint = Spot("Entry", go.transform, 0, 0);
        return zone;
    }

    /// <summary>Portals start closed: no collider, no sprite.</summary>
    static Teleporter PortalAt(string name, Transform parent, ZoneAsset asset, float x, float y, int fromZone, bool exit)
    {
        var go = Thing(name, parent, x, y, 1);
        go.AddComponent<PhotonView>();
        // Child 0 is the sprite node that Thing creates, so disabling the collider and that
        // renderer leaves the portal present but invisible and untouchable.
        go.GetComponent<BoxCollider2D>().enabled = false;
        go.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
        var portal = go.AddComponent<Teleporter>();
        portal.zoneAsset = asset;
        portal.fromZone = fromZone;
        portal.exit = exit;
        portal.enableEffect = DeathEffect.Sparkle;
        portal.sfx = Sfx.portalOpen;
        return portal;
    }

    /// <summary>
    /// Builds a prefab with the same sprite-as-child-0 layout as Thing but without an Animator; the
    /// Rigidbody2D is added only when body is true.
    /// </summary>
    static GameObject WorldPrefab(string name, float size, bool body)
    {
        var go = Prefab(name, false);
        var sprite = Node("Sprite", go.transform, false);
        sprite.AddComponent<SpriteRenderer>().sprite = Art(name);
        go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        if (body) go.AddComponent<Rigidbody2D>();
        return go;
    }

    static GameObject DropPrefab(ItemAsset item)
    {
        // The drop is named "Drop_" plus the item title.
        var go = WorldPrefab("Drop_" + item.title, 0.8f, true);
        go.GetComponent<Rigidbody2D>().drag = 6;
        go.AddComponent<PhotonView>();
        // The gem is told apart by comparing ids, and only it gets GemItemDrop; every other item
        // gets the plain ItemDrop.
        var drop = item.id == gem.id ? go.AddComponent<GemItemDrop>() : go.AddComponent<ItemDrop>();
        drop.itemAsset = item;
        return go;
    }

    static GameObject ResourcePrefab(ItemAsset node)
    {
        var go = WorldPrefab(node.title, 1, false);
        go.AddComponent<Resource>().itemAsset = node;
        return go;
    }

    static GameObject AmmoPrefab(ItemAsset ammo)
    {
        var go = WorldPrefab(ammo.title, 0.5f, true);
        // The ammo body is kinematic, so physics forces do not move it.
        go.GetComponent<Rigidbody2D>().isKinematic = true;
        go.AddComponent<PhotonView>();
        go.AddComponent<Ammo>().ammo = ammo;
        return go;
    }

    static GameObject HealEffectPrefab()
    {
        var go = Prefab("HealZone", false);
        go.AddComponent<CircleCollider2D>().radius = 1.5f;
        go.AddComponent<PlayerDetector>().value = 10;
        return go;
    }

    static GameObject LevelTrapPrefab()
    {
        var go = WorldPrefab("Spikes", 1, false);
        // This prefab's LevelTraps gets no asset here; only the scene spikes receive one.
        go.AddComponent<LevelTraps>();
        return go;
    }

    /// <summary>
    /// Enemies are built on an enemy-layer WorldPrefab with a body; the Animator goes on child 0,
    /// the sprite node.
    /// </summary>
    static GameObject EnemyPrefab<T>(ItemAsset asset, UnitAsset unit) where T : Enemy
    {
        var go = WorldPrefab(asset.title, 1, true);
        go.layer = Definitions.kEnemyLayer;
        go.AddComponent<PhotonView>();
        go.AddComponent<NetworkEnemy>();
        go.transform.GetChild(0).gameObject.AddComponent<Animator>();
        var enemy = go.AddComponent<T>();
        enemy.itemAsset = asset;
        enemy.unit = unit;
        // The prefab is registered in PhotonNetwork.Prefabs under the GameObject's name, so two
        // enemies sharing a name would overwrite each other's entry.
        PhotonNetwork.Prefabs[go.name] = go;
        return go;
    }

    static GameObject DamageTextPrefab()
    {
        var go = Prefab("DamageText", false);
        go.AddComponent<TextMeshPro>();
        go.AddComponent<DamageText>();
        return go;
    }

    static GameObject EffectPrefab(string name)
    {
        var go = Prefab(name, false);
        go.AddComponent<SpriteRenderer>().sprite = Art(name);
        return go;
    }

    /// <summary>The avatar every player instantiates through the network: body and equipment sprites, and the revive area shown while dead.</summary>
    static GameObject PlayerPrefab()
    {
        var go = Prefab("Player", false);
        go.layer = Definitions.kPlayerLayer;
        go.AddComponent<PhotonView>();
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<Rigidbody2D>().isKinematic = true;
        var player = go.AddComponent<PlayerController>();
        // Equipment parts start with their renderer disabled, while the body renderer added at 250
        // stays enabled.
        SpriteRenderer Part(string name, Transform parent)
        {
            var part = Node(name, parent, false).AddComponent<SpriteRenderer>();
            part.enabled = false;
            return part;
        }
        var body = Node("Body", go.transform, false);
        player.bodySprite = body.AddComponent<SpriteRenderer>();
        player.helmSprite = Part("Helm", body.transform);
        player.armorSprite = Part("Armor", body.transform);
        player.weaponSprite = Part("Weapon", body.transform);
        player.shieldSprite = Part("Shield", body.transform);
        // The pet renderer hangs from the player root, not from the body like the other equipment
        // parts.
        player.petSprite = Part("Pet", go.transform);
        var sprite = go.AddComponent<PlayerSprite>();
        // The private spriteTransform field is set through reflection to the body node, the parent
        // of the equipment parts.
        typeof(PlayerSprite).GetField("spriteTransform", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(sprite, body.transform);
        player.playerSprite = sprite;
        var revive = Node("Resurrect", go.transform, false);
        revive.layer = ReviveLayer;
        // The revive area starts inactive on ReviveLayer, so while it is inactive its radius-1
        // collider touches nothing.
        revive.SetActive(false);
        revive.AddComponent<CircleCollider2D>().radius = 1f;
        player.resurrect = revive.AddComponent<PlayerResurrect>();
        return go;
    }
}
