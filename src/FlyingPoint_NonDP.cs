/*
 * Makes an object follow one of the marker positions that FlyingPoint_DP publishes. Each Update
 * copies the static position that matches pointType onto this transform. The same 2-second menu
 * check as FlyingPoint_DP removes the component outside Tuner and None, and the object then stays
 * where it last was.
 */
using UnityEngine;
using System.Collections;

public class FlyingPoint_NonDP : MonoBehaviour 
{
	public PointType pointType;
	
	void Start() 
	{ 
		StartCoroutine(DestroyIt());
	}

	void Update()
	{
		// Script update order between this and FlyingPoint_DP is not fixed by this code, so the
		// copied value may be the one from the previous frame. If no marker of this type exists,
		// the object moves to Vector3.zero.
		switch (pointType)
		{
		case PointType.TopBar:
			transform.position = FlyingPoint_DP.positionTop;
			break;
			
		case PointType.BottomBar:
			transform.position = FlyingPoint_DP.positionBottom;
			break;
			
		case PointType.LeftIcon:
			transform.position = FlyingPoint_DP.positionLeftIcon;
			break;
			
		case PointType.RightIcon:
			transform.position = FlyingPoint_DP.positionRightIcon;
			break;
			
		case PointType.LeftText:
			transform.position = FlyingPoint_DP.positionLeftText;
			break;
			
		case PointType.RightObject:
			transform.position = FlyingPoint_DP.positionRightObject;
			break;
		}
	}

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
