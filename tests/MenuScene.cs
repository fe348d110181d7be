using System;
using System.IO;
using System.Reflection;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds menu screens for the tests as the Menu scene and its prefabs hold them: every inspector
/// reference a screen has is filled with a child object carrying that component (a field named
/// ...Prefab gets a prefab asset instead), built inactive so nothing runs before it is wired.
/// </summary>
static class MenuScene
{
	const int MaxDepth = 6;

	/// <summary>
	/// The managers kept across scenes, on an empty save folder, with a new profile loaded.
	/// </summary>
	public static PlayerStats Services()
	{
		EngineLoop.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ui-tests", Guid.NewGuid().ToString("N"));
		new GameObject("EventManager").AddComponent<EventManager>();
		new GameObject("SaveGameManager").AddComponent<SaveGameManager>();
		new GameObject("CurrencyManager").AddComponent<CurrencyManager>();
		Build<AudioManager>("AudioManager");
		PlayerStats.instance.ClearData();
		PlayerStats.instance.Load();
		return PlayerStats.instance;
	}

	/// <summary>
	/// The Menu scene's lasting parts: the header, the pending rewards (shown once by the canvas a
	/// second after the start, as the scene does) and the menu manager on Home; the given menus
	/// are added for their types.
	/// </summary>
	public static MenuManager MenuCanvas(params (MenuManager.Type type, UIMenu menu)[] menus)
	{
		Build<UIHeader>("Header");
		UICanvasMenu canvas = Build<UICanvasMenu>("CanvasMenu", false);
		HidePanels(canvas.pendingRewards);
		canvas.gameObject.SetActive(true);
		MenuManager manager = Build<MenuManager>("MenuManager", false);
		manager.menus.Add(new MenuManager.MenuEntry { type = MenuManager.Type.Home, menu = Build<UIMenu>("Home", false) });
		foreach (var entry in menus)
		{
			manager.menus.Add(new MenuManager.MenuEntry { type = entry.type, menu = entry.menu });
		}
		manager.gameObject.SetActive(true);
		Frames(1.5f);
		return manager;
	}

	/// <summary>
	/// The pending rewards with their panels hidden and a hide animation that closes them.
	/// </summary>
	public static UIPendingRewards PendingRewards()
	{
		UIPendingRewards pending = Build<UIPendingRewards>("PendingRewards", false);
		HidePanels(pending);
		return pending;
	}

	static void HidePanels(UIPendingRewards pending)
	{
		pending.gameObject.SetActive(false);
		pending.levelExperienceRewardPanel.gameObject.SetActive(false);
		pending.currencyRewardPanel.gameObject.SetActive(false);
		pending.blueprintRewardPanel.gameObject.SetActive(false);
		pending.unlockItemPanel.gameObject.SetActive(false);
		pending.blueprintRewardPanel.maxBlueprintsReached.gameObject.SetActive(false);
		pending.blueprintRewardPanel.fastShop.gameObject.SetActive(false);
		pending.hideAnimation = pending.gameObject.AddComponent<CanvasAnimation>();
		pending.hideAnimation.enabled = false;
		pending.hideAnimation.isActive = false;
	}

	/// <summary>
	/// A scene object with the component and all its references, active unless asked otherwise.
	/// </summary>
	public static T Build<T>(string name, bool active = true) where T : Component
	{
		GameObject go = new GameObject(name);
		go.AddComponent<RectTransform>();
		go.SetActive(false);
		T component = (T)AddOrGet(go, typeof(T));
		Wire(component, null, 0);
		go.SetActive(active);
		return component;
	}

	/// <summary>
	/// A prefab asset with the component and all its references.
	/// </summary>
	public static T Prefab<T>(string name) where T : Component
	{
		GameObject asset = EngineLoop.CreatePrefab(name, typeof(RectTransform));
		T component = (T)AddOrGet(asset, typeof(T));
		Wire(component, asset, 0);
		return component;
	}

	/// <summary>
	/// The button calls the action when pressed, as an inspector listener would.
	/// </summary>
	public static void OnClick(Button button, UnityAction action)
	{
		UnityEventTools.AddPersistentListener(button.onClick, action);
	}

	/// <summary>
	/// A tap: it reaches only a shown, interactable button.
	/// </summary>
	public static void Press(Button button)
	{
		if (button.gameObject.activeInHierarchy && button.IsInteractable())
		{
			button.onClick.Invoke();
		}
	}

	/// <summary>
	/// A settings toggle of the preference, which reads it as it wakes.
	/// </summary>
	public static Toggle PrefToggle(PlayerPrefsHelper.PrefType pref)
	{
		UIPlayerPrefToggle toggle = Build<UIPlayerPrefToggle>(pref + "Toggle", false);
		toggle.pref = pref;
		toggle.gameObject.SetActive(true);
		return toggle.GetComponent<Toggle>();
	}

	public static void Frames(float seconds)
	{
		EngineLoop.Run(seconds);
	}

	public static T Load<T>(string path) where T : UnityEngine.Object
	{
		return (T)Resources.Load(path);
	}

	static Component AddOrGet(GameObject go, Type type)
	{
		if (type == typeof(GameObject) || typeof(Transform).IsAssignableFrom(type))
		{
			return go.transform;
		}
		return go.GetComponent(type) ?? go.AddComponent(type);
	}

	/// <summary>
	/// Fills the empty references; prefab is the prefab asset being built, or null in the scene.
	/// </summary>
	static void Wire(Component component, GameObject prefab, int depth)
	{
		foreach (ScrollRect scroll in component.GetComponents<ScrollRect>())
		{
			if (scroll.content == null)
			{
				scroll.content = (RectTransform)Child(component, "Content", typeof(RectTransform), prefab, depth).transform;
			}
		}
		if (depth >= MaxDepth || component.GetType().Assembly != typeof(UIForm).Assembly)
		{
			return;
		}
		foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			bool reference = typeof(Component).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(GameObject);
			if (!reference || field.FieldType.IsAbstract || field.GetValue(component) as UnityEngine.Object != null || field.IsDefined(typeof(HideInInspector), true))
			{
				continue;
			}

			Component value;
			Component own = field.FieldType == typeof(GameObject) || typeof(Transform).IsAssignableFrom(field.FieldType) ? null : component.gameObject.GetComponent(field.FieldType);
			if (own != null && own != component)
			{
				value = own;
			}
			else if (field.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				GameObject asset = EngineLoop.CreatePrefab(field.Name, typeof(RectTransform));
				value = AddOrGet(asset, field.FieldType);
				Wire(value, asset, depth + 1);
			}
			else
			{
				value = Child(component, field.Name, field.FieldType, prefab, depth);
			}
			field.SetValue(component, field.FieldType == typeof(GameObject) ? (object)value.gameObject : value);
		}
	}

	static Component Child(Component parent, string name, Type type, GameObject prefab, int depth)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<RectTransform>();
		go.SetActive(false);
		Component value = AddOrGet(go, type);
		go.transform.SetParent(parent.transform, false);
		Wire(value, prefab, depth + 1);
		// Forms and menus wait hidden until they are opened.
		go.SetActive(!(value is UIForm) && !(value is UIMenu));
		return value;
	}
}
