/*
 * Gives the Animator a copied effect controller loaded by sprite name, then clears the 2D sprite
 * and sets its depth to 6.
 */
using UnityEngine;

public class TileEffect : MonoBehaviour {
	Animator animatorTile;

	public void SetImage(string strSpriteName) {
		animatorTile = GetComponent<Animator>();
		animatorTile.runtimeAnimatorController = (RuntimeAnimatorController)Instantiate(Resources.Load(string.Format("Animator/{0}_EFFECT_Controll", strSpriteName), typeof(RuntimeAnimatorController)));
		GetComponent<UI2DSprite>().sprite2D = null;
		GetComponent<UI2DSprite>().depth = 6;
	}

}
