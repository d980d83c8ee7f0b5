/*
 * Keyboard shortcuts on the GameManager: P clears the game, Z, X, C and V set speed 0.5, 1, 2 and
 * 4, and Space calls GamePause.
 */
using UnityEngine;

public class Teeeeeeeeest : MonoBehaviour {
    private GameManager gm;
	// Use this for initialization
	void Start () {
        gm = GameManager.GetInstance();
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.P))
        {
            gm.GameClear();
        }
        if (Input.GetKeyDown(KeyCode.Z))
        {
            gm.SetGameSpeed(0.5f);
        }
        if (Input.GetKeyDown(KeyCode.X))
        {
            gm.SetGameSpeed(1f);
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            gm.SetGameSpeed(2f);
        }
        if (Input.GetKeyDown(KeyCode.V))
        {
            gm.SetGameSpeed(4f);
        }
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Passes whether the game is currently playing, so the argument follows the game's
            // state.
            gm.GamePause(gm.IsGamePlaying());
        }
    }
}
