using UnityEngine;

public class GLGameplayBtnEvents : MonoBehaviour 
{
	// Holds the result labels; inactive during play.
	public GameObject gameOverPanel;
	
	void GameOver()
	{
		gameOverPanel.SetActiveRecursively(true);
	}
}
