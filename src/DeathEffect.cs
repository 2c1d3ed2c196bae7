/// <summary>
/// Values above 10000 are pool ids of effect prefabs.
/// </summary>
public enum DeathEffect {
    None = 0,
    Smoke = 10001,
    Sparkle = 10002
}
