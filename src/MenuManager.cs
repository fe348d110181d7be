using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Navigation of the Menu scene. Menus (UIMenu screens) stand in a stack whose bottom is always
/// Home; several menu types may share one screen, which is told the type it is shown for. Forms
/// (UIForm pop-ups) open over the current menu and belong to it: moving to another menu closes
/// them.
/// </summary>
public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// Values are spaced and may be serialized (messages keep a menu to redirect to), so keep the
    /// existing numbers when adding entries.
    /// </summary>
    public enum Type
    {
        Home = 10,
        Campaign = 20,
        Events = 30,
        Armory = 40,
        ArmoryWeapon = 41,
        ArmoryTrunk = 42,
        ArmoryArmor = 43,
        ArmoryLegs = 44,
        ArmoryBoots = 45,
        ArmoryBandana = 46,
        ArmoryGlasses = 47,
        ArmoryGrenade = 48,
        Warehouse = 50,
        WarehouseCrateShowroom = 51,
        WarehouseCrateShowroomClassic = 52,
        WarehouseCrateShowroomPremium = 53,
        WarehouseCrateShowroomEpic = 54,
        WarehouseCrateOpening = 55,
        BlackMarket = 60,
        Shop = 70
    }

    [System.Serializable]
    public class MenuEntry
    {
        public Type type;
        public UIMenu menu;
    }

    public static MenuManager instance = null;

    /// <summary>
    /// The menu the Menu scene opens on; a stage sets it before leaving the Game scene, and it goes
    /// back to Home once used.
    /// </summary>
    public static Type welcomeMenu = Type.Home;

    /// <summary>
    /// Set by a level-up and by a won stage: good moments to ask for a review, which the next
    /// Menu scene does if the game has not been reviewed yet.
    /// </summary>
    public static bool justLeveledUp;
    public static bool justStageVictory;

    public List<MenuEntry> menus = new List<MenuEntry>();
    public UIPrompt prompt;
    public UIReviewGamePanel reviewGamePanel;

    /// <summary>
    /// The first step of each menu tutorial, off in the scene until its menu shows and its check holds.
    /// </summary>
    public GameObject tutorialCampaign;
    public GameObject tutorialWeaponUpgrade, tutorialScraps;
    public GameObject tutorialWarehouse, tutorialPremiumCrate, tutorialBlackMarket;

    private List<Type> _stack = new List<Type>();
    private List<UIForm> _forms = new List<UIForm>();

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    void Start()
    {
        ReplaceAll(welcomeMenu);
        welcomeMenu = Type.Home;

        if ((justLeveledUp || justStageVictory) && !PlayerStats.instance.gameReviewed)
        {
            StartCoroutine(ShowReviewPrompt());
        }
        justLeveledUp = false;
        justStageVictory = false;
    }

    public Type GetCurrentMenu()
    {
        return (_stack.Count > 0) ? _stack[_stack.Count - 1] : Type.Home;
    }

    /// <summary>
    /// Opens the menu over the current one; Pop comes back.
    /// </summary>
    public void Push(Type type)
    {
        CloseForms();

        UIMenu current = GetMenu(GetCurrentMenu());
        UIMenu next = GetMenu(type);
        if (current != null && current != next)
        {
            current.Hide();
        }

        _stack.Add(type);
        Show(next, type, false);
    }

    /// <summary>
    /// Goes back to the menu under the current one, which is told it comes from a pop. Home, at
    /// the bottom, is never popped.
    /// </summary>
    public void Pop()
    {
        if (_stack.Count <= 1)
        {
            return;
        }

        CloseForms();

        UIMenu popped = GetMenu(GetCurrentMenu());
        _stack.RemoveAt(_stack.Count - 1);
        Type type = GetCurrentMenu();
        UIMenu next = GetMenu(type);
        if (popped != null && popped != next)
        {
            popped.Hide();
        }

        Show(next, type, true);
    }

    /// <summary>
    /// Drops the whole stack and opens the menu right over Home, so back leads home.
    /// </summary>
    public void ReplaceAll(Type type)
    {
        CloseForms();

        UIMenu next = GetMenu(type);
        for (int i = 0; i < menus.Count; i++)
        {
            UIMenu menu = menus[i].menu;
            if (menu != null && menu != next)
            {
                menu.Hide();
            }
        }

        _stack.Clear();
        _stack.Add(Type.Home);
        if (type != Type.Home)
        {
            _stack.Add(type);
        }
        Show(next, type, false);
    }

    public void PushForm(UIForm form)
    {
        _forms.Remove(form);
        _forms.Add(form);
    }

    public void PopForm(UIForm form)
    {
        _forms.Remove(form);
    }

    public void ShowPrompt(string header, string description)
    {
        prompt.textHeader.text = header;
        prompt.textDescription.text = description;
        prompt.PushForm();
    }

    /// <summary>
    /// Asks for a review once no form is open, counting each time it is asked.
    /// </summary>
    private IEnumerator ShowReviewPrompt()
    {
        while (_forms.Count > 0)
        {
            yield return null;
        }

        PlayerStats.instance.numReviewsShown++;
        PlayerStats.instance.Save();

        reviewGamePanel.PushForm();
    }

    /// <summary>
    /// Shows the menu, then turns on the first step of the first of its tutorials whose check
    /// holds: one at a time, as a step takes the screen for itself.
    /// </summary>
    private void Show(UIMenu menu, Type type, bool comesFromPopMenu)
    {
        menu.Show(type, comesFromPopMenu);

        PlayerStats stats = PlayerStats.instance;
        switch (type)
        {
            case Type.Campaign:
                StartTutorial(tutorialCampaign, stats.IsTutorialCampaignAvailable);
                break;
            case Type.Armory:
                if (!StartTutorial(tutorialWeaponUpgrade, stats.IsTutorialWeaponUpgradeAvailable))
                {
                    StartTutorial(tutorialScraps, stats.isTutorialScrapsAvailable);
                }
                break;
            case Type.Warehouse:
                if (!StartTutorial(tutorialWarehouse, () => stats.showWarehouseTutorial)
                    && !StartTutorial(tutorialPremiumCrate, () => stats.showPremiumCrateTutorial))
                {
                    StartTutorial(tutorialBlackMarket, () => stats.showBlackMarketTutorial);
                }
                break;
        }
    }

    /// <summary>
    /// A step the scene does not hand in is skipped without asking its check.
    /// </summary>
    private bool StartTutorial(GameObject firstStep, System.Func<bool> check)
    {
        if (firstStep == null || !check())
        {
            return false;
        }
        firstStep.SetActive(true);
        return true;
    }

    private void CloseForms()
    {
        List<UIForm> forms = new List<UIForm>(_forms);
        for (int i = forms.Count - 1; i >= 0; i--)
        {
            forms[i].PopForm();
        }
        _forms.Clear();
    }

    private UIMenu GetMenu(Type type)
    {
        for (int i = 0; i < menus.Count; i++)
        {
            if (menus[i].type == type)
            {
                return menus[i].menu;
            }
        }
        return null;
    }
}
