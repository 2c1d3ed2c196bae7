/// <summary>
/// An enemy's special skill; each one puts the matching UnitStatus on the player.
/// </summary>
public enum StatusType {
    None = 0,
    Poison = 1,
    Slow = 2
}
