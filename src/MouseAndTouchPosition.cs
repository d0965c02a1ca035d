/*
 * Stores in the static result the topmost UI element under a touch or mouse click, using the
 * GraphicRaycaster on the object named "Canvas".
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class MouseAndTouchPosition : MonoBehaviour {

	public static RaycastResult result;
	GraphicRaycaster graphicRaycaster; 
	PointerEventData pointerEventData = new PointerEventData(null); 
	List<RaycastResult> results = new List<RaycastResult>(); 

	void Start () {
		graphicRaycaster = GameObject.Find("Canvas").GetComponent<GraphicRaycaster>();
	}

	void Update () {

		if( Input.touchCount > 0 ){
			// With several touches, each hit overwrites result, so the last touch that hits UI
			// wins. When nothing is hit, result keeps its previous value.
			for(int i = 0; i < Input.touchCount; i++){
				pointerEventData.position = Input.GetTouch(i).position;
				results.Clear();
				graphicRaycaster.Raycast(pointerEventData, results);
				
				if(results.Count > 0){
					result = results[0];
				}
			}
		}else if (Input.GetMouseButtonDown(0)) {
			pointerEventData.position = Input.mousePosition;
			results.Clear();
			graphicRaycaster.Raycast(pointerEventData, results);

			if(results.Count > 0){
				result = results[0];
			}
		}

	}

}
