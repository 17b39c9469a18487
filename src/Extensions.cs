/*
 * Provides extension helpers for inventory lookup, finding descendants by path, forcing layout
 * rebuilds, focusing a ScrollRect on a point or an item, and writing short money strings. The
 * scroll helpers chain together. The item overload converts the item's center into a content-space
 * point, the point overload turns that point into a normalized position, and the Focus methods
 * either apply it at once or ease toward it in a coroutine.
 */
using System.Collections;
using Beardy;
using UnityEngine;
using UnityEngine.UI;

public static class Extensions
{
	/// <summary>
	/// Returns the quantity of the first entry with the given type, or 0 when none matches.
	/// </summary>
	public static long GetValue(this API.InventoryItem[] items, API.InventoryItemType type)
	{
		for (var i = 0; i < items.Length; i++)
		{
			if (items[i].Type == type) return items[i].Quantity;
		}

		return 0;
	}

	public static GameObject GetChild(this GameObject go, string name)
	{
		// Backslashes become slashes, and the path is split only when a slash appears after the
		// first character, so "Canvas/Toast" becomes two segments.
		var names = new[] { name.Replace("\\", "/") };
		if (names[0].IndexOf("/") > 0)
		{
			names = names[0].Split('/');
		}

		Transform res = GetChildRecursive(go.transform, ref names);

		if (res != null)
			return res.gameObject;

		return null;
	}

	private static Transform GetChildRecursive(Transform t, ref string[] names, int pos = 0)
	{
		// Searches every descendant by case-insensitive name, including inactive ones and t
		// itself. Each later segment is sought at any depth below a match, and the search moves on
		// to other matches when a deeper segment is not found.
		Transform[] transforms = t.GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < transforms.Length; i++)
		{
			if (transforms[i].name.Equals(names[pos], System.StringComparison.OrdinalIgnoreCase))
			{
				if (pos == names.Length - 1)
				{
					return transforms[i];
				}
				else
				{
					Transform res = GetChildRecursive(transforms[i], ref names, pos + 1);
					if (res != null)
						return res;
				}
			}
		}

		return null;
	}

	public static void RefreshLayout(this Transform transform, bool refreshChildren = false)
	{
		if (refreshChildren)
		{
			// Children rebuild first, so inner layouts have their sizes before their parent is
			// rebuilt.
			for (int i = 0; i < transform.childCount; i++)
			{
				RefreshLayout(transform.GetChild(i), true);
			}
		}

		if (transform.GetComponent<LayoutGroup>() != null ||
		    transform.GetComponent<VerticalLayoutGroup>() != null ||
		    transform.GetComponent<HorizontalLayoutGroup>() != null ||
		    transform.GetComponent<Beardy.GridLayoutGroup>() != null)
		{
			LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
		}
	}
	
	
	/// <summary>
	/// Automatically calculate normalized position of a focused point in the scrollView expressed in local space coordinates
	/// </summary>
	/// <returns>normalized position</returns>
	public static Vector2 CalculateFocusedScrollPosition(this ScrollRect scrollView, Vector2 focusPoint)
	{
		Vector2 contentSize = scrollView.content.rect.size;
		// The viewport is taken to be the content's direct parent.
		Vector2 viewportSize = scrollView.content.parent.GetComponent<RectTransform>().rect.size;

		Vector2 scale = scrollView.content.localScale;
		contentSize.Scale(scale);
		focusPoint.Scale(scale);
		
		// Axes that cannot scroll, or whose content fits inside the viewport, keep their current
		// position. Example: content 1000 wide, viewport 400 and focus x 500 give (500 - 200) /
		// 600 = 0.5.
		Vector2 res = scrollView.normalizedPosition;
		if (scrollView.horizontal && contentSize.x > viewportSize.x)
			res.x = Mathf.Clamp01((focusPoint.x - viewportSize.x * 0.5f) / (contentSize.x - viewportSize.x));
		if(scrollView.vertical && contentSize.y > viewportSize.y)
			res.y = Mathf.Clamp01((focusPoint.y - viewportSize.y * 0.5f) / (contentSize.y - viewportSize.y));

		return res;
	}

	/// <summary>
	/// Automatically calculate normalized position of a focused point in the scrollView from an a child or grandchild object
	/// </summary>
	/// <returns>normalized position</returns>
	public static Vector2 CalculateFocusedScrollPosition(this ScrollRect scrollView, RectTransform item)
	{
		Vector2 focusPointWithinContentSpace = scrollView.content.InverseTransformPoint(item.transform.TransformPoint(item.rect.center));

		Vector2 contentSize = scrollView.content.rect.size;
		// Adding size times pivot moves the origin to the content's lower-left corner. With pivot
		// (0, 1) and height 1000, a point 100 below the top (y -100) becomes 900.
		contentSize.Scale(scrollView.content.pivot);

		return scrollView.CalculateFocusedScrollPosition(focusPointWithinContentSpace + contentSize);
	}

	/// <summary>
	/// Instanly focus scrollView normalized position to the focus point of an item within the scroll view
	/// </summary>
	public static void FocusAtPoint(this ScrollRect scrollView, Vector2 focusPoint)
	{
		scrollView.normalizedPosition = scrollView.CalculateFocusedScrollPosition(focusPoint);
	}

	/// <summary>
	/// Instanly focus scrollView normalized position to the pivot of an item within the scroll view
	/// This is useful when we want to focus a scroll on a GridLayoutGroup's child or Content's child or grand child
	/// </summary>
	public static void FocusOnItem(this ScrollRect scrollView, RectTransform item)
	{
		scrollView.normalizedPosition = scrollView.CalculateFocusedScrollPosition(item);
	}

	private static IEnumerator LerpToScrollPositionCoroutine(this ScrollRect scrollView, Vector2 targetNormalizedPos, float speed)
	{
		Vector2 initialNormalizedPos = scrollView.normalizedPosition;
		float t = 0f;

		
		while (t < 1f)
		{
			// The curve 1 - (1 - t)^2 eases out, and unscaled time keeps it moving while the game
			// is paused; a speed of 2 takes about half a second.
			scrollView.normalizedPosition = Vector2.LerpUnclamped(initialNormalizedPos, targetNormalizedPos, 1f - (1f - t) * (1f - t));
			yield return null;

			t += speed * Time.unscaledDeltaTime;
		}

		// Sets the exact target, since the last eased step stops short of it.
		scrollView.normalizedPosition = targetNormalizedPos;
	}

	/// <summary>
	/// It's like ScrollRect.FocusAtPoint function but with animation support
	/// </summary>
	public static IEnumerator FocusAtPointCoroutine(this ScrollRect scrollView, Vector2 focusPoint, float speed)
	{
		yield return LerpToScrollPositionCoroutine(scrollView, scrollView.CalculateFocusedScrollPosition(focusPoint), speed);
	}

	/// <summary>
	/// It's like ScrollRect.FocusOnItem function but with animation support
	/// </summary>
	public static IEnumerator FocusOnItemCoroutine(this ScrollRect scrollView, RectTransform item, float speed)
	{
		Debug.Log("Positionsed");
		yield return LerpToScrollPositionCoroutine(scrollView, scrollView.CalculateFocusedScrollPosition(item), speed);
	}
	
	
	/// <summary>
	/// Divides by powers of 1000 and formats with no decimals, so 2,400,000 gives "2" followed by
	/// the millions word; values below 1000 are shown in full.
	/// </summary>
	public static string AsMoneyString(this long money)
	{
		if (money < 1000)
		{
			return money.ToString("N0");
		}
		
		if (money < 1000000)
		{
			return (((double)money) / 1000).ToString("N0") + " هزار ";
		}

		if (money < 1000000000)
		{
			return (((double)money) / 1000000).ToString("N0") + " میلیون";
		}
		if (money < 1000000000000)
		{
			return (((double)money) / 1000000000).ToString("N0") + " میلیارد";
		}

		if (money < 1000000000000000)
		{
			return (((double)money) / 1000000000000).ToString("N0") + " هزار میلیارد";
		}

		return (((double)money) / 1000000000000000).ToString("N0") + " میلیون میلیارد";
	}
}
