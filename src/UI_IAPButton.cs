/*
 * Shows one store product with its localized description and price, and picks gem decorations from
 * an index given to Init. When Purchase runs, it buys the stored product id.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class UI_IAPButton : MonoBehaviour
{

    public Image image;
    public GameObject[] gems2;
    public GameObject[] gems3;
    public Sprite[] bgImages;
    public GameObject bg;
    public Image bgImage;
    public TextMeshProUGUI price;
    public TextMeshProUGUI desc;
    public string product;

    void Awake() {
        // Both decoration pairs start hidden. Init turns on the ones its index needs.
        gems2[0].SetActive(false);
        gems2[1].SetActive(false);
        gems3[0].SetActive(false);
        gems3[1].SetActive(false);
    }

    public void Init(Product product, string id, int index)
    {
        bg.SetActive(false);
        this.product = id;
        desc.text = product.metadata.localizedDescription;
        price.text = product.metadata.localizedPriceString;
        // Index 1 swaps the main image for two gems, 2 adds two gems, 3 also shows the highlight,
        // and 4 shows all four gems. Any other index keeps just the image.
        if (index == 1)
        {
            image.gameObject.SetActive(false);
            gems2[0].SetActive(true);
            gems2[1].SetActive(true);
        }
        else if (index == 2)
        {
            gems2[0].SetActive(true);
            gems2[1].SetActive(true);
        }
        else if (index == 3)
        {
            bg.SetActive(true);
            gems2[0].SetActive(true);
            gems2[1].SetActive(true);
        }
        else if (index == 4)
        {
            gems2[0].SetActive(true);
            gems2[1].SetActive(true);
            gems3[0].SetActive(true);
            gems3[1].SetActive(true);
        }
    }

    public void Purchase()
    {
        // Passes the id string stored by Init, not the Product object.
        GameController.instance.pppp.BuyProductID(product);
    }
}
