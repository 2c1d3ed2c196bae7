/*
 * A popup panel that shows either an item's stats or a recipe's ingredients. Awake hides it at
 * start. Show or ShowCraft activates it and fills the labels, and Close hides it again.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Text;

public class UI_ItemInfo : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI desc;
    public TextMeshProUGUI damageText;
    public TextMeshProUGUI defenseText;
    public TextMeshProUGUI mAtkText;
    public TextMeshProUGUI hpText;
    public TextMeshProUGUI mpText;
    public TextMeshProUGUI staText;
    public TextMeshProUGUI[] matsText;
    public Image[] matsImage;

    /// <summary>
    /// Reused for every ingredient line and cleared before each one.
    /// </summary>
    StringBuilder sb;

    private void Awake()
    {
        sb = new StringBuilder();
        gameObject.SetActive(false);
    }

    public void Show(ItemAsset item)
    {
        gameObject.SetActive(true);
        title.text = item.Title;
        desc.text = item.Desc;
        damageText.text = Definitions.AtkStr(item.MeleeAttack);
        defenseText.text = Definitions.DefStr(item.Def);
        // Items with ammo show the ammo's MeleeAttack as their magic attack; all others show
        // extraMagicAtk.
        if(item.ammo == null)
        {
            mAtkText.text = Definitions.MAtkStr(item.extraMagicAtk);
        }
        else
        {
            mAtkText.text = Definitions.MAtkStr(item.ammo.MeleeAttack);
        }
        hpText.text = Definitions.HpStr(item.extraHP);
        mpText.text = Definitions.MpStr(item.extraMP);
        staText.text = Definitions.StaminaStr(item.extraStam);
    }

    public void ShowCraft(ReceipesAsset recipe)
    {
        gameObject.SetActive(true);

        int numOfMats = recipe.receipes.Length;
        // The panel always has three rows, so matsText and matsImage need at least three entries.
        // Rows past the recipe's count are hidden, and ingredients beyond the third are not
        // listed. For example, two ingredients fill rows 0 and 1 and hide row 2, each as "Title -
        // quantity".
        for(int i = 0; i < 3; i++)
        {
            if(i >= numOfMats)
            {
                matsText[i].gameObject.SetActive(false);
            }
            else
            {
                matsText[i].gameObject.SetActive(true);
                sb.Remove(0, sb.Length);
                sb.Append(recipe.receipes[i].itemAsset.Title);
                sb.Append(" - ");
                sb.Append(recipe.receipes[i].quantity);
                matsText[i].text = sb.ToString();
                matsImage[i].sprite = recipe.receipes[i].itemAsset.sprite;
            }
        }
    }

    private void OnDisable()
    {
        gameObject.SetActive(false);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
