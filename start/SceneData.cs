// The scene's data assets: items of each kind with blank placeholder art and their drop prefabs, loot tables, races, recipes and store lists.
using System.Collections.Generic;
using System.Linq;
using rds;
using UnityEngine;

public static partial class Scene
{
    /// <summary>
    /// These statics are shared by every part of the partial class. The menu, HUD and unit helpers
    /// read them after Items has run.
    /// </summary>
    static ItemAsset coin, gem, token, sword, bow, arrow, arrows, helm, armor, shield, ring, axe, pickaxe, wood, stone, key, card, petEgg, potion;
    static ItemAsset tree, rock, chest, adChestAsset, slimeAsset, chargerAsset, dinoAsset, blockAsset;
    static CharacterRaceAsset[] races;
    static ReceipesAsset shieldRecipe, bowRecipe, ringRecipe;

    static void Items()
    {
        coin = Item(1, "Coin", ItemType.Currency, i => { i.stackable = true; i.stackSize = 9999; i.sellable = false; i.lootSound = Sfx.coin; });
        gem = Item(2, "Gem", ItemType.Currency, i => { i.stackable = true; i.stackSize = 9999; i.lootSound = Sfx.gem; });
        token = Item(3, "Survival Token", ItemType.Currency, i => { i.stackable = true; i.stackSize = 999; i.sellable = false; });
        sword = Item(4, "Sword", ItemType.Weapon, i => { i.damage = 3; i.sellPrice = 10; i.buyPrice = 20; i.swingSound = Sfx.swing; i.rarity = 100; });
        // Arrow and arrows are made before bow because bow's callback runs immediately and copies
        // these references. Reordering the lines would store null.
        arrow = Item(6, "Arrow", ItemType.Material, i => { i.damage = 2; i.ammoSpeed = 5; i.lifeTime = 1.5f; i.swingSound = Sfx.swing; i.discardable = false; });
        arrows = Item(7, "Arrows", ItemType.Material, i => { i.stackable = true; i.stackSize = 999; i.sellPrice = 1; i.buyPrice = 5; i.quantity = 10; });
        // The item ids are not in creation order. Id 5 is created after 6 and 7 because of that
        // dependency.
        bow = Item(5, "Bow", ItemType.Weapon, i => { i.damage = 1; i.ammo = arrow; i.ammoLookup = arrows; i.sellPrice = 15; i.gemPrice = 10; });
        helm = Item(8, "Helm", ItemType.Helm, i => { i.extraHP = 5; i.extraDef = 1; i.sellPrice = 8; i.gemPrice = 5; });
        armor = Item(9, "Armor", ItemType.Armor, i => { i.extraHP = 10; i.extraDef = 2; i.sellPrice = 12; });
        shield = Item(10, "Shield", ItemType.Shield, i => { i.extraDef = 3; i.extraStam = 2; i.sellPrice = 10; i.buyPrice = 3; i.tradeAsset = token; });
        ring = Item(11, "Ring", ItemType.Ring, i => { i.extraMP = 5; i.ringProperties = new[] { ItemProperty.HPRegen }; i.sellPrice = 20; });
        axe = Item(12, "Axe", ItemType.Axe, i => { i.toolLevel = 1; i.toolDamage = 2; i.damage = 2; i.sellPrice = 5; i.buyPrice = 10; });
        pickaxe = Item(13, "Pickaxe", ItemType.Pickaxe, i => { i.toolLevel = 1; i.toolDamage = 1; i.damage = 1; i.sellPrice = 5; i.buyPrice = 10; });
        wood = Item(14, "Wood", ItemType.Material, i => { i.stackable = true; i.stackSize = 99; i.sellPrice = 2; });
        stone = Item(15, "Stone", ItemType.Material, i => { i.stackable = true; i.stackSize = 99; i.sellPrice = 3; });
        key = Item(16, "Key", ItemType.Key, i => { i.sellPrice = 1; });
        card = Item(17, "Orc Card", ItemType.characterCard, i => { i.character = 2; i.sellable = false; });
        petEgg = Item(18, "Pet Egg", ItemType.Pet, i => { i.sellPrice = 50; i.rarity = 900; });
        // The potion's id is the Healing value of the Magic enum cast to int, so the item and the
        // spell share one number.
        potion = Item((int)Magic.Healing, "Healing Potion", ItemType.Magic, i => { i.stackable = true; i.stackSize = 20; i.discardable = false; i.sellPrice = 4; i.buyPrice = 8; i.usedSound = Sfx.healing; });
        // These 17 items get drop prefabs. Potion and arrow are left out because they get a heal
        // effect and an ammo prefab instead.
        var dropItems = new List<ItemAsset> { coin, gem, token, sword, bow, arrows, helm, armor, shield, ring, axe, pickaxe, wood, stone, key, card, petEgg };
        foreach (var item in dropItems) item.prefab = DropPrefab(item);
        potion.prefab = HealEffectPrefab();
        // The item list holds the 17 drop items, then potion, then arrow, for 19 entries in all.
        // Coin is named separately as the currency.
        game.itemList = Asset<ItemList>("Items", l => { l.currency = coin; l.items = dropItems.Concat(new[] { potion, arrow }).ToArray(); });
        game.coinCurrency = coin;
        coin.tradeAsset = token;   // what a flagged player's token buy reads after swapping the item for a coin
        game.survivalCurrency = token;
        // Set after the list is built. The list holds the same object, so it still sees this
        // prefab.
        arrow.prefab = AmmoPrefab(arrow);

        // Tree and rock are resource nodes and are not listed in game.itemList. They need an axe
        // or pickaxe, and tree needs tool level 1 and rock tool level 2. Tree drops 1 to 2 items
        // from its table and rock drops exactly 1.
        tree = Item(101, "Tree", ItemType.Material, i => { i.maxhp = 4; i.toolType = ItemType.Axe; i.minLevelReq = 1; i.minDrop = 1; i.maxDrop = 2; i.canFlip = true; i.drops = Drops((wood, 1)); });
        rock = Item(102, "Rock", ItemType.Material, i => { i.maxhp = 4; i.toolType = ItemType.Pickaxe; i.minLevelReq = 2; i.minDrop = 1; i.maxDrop = 1; i.drops = Drops((stone, 1)); });
        tree.prefab = ResourcePrefab(tree);
        rock.prefab = ResourcePrefab(rock);
        // Chest entries carry weights 3, 2 and 1, for a total of 6, and minDrop is 2.
        chest = Item(201, "Chest", ItemType.Material, i => { i.minDrop = 2; i.drops = Drops((coin, 3), (wood, 2), (petEgg, 1)); });
        adChestAsset = Item(202, "Ad Chest", ItemType.Material, i => { i.minDrop = 3; i.drops = Drops((gem, 1), (coin, 2)); });
        blockAsset = Item(401, "Block", ItemType.Material, i => { i.maxhp = 6; i.trapDmg = 1; i.knockbackMultiplier = 1; });

        // Race order fixes the indexes Human 0, Elf 1 and Orc 2. The Orc Card carries 2 in its
        // character field.
        races = new[]
        {
            Asset<CharacterRaceAsset>("Human", r => { r.baseHP = 20; r.baseMP = 10; r.baseStamina = 10; r.sprite = Art("Human"); }),
            Asset<CharacterRaceAsset>("Elf", r => { r.baseHP = 16; r.baseMP = 16; r.baseStamina = 10; r.sprite = Art("Elf"); }),
            Asset<CharacterRaceAsset>("Orc", r => { r.baseHP = 28; r.baseMP = 6; r.baseStamina = 12; r.sprite = Art("Orc"); }),
        };
        // Each material tuple is an item and a count. For example, a shield takes 5 wood and 2
        // stone.
        shieldRecipe = Recipe("Shield Recipe", shield, (wood, 5), (stone, 2));
        bowRecipe = Recipe("Bow Recipe", bow, (wood, 3), (arrows, 10));
        ringRecipe = Recipe("Ring Recipe", ring, (stone, 5), (gem, 1), (wood, 1));
        // Set after the tables and lists refer to these assets. They hold the same objects, so
        // they see the new quantities.
        coin.quantity = 5;
        gem.quantity = 1;
        token.quantity = 1;
    }

    static ItemAsset Item(int id, string title, ItemType type, System.Action<ItemAsset> set)
    {
        // Every item first gets defaults: its title, a description built from the title,
        // placeholder art and shared sounds.
        return Asset<ItemAsset>(title, i =>
        {
            i.id = id;
            i.title = title;
            i.description = title + " description";
            i.type = type;
            i.sprite = Art(title);
            i.lootSound = Sfx.coin;
            i.hitSound = Sfx.hit;
            // The per-item callback runs after the defaults, so it overrides them. Gem's loot
            // sound becomes Sfx.gem, for example.
            i.deadSound = Sfx.bossEnd;
            set(i);
        });
    }

    static DropsAsset Drops(params (ItemAsset item, double weight)[] entries)
    {
        // Each call builds a new table and a new asset named "Drops", so no two items share a
        // table.
        var table = new RDSTable();
        foreach (var e in entries) table.AddEntry(new RDSItem(e.item, e.weight));
        return Asset<DropsAsset>("Drops", d => d.lootTable = table);
    }

    static ReceipesAsset Recipe(string name, ItemAsset result, params (ItemAsset item, int quantity)[] materials)
    {
        return Asset<ReceipesAsset>(name, r =>
        {
            r.result = result;
            // Maps each tuple, in order, to a Receipe of the item and its quantity.
            r.receipes = System.Array.ConvertAll(materials, m => new Receipe { itemAsset = m.item, quantity = m.quantity });
        });
    }

    static IAPItemAssetList IapList(params (ItemAsset item, int gems, int coins, int tokens, int quantity)[] entries)
    {
        return Asset<IAPItemAssetList>("IAP", l =>
        {
            // Each entry becomes its own asset named after the item title, with costs in gems,
            // coins and survival tokens, and the quantity granted.
            foreach (var e in entries)
                l.iap.Add(Asset<IAPItemAsset>(e.item.title, a => { a.item = e.item; a.gemCost = e.gems; a.coinCost = e.coins; a.survivalCost = e.tokens; a.quantity = e.quantity; }));
        });
    }

    static UnitAsset Unit(string name, System.Action<UnitAsset> set)
    {
        return Asset<UnitAsset>(name, u =>
        {
            // Shifting 1 by each layer number sets one bit per layer. Enemies therefore seek both
            // the player layer and the block trap layer.
            u.seekingLayer = (1 << Definitions.kPlayerLayer) | (1 << Definitions.kBlockTrap);
            u.recheckTarget = 0.5f;
            u.canAttack = true;
            u.attackSpeed = 1f;
            u.attackDelayOnHit = 0.5f;
            u.sightRange = 6f;
            u.moveSpeed = 20f;
            u.maxVelocity = 2f;
            u.knockBackOnHit = true;
            // No gravity here, so knockback and jumps push sideways only.
            u.knockBackForce_Left = new Vector2(-100, 0);
            u.knockBackForce_Right = new Vector2(100, 0);
            // Every kind defaults to a smoke death and an assured coin. Its loot table weights
            // coin, gem and arrows 5, 1 and 2, out of a total of 8, for 1 to 2 rolls.
            u.deathId = DeathEffect.Smoke;
            u.alwaysDrop = coin;
            u.drops = new[] { new RDSItem(coin, 1) };
            u.minLoot = 1;
            u.maxLoot = 2;
            var table = new RDSTable();
            table.AddEntry(new RDSItem(coin, 5));
            table.AddEntry(new RDSItem(gem, 1));
            table.AddEntry(new RDSItem(arrows, 2));
            u.lootTable = table;
            set(u);
        });
    }
}
