/*
 * Once on start, keeps a target's label inside the goal mask. For each side where the text's
 * anchors reach past the target by more than the room left to the mask edge, it re-anchors that
 * side to the target's edge and shifts the offset by that room.
 */
using UnityEngine;

public class TargetText : MonoBehaviour
{
	void Start () 
	{
		RectTransform text = GetComponent<RectTransform>();
		RectTransform target = transform.parent.GetComponent<RectTransform>();
		RectTransform mask = GameObject.FindWithTag("GoalMask").GetComponent<RectTransform>();

		var offsetMin = text.offsetMin;
		var offsetMax = text.offsetMax;
		
		// The gaps treat the target's anchoredPosition as measured from the mask's centre. For
		// example, mask width 800, target x 300 and width 100 leave right = 50.
		float right = mask.rect.width / 2 - target.anchoredPosition.x - target.rect.width/2;
		// An anchorMax.x above 1 extends the text past the target's right edge by (anchorMax.x -
		// 1) × width. In the example, 2.0 gives 100, which is more than 50, so the text is
		// re-anchored at 1 and offsetMax.x grows by 50.
		if(right < (text.anchorMax.x - 1) * target.rect.width)
		{
			offsetMax.x += right;
			text.offsetMax = offsetMax;
			text.anchorMax = new Vector2(1, text.anchorMax.y);
		}
		
		float top = mask.rect.height / 2 - target.anchoredPosition.y - target.rect.height/2;
		if(top < (text.anchorMax.y -1) * target.rect.height)
		{
			offsetMax.y += top;
			text.offsetMax = offsetMax;
			text.anchorMax = new Vector2(text.anchorMax.x, 1);
		}
		
		float left = target.anchoredPosition.x - target.rect.width/2 + mask.rect.width/2;
		if(left < -text.anchorMin.x * target.rect.width)
		{
			// The left and bottom cases mirror the right and top ones, using anchorMin below 0.
			offsetMin.x -= left;
			text.offsetMin = offsetMin;
			text.anchorMin = new Vector2(0, text.anchorMin.y);
		}
		
		float bottom = target.anchoredPosition.y - target.rect.height/2 + mask.rect.height/2;
		if(bottom < -text.anchorMin.y * target.rect.height)
		{
			offsetMin.y -= bottom;
			text.offsetMin = offsetMin;
			text.anchorMin = new Vector2(text.anchorMin.x, 0);
		}
	}
}
