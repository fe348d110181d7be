/*
 * Keeps a single hub object alive for the whole session, holding one UnityEvent field per game
 * event. The first EventManager to wake claims the static instance, survives scene loads and hooks
 * two static service events onto its matching UnityEvents, so their results reach listeners like
 * any other game event. Any later copy destroys itself. When the owning hub is destroyed it clears
 * instance and unhooks the same two handlers.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The game's event hub, kept across scenes: one UnityEvent per game event. Senders Invoke them and
/// receivers add their listeners in OnEnable and remove them in OnDisable. The billing and video
/// services' results are passed on as onIAPPurchaseEvent and onVideoRewardSuccessEvent.
/// </summary>
public class EventManager : MonoBehaviour
{
    /// <summary>
    /// Null until the first Awake and again after the owner is destroyed; senders that read it
    /// outside that span get null.
    /// </summary>
    public static EventManager instance = null;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            // Applies to the whole GameObject, so every component on it is kept across scene loads
            // as well.
            DontDestroyOnLoad(gameObject);

            // Field initializers have already created the UnityEvents before Awake runs, so these
            // method groups bind to live objects; each handler is a delegate on that UnityEvent's
            // Invoke.
            IAPManager.PurchaseFinished += onIAPPurchaseEvent.Invoke;
            VideoRewardManager.VideoRewardSucceeded += onVideoRewardSuccessEvent.Invoke;
        }
        else if (instance != this)
        {
            // The copy's own OnDestroy then finds that instance is not itself and leaves the hub's
            // subscriptions alone.
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;

            // Removal works because a new delegate on the same UnityEvent and method equals the
            // one added in Awake; reassigning these fields in between would leave the old handlers
            // hooked.
            IAPManager.PurchaseFinished -= onIAPPurchaseEvent.Invoke;
            VideoRewardManager.VideoRewardSucceeded -= onVideoRewardSuccessEvent.Invoke;
        }
    }

    // Game flow
    public UnityEvent onTutorialStart = new UnityEvent();
    public UnityEvent onTutorialFinish = new UnityEvent();
    /// <summary>
    /// Because the hub outlives each scene, a receiver that never removes its listener keeps it in
    /// the list after its own object is gone.
    /// </summary>
    public UnityEvent onGameStart = new UnityEvent();
    public UnityEvent onGamePreDie = new UnityEvent();
    public UnityEvent onGameFail = new UnityEvent();
    public UnityEvent onGameVictory = new UnityEvent();
    public UnityEvent onSecondChanceAccepted = new UnityEvent();
    public UnityEvent onSecondChanceRefused = new UnityEvent();
    public UnityEvent onMissionTimeExpired = new UnityEvent();
    public UnityEvent onBulletTimeEffects = new UnityEvent();

    // Player
    public UnityEvent onMamboBodyInitialized = new UnityEvent();
    public UnityEvent onWeaponChange = new UnityEvent();
    public UnityEvent onPowerUpChange = new UnityEvent();
    public UnityEvent onVehicleChange = new UnityEvent();
    public UnityEvent onVehicleJump = new UnityEvent();
    public UnityEvent onVehicleRoll = new UnityEvent();

    // In-game HUD buttons
    public UnityEvent onGrenadeButtonClick = new UnityEvent();
    public UnityEvent onReloadButtonClick = new UnityEvent();
    public UnityEvent onSpecialActionButtonClick = new UnityEvent();

    // Enemies
    public UnityEvent onEnemySquadronCleared = new UnityEvent();
    public UnityEvent<EnemyWeaponData> onEnemyWeaponSourceGlobalBurst = new UnityEvent<EnemyWeaponData>();

    // Tutorial
    public UnityEvent onTutorialPlayerTriggerEnter = new UnityEvent();
    public UnityEvent onEnemyTutorialBullseyeDestroyed = new UnityEvent();
    public UnityEvent onEnemyTutorialTruckDestroyed = new UnityEvent();
    public UnityEvent onBuoyPick = new UnityEvent();

    // Currencies, shop and ads
    public UnityEvent<CurrencyData.Type> onCurrencyChanged = new UnityEvent<CurrencyData.Type>();
    public UnityEvent<bool> onCurrencyConversionPanelClosedEvent = new UnityEvent<bool>();
    public UnityEvent<CurrencyPrice> onNotEnoughCurrencyToDiscoverBlueprint = new UnityEvent<CurrencyPrice>();
    public UnityEvent<IAPData> onIAPPackClickedEvent = new UnityEvent<IAPData>();
    /// <summary>
    /// Also raised whenever IAPManager.PurchaseFinished fires, with the same purchase value.
    /// </summary>
    public UnityEvent<IAPManager.IAPPurchase> onIAPPurchaseEvent = new UnityEvent<IAPManager.IAPPurchase>();
    /// <summary>
    /// Likewise raised by VideoRewardManager.VideoRewardSucceeded, passing its int on unchanged.
    /// </summary>
    public UnityEvent<int> onVideoRewardSuccessEvent = new UnityEvent<int>();

    // Campaign and events
    public UnityEvent<RegionData> onRegionSelected = new UnityEvent<RegionData>();
    public UnityEvent<StageData> onStageSelected = new UnityEvent<StageData>();
    public UnityEvent<SpecialEventData> onSpecialEventSelected = new UnityEvent<SpecialEventData>();
    public UnityEvent<StageData> onStagePlayBought = new UnityEvent<StageData>();
    public UnityEvent<StageData> onStagePlayNotEnoughDPS = new UnityEvent<StageData>();
    public UnityEvent<StageData> onStagePlayNotMetRestrictions = new UnityEvent<StageData>();

    // Armory and items
    public UnityEvent<PlayerItemData> onItemEquipped = new UnityEvent<PlayerItemData>();
    public UnityEvent<PlayerItemData> onItemUpgraded = new UnityEvent<PlayerItemData>();
    public UnityEvent<PlayerItemData> onPlayerItemUnlockedEvent = new UnityEvent<PlayerItemData>();
    public UnityEvent<PlayerItemData> onItemScrollSelected = new UnityEvent<PlayerItemData>();
    public UnityEvent<UIScrollItem> onItemScrollClicked = new UnityEvent<UIScrollItem>();
    public UnityEvent<PlayerItemData.Type> onItemSubScrollSelected = new UnityEvent<PlayerItemData.Type>();
    public UnityEvent<PlayerItemData.PlayerItemSkin> onItemSkinSelected = new UnityEvent<PlayerItemData.PlayerItemSkin>();
    public UnityEvent onUpgradeItemStatsAnimationFinished = new UnityEvent();
    public UnityEvent onUpgradeItemAnimationPanelClosed = new UnityEvent();
    public UnityEvent onUnlockItemPanelClosed = new UnityEvent();

    // Blueprints and crates
    public UnityEvent<Blueprint> onBlueprintDiscovered = new UnityEvent<Blueprint>();
    public UnityEvent<Blueprint> onBlueprintRewardCollected = new UnityEvent<Blueprint>();
    public UnityEvent<Blueprint> onBlueprintCraftedEvent = new UnityEvent<Blueprint>();
    public UnityEvent<PlayerStats.BlackMarketBlueprint> onBlackMarketBlueprintBoughtEvent = new UnityEvent<PlayerStats.BlackMarketBlueprint>();
    public UnityEvent onCrateAnimationStart = new UnityEvent();
    public UnityEvent onCrateAnimationFlash = new UnityEvent();
    public UnityEvent onCrateAnimationFinish = new UnityEvent();

    // Reward panels
    public UnityEvent onBlueprintRewardPanelClosed = new UnityEvent();
    public UnityEvent onCurrencyRewardPanelClosed = new UnityEvent();
    public UnityEvent onLevelExperiencePanelClosed = new UnityEvent();
    /// <summary>
    /// These panel-closed events carry no argument, so a listener that needs to know what the panel
    /// showed must have kept it when the panel opened.
    /// </summary>
    public UnityEvent onPendingRewardsClosed = new UnityEvent();
}
