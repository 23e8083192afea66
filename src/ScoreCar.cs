/*
 * Submits the race result once: on the first frame after GUIManager flags game over, it has
 * CarVisuals compute the score and hands the drift values to ScoreManager.
 */
using UnityEngine;

public class ScoreCar : MonoBehaviour {


    bool once;

	// Use this for initialization
	void Start () {
	
	}

    private void UpdateScore()
    {
        GetComponent<CarVisuals>().CalculateScore();

        ScoreManager.Instance.bestSingleDrift = GetComponent<CarVisuals>().bestDrift;
        ScoreManager.Instance.totalDrift = (int)GetComponent<CarVisuals>().Totalscore;
        ScoreManager.Instance.UpdateScore();
        
    }
	
	// Update is called once per frame
	void Update () 
    {

        if (GUIManager.Instance.gameOverFlag && !once)
        {
            UpdateScore();
            once = true;
        }
	
	}
}
