using UnityEngine;

/// <summary>
/// A screen that MenuController shows and hides by its Type. By default Enable shows the menu's
/// object and then calls OnEnabled, and Disable hides it.
/// </summary>
public class BaseMenu : MonoBehaviour
{
	public MenuType Type;

	protected MenuController menuController;

	public virtual void Init()
	{
		menuController = GameObject.Find("MenuController").GetComponent<MenuController>();
	}

	public virtual void Enable()
	{
		gameObject.SetActive(true);
		OnEnabled();
	}

	public virtual void Disable()
	{
		gameObject.SetActive(false);
	}

	public virtual void OnEnabled()
	{
	}

	public virtual void UpdateInformation()
	{
	}
}
