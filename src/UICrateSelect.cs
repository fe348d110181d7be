/*
 * Crate selection menu. Each button stores its crate type on the showroom, then pushes the
 * showroom menu, which reads the type when enabled. Start and the classic button also send
 * tutorial analytics events.
 */
using UnityEngine;

public class UICrateSelect : MonoBehaviour
{
    public UICrateShowroom showroom;

    public void Start()
    {
        DeltaDNAManager.SendFTUE("Tutorial_Warehouse");
    }
    public void OnClassicButtonClick()
    {
        showroom.crateType = CrateData.Type.Classic;
        MenuManager.instance.Push(MenuManager.Type.WarehouseCrateShowroom);

        DeltaDNAManager.SendFTUE("Tutorial_Crate_Clasic");
    }

    public void OnPremiumButtonClick()
    {
        showroom.crateType = CrateData.Type.Premium;
        MenuManager.instance.Push(MenuManager.Type.WarehouseCrateShowroom);
    }

    public void OnEpicButtonClick()
    {
        showroom.crateType = CrateData.Type.Epic;
        MenuManager.instance.Push(MenuManager.Type.WarehouseCrateShowroom);
    }
}
