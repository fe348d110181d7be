/*
 * In Start, builds a message that names the Scrap currency in its own colour. If a blueprint is
 * assigned, it also shows an instance of the blueprint prefab with its scrap reward already
 * collected.
 */
using UnityEngine;
using UnityEngine.UI;

using SmartLocalization;

public class UIMaxBlueprintsReached : MonoBehaviour 
{
    public Text text;
    public Transform blueprintContainer;
    public Blueprint maxBlueprintReached;
    public UIBlueprint blueprintPrefab;

    void Start() 
    {
        CurrencyData currency = InventoryData.instance.GetCurrencyByType(CurrencyData.Type.Scrap);

        string taggedCurrency = ColorConverter.TagStringWithColor(currency.GetLocalizedName(), currency.color);
        // The localized template needs a {0} slot for the coloured currency name.
        this.text.text = string.Format(LanguageManager.Instance.GetTextValue("BlueprintsMaximumReached"), taggedCurrency);

        if (this.maxBlueprintReached != null) 
        {
            UIBlueprint blueprint = Instantiate(this.blueprintPrefab);
            blueprint.blueprint = this.maxBlueprintReached;
            blueprint.transform.SetParent(this.blueprintContainer, false);
            blueprint.ShowScrapsForTutorial(this.maxBlueprintReached.GetScrapRewardCollected());
        }
    }
}
