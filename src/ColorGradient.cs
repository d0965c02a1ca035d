/*
 * Tints a UI graphic's vertices with a horizontal gradient, from LeftColor at its leftmost vertex
 * to RightColor at its rightmost.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(Graphic))]
public class ColorGradient : BaseMeshEffect
{
	public Color32 LeftColor = Color.white;
	public Color32 RightColor = Color.black;

	List<UIVertex> vertices = new List<UIVertex> ();

	UIVertex vertex;


	public override void ModifyMesh(VertexHelper vertexHelper)
	{
		if (!IsActive() || vertexHelper.currentVertCount == 0)
			return;

		vertices.Clear ();

		vertexHelper.GetUIVertexStream (vertices);

		float left, right;

		left = vertices [0].position.x;
		right = vertices [0].position.x;

		for (int q = 1; q < vertices.Count; q++) {
			float x = vertices [q].position.x;
			if (x > right) {
				right = x;
			} else if (x < left) {
				left = x;
			}


		}

		float width = right - left;

		for (int i = 0; i < vertexHelper.currentVertCount; i++)
		{
			vertexHelper.PopulateUIVertex(ref vertex, i);
			// The factor is the distance from the right edge divided by the width. With left -50
			// and right 50, a vertex at x 0 gets 0.5, an even mix, and one at x 50 gets
			// RightColor.
			vertex.color = Color32.Lerp (RightColor, LeftColor, (right  - vertex.position.x) / width);
			vertexHelper.SetUIVertex(vertex, i);
		}
	}
}
