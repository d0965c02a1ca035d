/*
 * Draws no geometry of its own, since UpdateGeometry is empty, but reports the texture and
 * rendering material of a child Graphic.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmptyGraphic : Graphic
{
	Texture texture;
	Material renderingMaterial;

	public override Texture mainTexture {
		get {
			return texture;
		}
	}

	public override Material materialForRendering {
		get {
			return renderingMaterial;
		}
	}

	protected override void Awake () {

		base.Awake ();

		Graphic[] graphics = GetComponentsInChildren<Graphic> (true);

		// Starts at 1 to skip this component's own entry, and the last child that has a texture
		// wins.
		for (int i = 1; i < graphics.Length; i++) {  

			if ( graphics [i].mainTexture != null) {
				
				texture = graphics [i].mainTexture;
				renderingMaterial = graphics [i].materialForRendering;
			}

		}
	}

	protected override void UpdateGeometry () {

	}
}
