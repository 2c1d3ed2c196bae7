/*
 * Keeps the player's gem balance in an ObscuredInt and persists it with ES2 under the gems tag of
 * the character save path. Awake sets both crypto keys before Load reads the stored balance. Start
 * then begins cheat detection and shows the count on the HUD. Each add or remove saves immediately
 * and refreshes the HUD.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Detectors;
using UnityEngine;

public class GoodsController : MonoBehaviour
{
    ObscuredInt gems = 0;

    public int Gems
    {
        get { return gems; }
    }

    void Awake()
    {
        ObscuredPrefs.CryptoKey = Definitions.AAEnKey;
        ObscuredInt.SetNewCryptoKey(92173826);
        Load();
    }

    void Start()
    {
        ObscuredCheatingDetector.StartDetection(OnFingHackerDetected);
        GameController.instance.hud.uiGems.UpdateGemCount(Gems);
    }

    void OnFingHackerDetected()
    {
        ES2.Save("true", Definitions.m_CharacterSavePath + "&tag=confirmhack");
        GameController.fingHacker = true;
        MyAnalytics.LogClick(GameController.instance.hero.nickname, "ConfirmedHack");
    }

    void Load()
    {
        if (ES2.Exists(Definitions.m_CharacterSavePath + "&tag=gems"))
        {
            int gemLoad = ES2.Load<int>(Definitions.m_CharacterSavePath + "&tag=gems");
            gems = gemLoad;
        }

        // A loaded balance above 10000 counts as confirmed cheating. The confirmhack tag is saved,
        // the global flag is set and the balance is zeroed in memory only, because Save is not
        // called here.
        if (gems > 10000)
        {
            ES2.Save("true", Definitions.m_CharacterSavePath + "&tag=confirmhack");
            GameController.fingHacker = true;
            gems = 0;
            MyAnalytics.LogClick("RESET GEMS", "ConfirmedHack");
        }
    }

    void Save()
    {
        int gemSave = gems;
        ES2.Save(gemSave, Definitions.m_CharacterSavePath + "&tag=gems");
    }

    public void HasPurchased()
    {
        // Writes its flag to its own p.es file rather than under the character save path.
        ES2.Save(true, "p.es");
    }

    public void RemoveGems(int quantity)
    {
        GameController.instance.sound.PlaySfx(Sfx.gem);
        gems -= quantity;
        Save();
        GameController.instance.hud.uiGems.UpdateGemCount(Gems);
        // Unlike AddGem, removal also triggers the game-wide save after the gems tag is written.
        GameController.instance.Save();
    }

    public void AddGem(int quantity)
    {
        GameController.instance.sound.PlaySfx(Sfx.gem);
        gems += quantity;
        Save();
        GameController.instance.hud.uiGems.UpdateGemCount(Gems);
    }
}
