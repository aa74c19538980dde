/*
 * Wraps one tile piece, and SetImage must run first because it loads the animator controller,
 * sprite and shadow that the other methods use. The Set methods record a state name and fire it as
 * an Animator trigger, and CheckOut hides the piece once the Disable animation reports back.
 */
using UnityEngine;
using System.Collections;

public class Tile : MonoBehaviour
{
    Animator animatorTile;
	UI2DSprite ui2dSpriteTile;
	UISprite spriteShadow;

	string strSpriteName;
	string strAnimationState;

    public void SetImage(string strSpriteName)
    {
		this.strSpriteName = strSpriteName;

        animatorTile = GetComponent<Animator>();
        // The controller is loaded from Resources by sprite name and instantiated, so each piece
        // gets its own copy.
        animatorTile.runtimeAnimatorController = (RuntimeAnimatorController)Instantiate(Resources.Load(
            string.Format("Animator/{0}_Controll", strSpriteName), typeof(RuntimeAnimatorController)));

		//이미지 적용
		ui2dSpriteTile = GetComponent<UI2DSprite> ();

		spriteShadow = Utility.GetComponent<UISprite> (transform, "Shadow");
		Utility.SetVisible (spriteShadow, true);

        Utility.SetVisible(transform, true);

        BoxCollider boxCollider = GetComponent<BoxCollider>();
        if (boxCollider != null)
        {
            // The collider is moved to z -5, keeping its x and y.
            boxCollider.center = new Vector3(boxCollider.center.x, boxCollider.center.y, -5.0f);
        }
    }

    public void SetPut()
    {
		strAnimationState = "Put";
        Utility.SetVisible(transform, true);
        PlayAni();
    }

    public void SetFinish()
    {
        // Only an active piece that was not disabled replays Put.
        if (gameObject.activeSelf && !strAnimationState.Equals("Disable"))
        {
            strAnimationState = "Put";
            PlayAni();
        }
	}

    public void SetDisable()
	{
        SoundManager.Get.PlaySFX("Jelly_destroy_02");
        strAnimationState = "Disable";
        Utility.SetVisible(transform, true);
        PlayAni();
    }

    public void SetWakeUP()
    {
        strAnimationState = "WakeUP";

        // An active piece only records WakeUP; the trigger fires only when the piece was hidden.
        if (!gameObject.activeSelf)
        {
            Utility.SetVisible(transform, true);
            PlayAni();
        }
    }

    private void PlayAni()
    {
        animatorTile.SetTrigger(strAnimationState);
    }

    public void CheckOut(string AniName)
    {
        // Hides the piece only when AniName equals the current state and that state is Disable.
        if (AniName.Equals(strAnimationState) && (strAnimationState.Equals("Disable")))
        {
            Utility.SetVisible(transform, false);
        }
    }

    public void ReleaseTile()
    {
        // Marks the piece empty without firing any trigger.
        strAnimationState = "Empty";
        Utility.SetVisible(transform, true);
    }

    public void SpriteDepth(int nDepth)
    {
        ui2dSpriteTile.depth = nDepth;
    }

    public string SpriteName()
    {
        return strSpriteName;
    }

    public void ShowOrHideShadow(TileState tileState)
    {
        // The shadow is shown first, and Stack then hides it again; MakePixelPerfect resizes it to
        // the chosen sprite.
        Utility.SetVisible(spriteShadow, true);

        switch (tileState)
        {
            case TileState.Touch:
                spriteShadow.spriteName = "tile_shadow";
                break;
            case TileState.Put:
                spriteShadow.spriteName = "tile_shadow_02";
                break;
            case TileState.Stack:
                Utility.SetVisible(spriteShadow, false);
                break;
        }

        spriteShadow.MakePixelPerfect();
    }
}
