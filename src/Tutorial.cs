/*
 * Steps through the tutorial pages one mouse release at a time, starting again from the first page
 * each time it is enabled.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {

	public GameObject[] objTutorials;

	int index;

	void OnEnable () {
		foreach(GameObject gobj in objTutorials)
		{
			gobj.SetActive(false);
		}

		index = 0;
		objTutorials [index].SetActive (true);

	}
	
	void Update () {

		if (Input.GetMouseButtonUp (0)) {

			// Closing the last page stores TutorialCount 1, which Game checks to skip the
			// tutorial, and then starts the game.
			if(index == objTutorials.Length-1)
			{
				gameObject.SetActive(false);

				PlayerPrefs.SetInt("TutorialCount",1);

				GameManager.instance.StartGame();
			}
			else{
				objTutorials[index].SetActive(false);
				
				index ++;
				
				objTutorials[index].SetActive (true);
			}
		}
	}
}
