/*
 * Fills a pooled item list and keeps the selected item centered under a selection frame. LoadItems
 * fills one pooled entry per item or per skin and remembers the equipped item, which Update
 * centers on the next frame. CenterToItem also defers to Update while the object is inactive. With
 * a ScrollRectSnap, the snap component centers and reports the settled child as
 * onItemScrollSelected. Without one, the position is computed directly, optionally slid into place
 * by Animate, and the selection is raised a frame later.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Collections;

public class UIItemsScroll : MonoBehaviour, IBeginDragHandler
{
	public ScrollRect scroll;
	public ScrollRectSnap scrollSnap;
	public ScrollPool scrollPool;
	public RectTransform selectionFrame;
	public RectTransform backButton;
	public VerticalLayoutGroup contentLayout;
	public AudioClip audioClipItemSelected;
	/// <summary>
	/// Item waiting to be centered; Update consumes it and clears it.
	/// </summary>
	private PlayerItemData _itemToBeCentered;
	/// <summary>
	/// Suppresses the selection sound for the first snap relaxation after each enable.
	/// </summary>
	private bool _firstItemRelaxed;

	void Start()
	{
		if (scrollSnap != null)
		{
			// The focus point is the selection frame's centre as a fraction of viewport height;
			// for example, a frame at y 300 with pivot 0 and height 100 in a 1000 viewport gives
			// (300 + 50) / 1000 = 0.35.
			scrollSnap.normalizedViewportFocusPoint = (selectionFrame.localPosition.y + (0.5f - selectionFrame.pivot.y) * selectionFrame.rect.size.y) / scroll.viewport.rect.size.y;
			// Top and bottom padding equal the space above and below the frame, so the first and
			// last entries can reach it.
			float paddingTop = (GetComponent<RectTransform>().rect.height) - (selectionFrame.localPosition.y + selectionFrame.rect.yMax);
			float paddingBottom = (selectionFrame.localPosition.y + selectionFrame.rect.yMin);
			contentLayout.padding = new RectOffset(0, 0, (int)paddingTop, (int)paddingBottom);
		}
	}

	void Update()
	{
		if (scrollSnap != null)
		{
			// Recomputed every frame so that changes to the frame or viewport size keep the focus
			// and padding in step.
			scrollSnap.normalizedViewportFocusPoint = (selectionFrame.localPosition.y + (0.5f - selectionFrame.pivot.y) * selectionFrame.rect.size.y) / scroll.viewport.rect.size.y;
			float paddingTop = (GetComponent<RectTransform>().rect.height) - (selectionFrame.localPosition.y + selectionFrame.rect.yMax);
			float paddingBottom = (selectionFrame.localPosition.y + selectionFrame.rect.yMin);
			contentLayout.padding = new RectOffset(0, 0, (int)paddingTop, (int)paddingBottom);
		}

		// Centering happens here without animation, one frame after LoadItems or after a deferred
		// CenterToItem.
		if (_itemToBeCentered)
		{
			CenterToItem(_itemToBeCentered, false);
			_itemToBeCentered = null;
		}
	}


  public void LoadItems(List<PlayerItemData> items)
	{
    // Si recibe una lista de armas o habilidades con skins,
    // instanciar en el scroll todas las versiones de skins distintas para cada arma/habilidad
    int k = 0;
    // k is the running pool index: an item with skins takes one entry per skin, and any other item
    // takes one entry. For example, items with 3 skins and no skins use entries 0–2 and 3, then
    // EnableNumItems(4).
    for (int j = 0; j < items.Count; j++)
		{
      PlayerItemData item = items[j];
      if (item.skins != null && item.skins.Count > 0)
			{
        for (int n = 0; n < item.skins.Count; n++)
				{
          UIScrollItem uiScrollItem = scrollPool.GetScrollItem(k).GetComponent<UIScrollItem>();
          uiScrollItem.item = item;
          uiScrollItem.skin = item.skins[n];
          k++;
        }
      }
      else
      {
        UIScrollItem uiScrollItem = scrollPool.GetScrollItem(k).GetComponent<UIScrollItem>();
        uiScrollItem.item = item;
        k++;
      }
    }

    scrollPool.EnableNumItems(k);

		// Buscar el item equipado para centrarlo
		for (int i = 0, l=items.Count; i < l; i++)
		{
			// If several items are equipped, the last one in the list wins.
			if(PlayerStats.instance.IsEquipped(items[i]))
			{
				_itemToBeCentered = items[i];
			}
		}
	}



	public void OnEnable()
	{
		EventManager.instance.onItemScrollClicked.AddListener(OnItemScrollClickedEvent);
		_firstItemRelaxed = false;
    if (scrollSnap != null)
      scrollSnap.onScrollRectSnapRelaxed.AddListener(OnScrollRectSnapRelaxed);
  }


  public void OnDisable()
	{
		EventManager.instance.onItemScrollClicked.RemoveListener(OnItemScrollClickedEvent);
    if (scrollSnap != null)
      scrollSnap.onScrollRectSnapRelaxed.RemoveListener(OnScrollRectSnapRelaxed);

    StopAllCoroutines();
	}


	private void OnItemScrollClickedEvent(UIScrollItem item)
	{
		if (scrollSnap != null)
			scrollSnap.ScrollToChild(item.transform, true);
	}


  /// <summary>
  /// Every settled snap becomes the current selection; only settles after the first since enable
  /// play the sound.
  /// </summary>
  private void OnScrollRectSnapRelaxed(int index, Transform child)
  {
    UIScrollItem scrollItem = child.GetComponent<UIScrollItem>();
    EventManager.instance.onItemScrollSelected.Invoke(scrollItem.item);

    if (_firstItemRelaxed)
      AudioManager.instance.guiSource.PlayOneShot(audioClipItemSelected);
    _firstItemRelaxed = true;
  }


  /// <summary>
  /// The search loops use this count as their bound, treating the active entries as the first
  /// children of the content.
  /// </summary>
  private int GetNumActiveScrollItems()
	{
    if (scrollSnap != null)
      return scrollSnap.GetNumActiveChildren();
    int numActive = 0;
    for (int i = 0; i < scroll.content.childCount; i++)
    {
      if (scroll.content.GetChild(i).gameObject.activeSelf)
        numActive++;
    }
    return numActive;
  }

  public void CenterToItem(PlayerItemData item, bool animate = true)
	{
		if (!gameObject.activeInHierarchy)
		{
			_itemToBeCentered = item;
		}
		else 
		{
			// Si el scroll tiene un ScrollRectSnap, el scrollview al releerse
			// buscará un item y centrará con animación
			if (scrollSnap != null)
			{
				// Buscar item dentro del scroll y hacer scroll
				for (int i = 0; i < GetNumActiveScrollItems(); i++)
				{
					Transform iT = scroll.content.GetChild(i);
					UIScrollItem scrollItem = iT.GetComponent<UIScrollItem>();
					if (scrollItem.item == item)
					{
						scrollSnap.ScrollToChild(i, animate);
						break;
					}
				}
			}
			else // No tiene ScrollRectSnap, colocar item en el centro del scroll sin animación
			{
				scroll.StopMovement();
				
				// scrollSize is the scrollable range per axis. Each target is the item's offset
				// from the content's lower-left edge minus half a viewport, divided by that range
				// and clamped to 0–1. For example, content height 2000, viewport 1000 and an item
				// at 1200 give (1200 − 500) / 1000 = 0.7.
				Vector2 scrollSize = scroll.content.rect.size - scroll.viewport.rect.size;
				for (int i = 0; i < GetNumActiveScrollItems(); i++)
				{
					Transform iT = scroll.content.GetChild(i);
					UIScrollItem scrollItem = iT.GetComponent<UIScrollItem>();
					if (scrollItem.item == item)
					{
						float targetH = Mathf.Clamp01(((scroll.content.pivot.x * scroll.content.rect.size.x + iT.localPosition.x) - (scroll.viewport.rect.size.x * 0.5f)) / scrollSize.x);
						float targetV = Mathf.Clamp01(((scroll.content.pivot.y * scroll.content.rect.size.y + iT.localPosition.y) - (scroll.viewport.rect.size.y * 0.5f)) / scrollSize.y);

						if (scroll.horizontal)
						{
							scroll.horizontalNormalizedPosition = targetH;
							// Jumps to the target; when animated, shifts the content by half a
							// viewport so Animate has a visible slide back to the target.
							if (animate)
								scroll.content.position += (Vector3.right) * scroll.viewport.rect.size.x * 0.5f;
						}
						else
						{
							scroll.verticalNormalizedPosition = targetV;
							if (animate)
								scroll.content.position += (Vector3.down) * scroll.viewport.rect.size.y * 0.5f;
						}

						// A previous slide is cancelled so it does not compete with the new one.
						StopCoroutine("Animate");
						if (animate)
							StartCoroutine("Animate", new Vector2(targetH, targetV));

						StartCoroutine("SelectItemNextFrame", scrollItem.item); // Se llama un frame más tarde para que el itemedit tenga actualizados sus botones

						break;
					}
				}
			}
		}
	}

	public void CenterToEquippedItem(bool animate = true)
	{
		for (int i = 0; i < GetNumActiveScrollItems(); i++)
		{
			Transform iT = scroll.content.GetChild(i);
			UIScrollItem scrollItem = iT.GetComponent<UIScrollItem>();
			if (PlayerStats.instance.IsEquipped(scrollItem.item))
			{
				CenterToItem(scrollItem.item, animate);
				break;
			}
		}
	}

	private UIScrollItem GetScrollItemByItem(PlayerItemData item)
	{
		for (int i = 0; i < GetNumActiveScrollItems(); i++)
		{
			Transform iT = scroll.content.GetChild(i);
			UIScrollItem scrollItem = iT.GetComponent<UIScrollItem>();
			if(scrollItem.item == item)
			{
				return scrollItem;
			}
		}
		return null;
	}


	private IEnumerator SelectItemNextFrame(PlayerItemData item)
	{
		yield return new WaitForSeconds(0.0f);

		EventManager.instance.onItemScrollSelected.Invoke(item);
	}


	private IEnumerator Animate(Vector2 targetPos)
	{
		float elapsed = 0.0f;
		if (scroll.horizontal)
		{
			float hPos = scroll.horizontalNormalizedPosition;
			// Eases with cubic ease-out over 0.5 seconds from the shifted position to the target;
			// the last step runs once elapsed passes 0.5, when the eased parameter has clamped to
			// 1.
			while (elapsed <= 0.5f)
			{
				yield return null;
				elapsed += Time.deltaTime;
				scroll.horizontalNormalizedPosition = Mathf.Lerp(hPos, targetPos.x, Easing.Cubic.Out(Mathf.InverseLerp(0.0f, 0.5f, elapsed)));
			}
		}
		else
		{
			float vPos = scroll.verticalNormalizedPosition;
			while (elapsed <= 0.5f)
			{
				yield return null;
				elapsed += Time.deltaTime;
				scroll.verticalNormalizedPosition = Mathf.Lerp(vPos, targetPos.y, Easing.Cubic.Out(Mathf.InverseLerp(0.0f, 0.5f, elapsed)));
			}
		}
	}
	
	
	/// <summary>
	/// Dragging cancels a centering slide so the drag takes over.
	/// </summary>
	public void OnBeginDrag(PointerEventData data)
	{
		StopCoroutine("Animate");
	}
}
