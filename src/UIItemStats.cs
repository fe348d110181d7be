/*
 * Builds a list of stat bars and skill descriptions for one item and plays a timed upgrade
 * animation with a rising-pitch sound. Assigning the item, or enabling the object, rebuilds the
 * children. RunUpgradeAnimation then gives each bar a duration scaled by its upgrade delta, while
 * a coroutine sweeps the audio pitch and raises onUpgradeItemStatsAnimationFinished when it ends.
 * isRunningAnimation is set while the animation runs, so callers can avoid rebuilding
 * mid-animation. It is cleared when the animation finishes, is stopped, or the object is disabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIItemStats : MonoBehaviour
{
	public bool showSkills = true;
	public UIStatBar barPrefab;
	public UIItemSkillDescription itemSkillDescriptionPrefab;
  public bool showNextUpgrades = false;
  public bool isLevelUpAnimation = false;
	[HideInInspector]
	public bool isRunningAnimation = false;
	public AudioSource audioSourceUpgrade;
	private PlayerItemData _item;


  public PlayerItemData item
	{
		get { return _item; }
		set
		{
			_item = value;
			UpdateStats();
		}
	}

	void OnEnable()
	{
		UpdateStats();
	}

	private void OnDisable()
	{
		audioSourceUpgrade.Stop();
		isRunningAnimation = false;
	}

	private void UpdateStats()
	{
		if (_item != null)
		{
			// Stats are read at maxLevel, so a bar is created for every stat that is positive at
			// the top level, even if its current value is zero.
			PlayerItemData.PlayerItemLevelStats itemStatsData = _item.GetStats(_item.maxLevel);
			transform.DestroyChildren();
      


      for (int i = 0; i < itemStatsData.stats.Length; i++)
			{
				PlayerItemData.PlayerItemStatValue data = itemStatsData.stats[i];
        if (data.value > 0)
        {
          UIStatBar bar = GameObject.Instantiate(barPrefab);
          bar.transform.SetParent(transform, false);
          bar.showNextUpgradeValue = showNextUpgrades;
          bar.isLevelUpAnimation = isLevelUpAnimation;
          bar.enableHelp = !isLevelUpAnimation;
          bar.statType = data.statType;
				  bar.item = _item;
        }
			}

			if (showSkills)
			{
				for (int i = 0; i < _item.skills.Count; i++)
				{
					PlayerItemData.PlayerItemSkill skill = _item.skills[i];

					UIItemSkillDescription itemSkillDescription = GameObject.Instantiate(itemSkillDescriptionPrefab);

					itemSkillDescription.skill = skill;
					itemSkillDescription.transform.SetParent(transform, false);
				}
			}
		}
	}

	public void RunUpgradeAnimation(float animationDuration)
	{
		// deltaMax is the largest upgrade delta among the bars. Each bar with a positive delta
		// animates for delta/deltaMax of the full duration; for example, deltas 1 and 4 with 2
		// seconds give 0.5 and 2 seconds.
		int deltaMax = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			UIStatBar bar = transform.GetChild(i).GetComponent<UIStatBar>();
			if (bar != null)
			{
				deltaMax = Mathf.Max(bar.GetDeltaUpgrade(), deltaMax);
			}
		}
		// If no bar changes, nothing animates, the flag stays false and no finished event is
		// raised.
		if(deltaMax > 0)
		{
			isRunningAnimation = true;
			for (int i = 0; i < transform.childCount; i++)
			{
				UIStatBar bar = transform.GetChild(i).GetComponent<UIStatBar>();
				if (bar != null)
				{
					int delta = bar.GetDeltaUpgrade();
					if (delta > 0)
					{
						bar.RunUpgradeAnimation(((float)delta * animationDuration) / (float)deltaMax);
					}
				}
			}
			StartCoroutine(Animation(animationDuration));
		}
	}

	public void StopUpgradeAnimation()
	{
		StopCoroutine(Animation(0.0f));
		audioSourceUpgrade.loop = false;
		StopAllCoroutines();
		for (int i = 0; i < transform.childCount; i++)
		{
			UIStatBar bar = transform.GetChild(i).GetComponent<UIStatBar>();
			if (bar != null)
			{
				bar.StopUpgradeAnimation();
			}
		}
		isRunningAnimation = false;
	}

	private IEnumerator Animation(float animationDuration)
	{
		audioSourceUpgrade.pitch = 0.5f;
		audioSourceUpgrade.loop = true;
		audioSourceUpgrade.Play();
		float elapsed = 0.0f;
		while (elapsed < animationDuration)
		{
			elapsed += Time.deltaTime;
			audioSourceUpgrade.pitch = Mathf.Lerp(0.5f, 1.5f, elapsed / animationDuration);
			yield return null;
		}
		audioSourceUpgrade.loop = false;
		isRunningAnimation = false;
		EventManager.instance.onUpgradeItemStatsAnimationFinished.Invoke();
	}
}
