/// <summary>
/// Menu screen that, for each listed menu type, shows exactly one of three child panels (crate
/// selection, crate showroom or crate opening) and then activates itself. The classic, premium and
/// epic showroom types first set the showroom's crate type and then show the showroom. The plain
/// showroom type leaves whatever crate type was set before. A type not listed activates the screen
/// without changing which panel is visible.
/// </summary>
public class UIWarehouse : UIMenu
{
    public UICrateSelect crateSelect;
    public UICrateShowroom crateShowroom;
    public UICrateOpening crateOpening;

    public override void Show(MenuManager.Type type, bool comesFromPopMenu)
    {
        switch (type)
        {
            case MenuManager.Type.Warehouse:
                ShowCrateSelection();
                break;
            case MenuManager.Type.WarehouseCrateShowroom:
                ShowCrateShowroom();
                break;
            case MenuManager.Type.WarehouseCrateOpening:
                ShowCrateOpening();
                break;
            case MenuManager.Type.WarehouseCrateShowroomClassic:
                crateShowroom.crateType = CrateData.Type.Classic;
                ShowCrateShowroom();
                break;
            case MenuManager.Type.WarehouseCrateShowroomPremium:
                crateShowroom.crateType = CrateData.Type.Premium;
                ShowCrateShowroom();
                break;
            case MenuManager.Type.WarehouseCrateShowroomEpic:
                crateShowroom.crateType = CrateData.Type.Epic;
                ShowCrateShowroom();
                break;
        }
        gameObject.SetActive(true);
    }

    private void ShowCrateSelection()
    {
        crateSelect.gameObject.SetActive(true);
        crateShowroom.gameObject.SetActive(false);
        crateOpening.gameObject.SetActive(false);
    }

    private void ShowCrateShowroom()
    {
        crateSelect.gameObject.SetActive(false);
        crateShowroom.gameObject.SetActive(true);
        crateOpening.gameObject.SetActive(false);
    }

    private void ShowCrateOpening()
    {
        crateSelect.gameObject.SetActive(false);
        crateShowroom.gameObject.SetActive(false);
        crateOpening.gameObject.SetActive(true);
    }
}
