/*
 * Shows a black-market entry as a single blueprint card with its total price and sold state.
 * Clicking it hands the entry to the detail panel and logs the click.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBlueprintShopItem : MonoBehaviour
{
    public UIBlueprint uiBlueprintPrefab;
    public Transform blueprintContainer;
    public UIBlueprintShopItemPanel shopItemPanel;
    public Button button;
    public Image buttonRaycast;

    private UIBlueprint _uiBlueprint;

    [HideInInspector]
    public PlayerStats.BlackMarketBlueprint blackMarketBlueprint;

    // Use this for initialization
	void Start () 
    {
        button.targetGraphic = buttonRaycast;
        UpdateInfo();
	}

    public void UpdateInfo()
    {
        // The card is created once and reused; each later call only refills it.
        if (_uiBlueprint == null)
        {
            _uiBlueprint = Instantiate<UIBlueprint>(uiBlueprintPrefab);
            _uiBlueprint.transform.SetParent(blueprintContainer, false);
        }

        if (blackMarketBlueprint != null)
        {
            PlayerItemData itemData = InventoryData.instance.GetItemByIdent(blackMarketBlueprint.itemIdent);

            // Total price is the item's unit black-market price times the bundle size, for example
            // 10 gold × 3 = 30 gold.
            CurrencyPrice price = new CurrencyPrice(itemData.blackMarketPrice.currency, itemData.blackMarketPrice.quantity * blackMarketBlueprint.numBlueprints);

            _uiBlueprint.blueprint = Blueprint.CreatePlayerItemBlueprint(itemData, blackMarketBlueprint.numBlueprints);
            _uiBlueprint.SetSoldOut(blackMarketBlueprint.sold);
            _uiBlueprint.price = price;
        }
    }

    public void OnClick()
    {
        // The entry must be set before PushForm so that the panel's OnEnable builds from it.
        shopItemPanel.blackMarketBlueprint = blackMarketBlueprint;
        shopItemPanel.PushForm();

		PlayerItemData item = InventoryData.instance.GetItemByIdent(blackMarketBlueprint.itemIdent);
		DeltaDNAManager.SendUseGUIEvent(string.Format("mercado_{0}_{1}_{2}", item.GetDeltaDNAType(), item.GetDeltaDNAName(), blackMarketBlueprint.numBlueprints));
    }
}
