/// <summary>
/// Recipe book tiers; the book's title shows the value plus one.
/// </summary>
public enum CombineTier {
    Tier1 = 0,
    Tier2 = 1,
    Tier3 = 2
}
