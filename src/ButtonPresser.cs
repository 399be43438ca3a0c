/*
 * Whitens a button's own sprite and every child sprite while its tk2dUIItem is held, restoring the
 * colours recorded in Start on release.
 */
using UnityEngine;

public class ButtonPresser : MonoBehaviour {
	tk2dSprite[] sprites;
	Color[] spritesColor;
	tk2dSprite mySprite;
	Color mySpriteColor;

	tk2dUIItem uiItem;

	void Start() {
		// Colours are recorded once here, so colour changes made later are overwritten by Release.
		sprites = GetComponentsInChildren<tk2dSprite>();
		mySprite = GetComponent<tk2dSprite>();
		if (mySprite != null) {
			mySpriteColor = mySprite.color;
		}

		spritesColor = new Color[sprites.Length];
		for (int i = 0; i < sprites.Length; i++) {
			spritesColor[i] = sprites[i].color;
		}
		uiItem = GetComponent<tk2dUIItem>();
		// Falls back to a child UI item; one of the two must exist for the subscriptions below.
		if (uiItem == null) {
			uiItem = GetComponentInChildren<tk2dUIItem>();
		}

		uiItem.OnDown += Press;
		uiItem.OnUp += Release;
	}

	void Press() {
		if (mySprite != null) {
			mySprite.color = Color.white;
		}
		foreach (tk2dSprite sprite in sprites) {
	    	sprite.color = Color.white;
		}
	}

	void Release() {
		if (mySprite != null) {
			mySprite.color = mySpriteColor;
		}
		for (int i = 0; i < sprites.Length; i++) {
	    	sprites[i].color = spritesColor[i];
		}
	}
}
