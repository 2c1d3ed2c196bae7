/// <summary>
/// What an item is; equipment slots accept the type they are set to, and a resource node names
/// the tool type that harvests it.
/// </summary>
public enum ItemType {
    Weapon = 0,
    Inventory = 1,
    characterCard = 2,
    Helm = 3,
    Armor = 4,
    Shield = 5,
    Ring = 6,
    Axe = 7,
    Pickaxe = 8,
    Material = 9,
    Key = 10,
    Pet = 11,
    Currency = 12,
    Magic = 13
}
