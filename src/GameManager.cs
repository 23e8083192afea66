/*
 * Holds the game-wide screen state in a singleton; GUIManager both writes mainstate and reads it
 * every frame to pick a panel, starting from MENU.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

    private static GameManager instance;

    public enum MainStates{MENU, CARSELECT, MAP, LEVELS, GAME, GAMEOVER, LEVELCOMPLETE, PAUSE, HOWTOPLAY, QUIT}
    public MainStates mainstate;

    public static GameManager Instance{
        get {
            return instance;
        }
    }
	
	void Awake()
    {
        instance = this;
	}
	
	// Use this for initialization
	void Start () 
    {
        mainstate = MainStates.MENU;
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
