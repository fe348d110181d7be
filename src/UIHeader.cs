using DG.Tweening;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Top bar of the menus: currencies, level, messages and the back, home and add gold buttons. It
/// fades in and out, and its buttons work only while it is shown and interaction is enabled.
/// </summary>
public class UIHeader : MonoBehaviour
{
    public static UIHeader instance = null;

    public CanvasGroup canvasGroup;
    public Button backButton;
    public Button homeButton;
    public Button addGoldButton;
    public Transform messagesRoot;
    public UIMessagesScroll messagesScroll;

    private bool _shown = true;
    private bool _interactionEnabled = true;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    void Update()
    {
        // Back and home only make sense away from the home menu; without a menu manager (in game)
        // the buttons keep whatever they were given.
        if (MenuManager.instance != null)
        {
            bool atHome = MenuManager.instance.GetCurrentMenu() == MenuManager.Type.Home;
            backButton.gameObject.SetActive(!atHome);
            homeButton.gameObject.SetActive(!atHome);
        }
    }

    public void Show(float duration = 0.5f)
    {
        gameObject.SetActive(true);
        _shown = true;
        Fade(1.0f, duration);
        UpdateInteraction();
    }

    public void Hide(float duration = 0.5f)
    {
        _shown = false;
        Fade(0.0f, duration);
        UpdateInteraction();
    }

    public void EnableInteraction(bool enable)
    {
        _interactionEnabled = enable;
        UpdateInteraction();
    }

    public void ShowMessages(bool show)
    {
        messagesRoot.gameObject.SetActive(show);
    }

    /// <summary>
    /// Rebuilds the messages: one for each unlocked item ready to be upgraded and one for each free
    /// crate waiting, each leading to its menu.
    /// </summary>
    public void UpdateMessages()
    {
        messagesScroll.ClearMessages();

        var items = InventoryData.instance.GetAllPlayerItems();
        for (int i = 0; i < items.Count; i++)
        {
            PlayerItemData item = items[i];
            PlayerStats.PlayerItemProgress progress = item.GetProgress();
            if (!progress.locked && progress.level < item.maxLevel && progress.CanUpgrade())
            {
                string text = item.GetLocalizedName() + " - " + LanguageManager.Instance.GetTextValue("ItemUpgrade");
                messagesScroll.AddMessage(GetArmoryMenu(item.GetItemType()), text, item.cardSprite, item.cardMaterial);
            }
        }

        var crates = InventoryData.instance.crates;
        for (int i = 0; i < crates.Count; i++)
        {
            CrateData crate = crates[i];
            if (crate.IsFreeCrateAvailable())
            {
                string text = crate.GetLocalizedName() + " - " + LanguageManager.Instance.GetTextValue("PriceFree");
                messagesScroll.AddMessage(GetCrateMenu(crate.type), text, crate.sprite);
            }
        }
    }

    private void Fade(float alpha, float duration)
    {
        canvasGroup.DOKill();
        if (duration <= 0.0f)
        {
            canvasGroup.alpha = alpha;
        }
        else
        {
            canvasGroup.DOFade(alpha, duration);
        }
    }

    private void UpdateInteraction()
    {
        canvasGroup.interactable = _shown && _interactionEnabled;
    }

    private static MenuManager.Type GetArmoryMenu(PlayerItemData.Type type)
    {
        switch (type)
        {
            case PlayerItemData.Type.Weapon: return MenuManager.Type.ArmoryWeapon;
            case PlayerItemData.Type.Trunk: return MenuManager.Type.ArmoryTrunk;
            case PlayerItemData.Type.Armor: return MenuManager.Type.ArmoryArmor;
            case PlayerItemData.Type.Legs: return MenuManager.Type.ArmoryLegs;
            case PlayerItemData.Type.Boots: return MenuManager.Type.ArmoryBoots;
            case PlayerItemData.Type.Bandana: return MenuManager.Type.ArmoryBandana;
            case PlayerItemData.Type.Glasses: return MenuManager.Type.ArmoryGlasses;
            case PlayerItemData.Type.Grenade: return MenuManager.Type.ArmoryGrenade;
        }
        return MenuManager.Type.Armory;
    }

    private static MenuManager.Type GetCrateMenu(CrateData.Type type)
    {
        switch (type)
        {
            case CrateData.Type.Premium: return MenuManager.Type.WarehouseCrateShowroomPremium;
            case CrateData.Type.Epic: return MenuManager.Type.WarehouseCrateShowroomEpic;
        }
        return MenuManager.Type.WarehouseCrateShowroomClassic;
    }
}
