/// <summary>
/// Plain data holder for a player's level, nickname, race and pet.
/// </summary>
public class Character {
    public int level;
    public string nickname;
    public int race;
    public int pet;
}
