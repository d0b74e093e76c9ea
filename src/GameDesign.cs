using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Gameplay scene controller: the HUD and result panels, and the way back to the level selection.
/// </summary>
public class GameDesign : MonoBehaviour
{
	public static bool isnext;
	public GameObject HUD, GameFailPanel, GameCompletePanel;

	/// <summary>
	/// The completed level's button: the menu opens on the levels panel.
	/// </summary>
	public void Next()
	{
		isnext = true;
		SceneManager.LoadSceneAsync("MainMenu");
	}
}
