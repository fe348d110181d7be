using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One skill of an item: its icon, name and, when it has one, its value.
/// </summary>
public class UIItemSkillDescription : MonoBehaviour
{
    public Image icon;
    public Text textName;
    public Text textValue;

    private PlayerItemData.PlayerItemSkill _skill;

    public PlayerItemData.PlayerItemSkill skill
    {
        get { return _skill; }
        set
        {
            _skill = value;
            UpdateInfo();
        }
    }

    void OnEnable()
    {
        UpdateInfo();
    }

    private void UpdateInfo()
    {
        if (_skill != null && _skill.data != null)
        {
            icon.sprite = _skill.data.icon;
            textName.text = _skill.data.GetLocalizedName();
            // Most skills are on or off; only those with a value, such as a bigger magazine, show it.
            textValue.gameObject.SetActive(_skill.value > 0);
            textValue.text = "+" + _skill.value + "%";
        }
    }
}
