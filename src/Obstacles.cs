/*
 * Ends a level from the car's trigger and collision events. Entering a "finish" trigger sets
 * isgameComplete and calls levelComplete one second later. Hitting an "obstacle" sets isgameOver,
 * flashes that obstacle's material, stops its animators and calls levelFail one second later. Each
 * flag blocks the other outcome. Both outcomes share one ad per scene load, then swap the HUD for
 * a result panel on Scripts' GameDesign.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using Heyzap;

public class Obstacles : MonoBehaviour
{
	public GameObject Sun;
	Material materialOriginal;
	public Material materialToAssign;
	Texture texture;
	public GameObject Scripts;
	/// <summary>
	/// Static so other scripts can read the outcome; Start clears both flags.
	/// </summary>
	public static bool isgameOver;
	public static bool isgameComplete;
	public List<GameObject> RigidHurdle;
	bool adBool;
	Material mat;
	GameObject objCol;

	private void Start()
	{
		adBool = true;
		print(PlayerPrefs.GetInt("levels"));
		isgameOver = false;
		isgameComplete = false;
	}

	private void Update()
	{
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.tag == "finish" && !isgameOver) 
		{
			isgameComplete = true;
			print ("Complete");
			Invoke ("levelComplete", 1f);
		}	
	}

	void OnCollisionEnter(Collision col) 
	{
		if (col.gameObject.tag == "obstacle" && !isgameComplete) 
		{
			isgameOver = true;
			Invoke ("levelFail", 1f);
			// The first struck obstacle's material is kept so the flashing coroutine can restore it.
			if (materialOriginal == null)
			{
				materialOriginal = col.gameObject.GetComponent<Renderer>().material;
				StartCoroutine(ChangeMat(col));
			}

			// Only when this object is on layer 2 does the struck obstacle get a Rigidbody of mass
			// 10, handing it to physics.
			if (gameObject.layer == 2) 
			{
				col.gameObject.AddComponent<Rigidbody> ();
				col.gameObject.GetComponent<Rigidbody> ().mass = 10;
			}
			// A missing Animator on the object or its parent is ignored: the editor raises
			// MissingComponentException for it, a built player NullReferenceException.
			try 
			{
				col.gameObject.GetComponent<Animator> ().enabled = false;
			}
			catch (MissingComponentException) 
			{
				
			}
			catch (System.NullReferenceException)
			{
			}
			try 
			{
				col.gameObject.GetComponentInParent<Animator> ().enabled = false;
			}
			catch (MissingComponentException) 
			{
			}
			catch (System.NullReferenceException)
			{
			}
		}
	}

	void levelFail()
	{
		if (adBool) 
		{
			// A failed level tries Heyzap first, then Unity Ads, then StartApp. levelComplete
			// tries Unity Ads before Heyzap and falls back to AdsManager's interstitial.
			if (HZInterstitialAd.IsAvailable()) {
				HZInterstitialAd.Show();
			}
			else if (Advertisement.IsReady ()) 
			{
				Advertisement.Show ();
			}
			else 
			{
				AdsManager.Instance.ShowStartApp ();
			}
			adBool = false;
		}
		Scripts.GetComponent<GameDesign>().HUD.SetActive(false);
		Scripts.GetComponent<GameDesign>().GameFailPanel.SetActive(true);
	}


	void levelComplete()
	{
		if (adBool) 
		{
			if (Advertisement.IsReady ()) 
			{
				Advertisement.Show ();
			}
			else if (HZInterstitialAd.IsAvailable()) {
				HZInterstitialAd.Show();
			}
			else 
			{
				AdsManager.Instance.ShowInterstitial ();
			}
			adBool = false;
		}
		Scripts.GetComponent<GameDesign>().HUD.SetActive(false);
		Scripts.GetComponent<GameDesign>().GameCompletePanel.SetActive(true);
		GetComponent<RCCCarControllerV2>().MissionFail();
		// Saved progress only grows or stays. With Level 4 and saved 2, 2 < 5, so 4 is stored;
		// with saved 6, 6 < 5 fails and nothing changes.
		if (PlayerPrefs.GetInt("levels") < MenuUserInterface.Level + 1) {
			PlayerPrefs.SetInt("levels", MenuUserInterface.Level);
		}
	}

	/// <summary>
	/// Swaps the two materials every 0.25 s, so one full flash takes 0.5 s. It loops for as long as
	/// this component keeps running coroutines.
	/// </summary>
	IEnumerator ChangeMat(Collision col)
	{
		while(true)
		{
			yield return new WaitForSeconds(0.25f);
			col.gameObject.GetComponent<Renderer>().material = materialToAssign;
			yield return new WaitForSeconds(0.25f);
			col.gameObject.GetComponent<Renderer>().material = materialOriginal;
		}
	}

}
