using UnityEngine;

/// <summary>
/// Snaps a horizontal list to one element, lerping the content there over frames. Element indices
/// are 1-based; an index outside the list is clamped to it. A swipe to the left steps to the next
/// element, to the right to the previous one.
/// </summary>
public class ScrollSnapper : MonoBehaviour
{
	[SerializeField]
	RectTransform content;
	[SerializeField]
	float elementSpacing = 200f;
	[SerializeField]
	float lerpSpeed = 10f;

	int numberOfElements;
	int targetIndex = 1;
	bool lerping;

	public bool IsLerping()
	{
		return lerping;
	}

	public int GetElementIndex()
	{
		return ClampIndex(Mathf.RoundToInt(-content.anchoredPosition.x / elementSpacing) + 1);
	}

	public void SetNumberOfElements(int count, int selectedIndex)
	{
		numberOfElements = count;
		targetIndex = ClampIndex(selectedIndex);
		lerping = false;
		content.anchoredPosition = new Vector2(TargetX(), content.anchoredPosition.y);
	}

	public void SnapToIndex(int index)
	{
		targetIndex = ClampIndex(index);
		lerping = true;
	}

	void OnEnable()
	{
		SwipeDetector.OnSwipe += SwipeDetector_OnSwipe;
	}

	void OnDisable()
	{
		SwipeDetector.OnSwipe -= SwipeDetector_OnSwipe;
	}

	void SwipeDetector_OnSwipe(SwipeData data)
	{
		if (data.Direction == SwipeDirection.Left)
		{
			SnapToIndex(targetIndex + 1);
		}
		else if (data.Direction == SwipeDirection.Right)
		{
			SnapToIndex(targetIndex - 1);
		}
	}

	void Update()
	{
		if (!lerping)
		{
			return;
		}
		float x = Mathf.Lerp(content.anchoredPosition.x, TargetX(), Time.unscaledDeltaTime * lerpSpeed);
		if (Mathf.Abs(x - TargetX()) < 0.5f)
		{
			x = TargetX();
			lerping = false;
		}
		content.anchoredPosition = new Vector2(x, content.anchoredPosition.y);
	}

	float TargetX()
	{
		return -(targetIndex - 1) * elementSpacing;
	}

	int ClampIndex(int index)
	{
		index = Mathf.Max(1, index);
		return numberOfElements > 0 ? Mathf.Min(index, numberOfElements) : index;
	}
}
