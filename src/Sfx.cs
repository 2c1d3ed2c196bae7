/// <summary>
/// Sound effects passed to SoundController.PlaySfx, which keeps only the last one played.
/// </summary>
public enum Sfx {
    gem = 0,
    bossEnd = 1,
    coin = 2,
    sell = 3,
    healing = 4,
    combineSlot = 5,
    camera = 6,
    portalOpen = 7,
    gameoverReward = 8,
    spinner = 9,
    spinDone = 10,
    hit = 11,
    swing = 12
}
