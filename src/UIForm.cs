/*
 * Base for forms that open and close through MenuManager when one exists. They still toggle their
 * own GameObject when there is no manager.
 */
using UnityEngine;

public class UIForm : MonoBehaviour 
{
	public void PopForm()
	{
		MenuManager manager = MenuManager.instance;
		if (manager != null)
		{
			manager.PopForm(this);
		}
		this.gameObject.SetActive(false);
	}
	
	public void PushForm()
	{
		MenuManager manager = MenuManager.instance;
		if (manager != null)
		{
			manager.PushForm(this);
		}
		this.gameObject.SetActive(true);
	}
}
