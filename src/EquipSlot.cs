/// <summary>
/// Equipment slot indices 0..4, the sibling order of the equipment slots.
/// </summary>
public enum EquipSlot {
    Helm = 0,
    Armor = 1,
    Shield = 2,
    Ring1 = 3,
    Ring2 = 4
}
