using UnityEngine;

/// <summary>
/// Turns touches on the hand camera into enter, down and exit calls on a tile's Majiang component,
/// acting like mouse hover and click. Each frame compares the current touch count and touched
/// collider with the previous frame's values to tell a press, a drag or a release. The camera's
/// position and orthographic size are reset whenever UIPad raises initScreenEvents.
/// </summary>
public class HandPaiClick : MonoBehaviour
{
	private int lastTouchCount;

	private int currTouchCount;

	private Collider lastMajiang;

	private Collider currMajiang;

	public Camera handsCamera;

	private void Start()
	{
		// Subscribing in Start and unsubscribing in OnDestroy stops the static event from calling
		// into a destroyed component.
		UIPad.initScreenEvents += UIPad_initScreenEvents;
	}

	private void OnDestroy()
	{
		UIPad.initScreenEvents -= UIPad_initScreenEvents;
	}

	private void UIPad_initScreenEvents(ScreenType stype)
	{
		// Any ScreenType not listed here leaves the camera unchanged.
		switch (stype)
		{
		case ScreenType.Maybe_16x9:
			handsCamera.transform.localPosition = new Vector3(0f, 2.557f, -12.89848f);
			handsCamera.orthographicSize = 1.25f;
			break;
		case ScreenType.Maybe_5x3:
			handsCamera.transform.localPosition = new Vector3(0f, 2.62f, -12.89848f);
			handsCamera.orthographicSize = 1.34f;
			break;
		case ScreenType.Maybe_16x10:
			handsCamera.transform.localPosition = new Vector3(0f, 2.632f, -12.89848f);
			handsCamera.orthographicSize = 1.34f;
			break;
		case ScreenType.Maybe_3x2:
			handsCamera.transform.localPosition = new Vector3(0f, 2.766f, -12.89848f);
			handsCamera.orthographicSize = 1.48f;
			break;
		case ScreenType.Maybe_4x3:
			handsCamera.transform.localPosition = new Vector3(0f, 3.02f, -12.89848f);
			handsCamera.orthographicSize = 1.8f;
			break;
		}
	}

	private void Update()
	{
		currTouchCount = Input.touchCount;
		if (lastTouchCount == 0 && currTouchCount > 0)
		{
			currMajiang = GetTouchMajiang();
			if (currMajiang != null)
			{
				currMajiang.GetComponent<Majiang>().G_OnMouseEnter();
			}
		}
		else if (lastTouchCount > 0 && currTouchCount == 0)
		{
			// On release currMajiang is not raycast again, so it still equals lastMajiang. Down
			// then exit fire only if the finger was over a tile when lifted.
			if (lastMajiang != null && currMajiang != null)
			{
				currMajiang.GetComponent<Majiang>().G_OnMouseDown();
				currMajiang.GetComponent<Majiang>().G_OnMouseExit();
			}
		}
		else if (currTouchCount > 0)
		{
			currMajiang = GetTouchMajiang();
			// While dragging, leaving one tile for another fires exit on the old tile before enter
			// on the new one.
			if (currMajiang != lastMajiang && lastMajiang != null)
			{
				lastMajiang.GetComponent<Majiang>().G_OnMouseExit();
			}
			if (currMajiang != null && currMajiang != lastMajiang)
			{
				currMajiang.GetComponent<Majiang>().G_OnMouseEnter();
			}
		}
		else
		{
			currMajiang = null;
		}
		// These saved values are what the next frame compares against.
		lastTouchCount = currTouchCount;
		lastMajiang = currMajiang;
	}

	private Collider GetTouchMajiang()
	{
		// Only the first touch is used. Every caller runs only when touchCount > 0, so touches[0]
		// exists.
		Ray ray = handsCamera.ScreenPointToRay(Input.touches[0].position);
		RaycastHit hitInfo;
		// Raycast reports only the nearest hit, so an untagged collider in front hides any
		// "canclick" tile behind it.
		if (Physics.Raycast(ray, out hitInfo) && hitInfo.collider.tag.Equals("canclick"))
		{
			return hitInfo.collider;
		}
		return null;
	}
}
