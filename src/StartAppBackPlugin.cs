/*
 * Loads a StartApp ad at start and quits on an Escape release unless StartAppWrapper.onBackPressed
 * returns true.
 */
using UnityEngine;
using StartApp;

public class StartAppBackPlugin : MonoBehaviour {

	void Start () {
		StartAppWrapper.loadAd();
	}

	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (!StartAppWrapper.onBackPressed(gameObject.name))
			{
				exit();
			}
		}
	}

	private void exit(){
		Application.Quit();
	}
}
