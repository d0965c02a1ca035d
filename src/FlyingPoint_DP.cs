/*
 * Publishes the world position of a layout marker into static fields so other objects can follow
 * it. Awake and every Update first zero anchoredPosition3D, which snaps the marker onto its
 * anchor. They then write transform.position into the one static field that matches pointType.
 * FlyingPoint_NonDP reads these fields. A 2-second polling coroutine removes the component once
 * the menu leaves Tuner and None, and after that the last written position stays in the static.
 */
using UnityEngine;
using System.Collections;

public class FlyingPoint_DP : MonoBehaviour 
{
	/// <summary>
	/// The statics are shared by all instances, so two markers with the same pointType overwrite
	/// each other and the one whose Update runs last wins. Before any marker runs Awake, each field
	/// holds Vector3.zero.
	/// </summary>
	public static Vector3 positionTop;
	public static Vector3 positionBottom;
	public static Vector3 positionLeftIcon;
	public static Vector3 positionLeftText;
	public static Vector3 positionRightObject;
	public static Vector3 positionRightIcon;

	public PointType pointType;

	public RectTransform rectTrans;
	
	void Awake() 
	{ 
		// The anchored position is reset before reading transform.position, so the published value
		// is the anchor point itself and not a position moved by animation or layout.
		rectTrans.anchoredPosition3D = Vector3.zero;
		switch (pointType)
		{
		case PointType.TopBar:
			positionTop = transform.position;
			break;
			
		case PointType.BottomBar:
			positionBottom = transform.position;
			break;
			
		case PointType.LeftIcon:
			positionLeftIcon = transform.position;
			break;
			
		case PointType.RightIcon:
			positionRightIcon = transform.position;
			break;
			
		case PointType.LeftText:
			positionLeftText = transform.position;
			break;
			
		case PointType.RightObject:
			positionRightObject = transform.position;
			break;
		}
		
		StartCoroutine(DestroyIt());
	}

	/// <summary>
	/// Repeats the Awake step every frame, so moving anchors (for example a resized top bar) are
	/// republished.
	/// </summary>
	void Update()
	{
		rectTrans.anchoredPosition3D = Vector3.zero;
		switch (pointType)
		{
		case PointType.TopBar:
			positionTop = transform.position;
			break;
		
		case PointType.BottomBar:
			positionBottom = transform.position;
			break;
			
		case PointType.LeftIcon:
			positionLeftIcon = transform.position;
			break;
			
		case PointType.RightIcon:
			positionRightIcon = transform.position;
			break;
			
		case PointType.LeftText:
			positionLeftText = transform.position;
			break;
			
		case PointType.RightObject:
			positionRightObject = transform.position;
			break;
		}
	}

	/// <summary>
	/// The component is destroyed only while a menu other than Tuner or None is current; otherwise
	/// a new 2-second wait is started.
	/// </summary>
	IEnumerator DestroyIt()
	{
		yield return new WaitForSeconds(2.0f);
		
		if ((GUIStarterAndLoader.currentMenu != GlobalState.MainScreens.Tuner) &&
		    (GUIStarterAndLoader.currentMenu != GlobalState.MainScreens.None))
		{
			Destroy(this);
		}
		else
		{
			StartCoroutine(DestroyIt());
		}
	}
}
