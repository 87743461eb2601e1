/*
 * Sets a level button's sprite from PlayerPrefs each time it is enabled, choosing the clear,
 * locked or available image from Resources.
 */
using UnityEngine;
using UnityEngine.UI;

public class Level: MonoBehaviour {

	const string LOCKSTR = "ISLOCKED";
	const string CLEARSTR = "ISCLEAR";

	public int LevelIndex;
	public Image imageView;
	public bool isLocked;
	public bool isCleared;

	string LEVEL_NAME;

	
	void OnEnable () {

		LEVEL_NAME = "Level"+LevelIndex.ToString();

		isLocked = false;

		// Level 1 is always unlocked. Any other level counts as locked unless its key, such as
		// Level3ISLOCKED, holds a value other than the default 1.
		if(LevelIndex != 1)
		{
			if(PlayerPrefs.GetInt(LEVEL_NAME+LOCKSTR,1) == 1)
			{
				isLocked = true;
			}
			else
			{
				isLocked = false;
			}
		}

		if(PlayerPrefs.GetInt(LEVEL_NAME+CLEARSTR,0) == 0)
		{
			isCleared = false;
		}
		else
		{
			isCleared = true;
		}

		imageView = GetComponent<Image>();

		// A cleared level shows the clear sprite even when it is also locked.
		if(isCleared)
		{
			imageView.sprite = Resources.Load<Sprite>("Buttons/level_clear");
		}
		else if(isLocked)
		{
			imageView.sprite = Resources.Load<Sprite>("Buttons/level_locked");
		}
		else
		{
			imageView.sprite = Resources.Load<Sprite>("Buttons/level_avail");
		}


	}
}
