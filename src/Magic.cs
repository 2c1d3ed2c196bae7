/// <summary>
/// Four healing entries with consecutive values from 10008 to 10011.
/// </summary>
public enum Magic {
    Healing = 10008,
    Healing2 = 10009,
    Healing3 = 10010,
    Healing4 = 10011
}
