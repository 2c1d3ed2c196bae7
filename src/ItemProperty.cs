/// <summary>
/// A ring's property; EquipItem applies only the first one a ring lists.
/// </summary>
public enum ItemProperty {
    None = 0,
    HPRegen = 1,
    MPRegen = 2
}
