/// <summary>
/// Values are child indices of the HUD's status container.
/// </summary>
public enum UnitStatus {
    Poisoned = 0,
    Slowed = 1
}
