/*
 * Shows and saves race results. ScoreCar fills in bestSingleDrift and totalDrift, and GUIManager
 * sets timeTaken. UpdateScore then derives the score and coins, merges the race into the all-time
 * records, fills every label and saves the records. Start reloads the saved records, and
 * GetTimeString formats seconds as mm:ss for both the results and the live race clock.
 */
using UnityEngine;
using UnityEngine.UI;
 

public class ScoreManager : MonoBehaviour {

    private static ScoreManager instance;

    public int bestSingleDrift;
    public int totalDrift;
    public int timeTaken;
    public int totalScore;

    public int bestSingleDriftAllTime;
    public int totalDriftAllTime;
    public int timeTakenAllTime;
    public int totalScoreAllTime;

    public int coinsGained;
    public int totalCoins;

    public Text uibestSingleDrift;
    public Text uitotalDrift;
    public Text uitimeTaken;
    public Text uitotalScore;

    public Text uibestSingleDriftAllTime;
    public Text uitotalDriftAllTime;
    public Text uitimeTakenAllTime;
    public Text uitotalScoreAllTime;

    public Text uicoinsGained;
    public Text uitotalCoins;

    public Text Rank;
    private string timeString;


    public static ScoreManager Instance{
        get {
            return instance;
        }
    }
	
	void Awake()
    {
        instance = this;
	}
	
	// Use this for initialization
    void Start()
    {
        // A saved key overrides the field, whose current value only serves as the default when the
        // key is absent.
        bestSingleDriftAllTime = PlayerPrefs.GetInt("bestSingleDriftAllTime", bestSingleDriftAllTime);
        totalDriftAllTime = PlayerPrefs.GetInt("totalDriftAllTime", totalDriftAllTime);
        timeTakenAllTime = PlayerPrefs.GetInt("timeTakenAllTime", timeTakenAllTime);
        totalScoreAllTime = PlayerPrefs.GetInt("totalScoreAllTime", totalScoreAllTime);
        totalCoins = PlayerPrefs.GetInt("totalCoins", totalCoins);
    }

    /// <summary>
    /// Pads minutes and seconds to two digits each, and minutes above 99 stay wider. Example: 125
    /// gives 02:05, and 600 gives 10:00.
    /// </summary>
    public string GetTimeString(int timeTkn)
    {
        int minutes = timeTkn / 60; //Divide the guiTime by sixty to get the minutes.
        int seconds = timeTkn % 60; //Use the euclidean division for the seconds.

        // update the label value
        if (seconds < 10 && minutes < 10)
        {
            timeString = "0" + minutes.ToString() + ":" + "0" + seconds.ToString();
        }
        else if (seconds > 9 && minutes < 10)
        {
            timeString = "0" + minutes.ToString() + ":" + seconds.ToString();
        }
        else if (seconds < 10 && minutes > 9)
        {
            timeString = minutes.ToString() + ":" + "0" + seconds.ToString();
        }
        else
        {
            timeString = minutes.ToString() + ":" + seconds.ToString();
        }


        return timeString;
    }

    public void UpdateScore()
    {
        uibestSingleDrift.text = bestSingleDrift.ToString();
        uitotalDrift.text = totalDrift.ToString();
        uitimeTaken.text = GetTimeString(timeTaken);
        // Integer division throughout. Example: 5000 drift in 90 seconds gives 50000 / 90 = 555,
        // and then 555 / 50 = 11 coins.
        totalScore = (totalDrift * 10) / timeTaken;
        if (totalScore < 0)
        {
            totalScore = 0;
        }
        uitotalScore.text = totalScore.ToString();

        coinsGained = totalScore / 50;

        totalCoins += coinsGained;

        if (bestSingleDrift > bestSingleDriftAllTime)
        {
            bestSingleDriftAllTime = bestSingleDrift;
        }

        if (totalDrift > totalDriftAllTime)
        {
            totalDriftAllTime = totalDrift;
        }

        // Shorter time is the record; a stored 0 means none yet and is replaced by this race's
        // time below.
        if (timeTaken < timeTakenAllTime)
        {
            timeTakenAllTime = timeTaken;
        }

        if (totalScore > totalScoreAllTime)
        {
            totalScoreAllTime = totalScore;
        }

        if (timeTakenAllTime == 0)
        {
            timeTakenAllTime = timeTaken;
        }

        uibestSingleDriftAllTime.text = bestSingleDriftAllTime.ToString();
        uitotalDriftAllTime.text = totalDriftAllTime.ToString();
        uitimeTakenAllTime.text = GetTimeString(timeTakenAllTime);
        uitotalScoreAllTime.text = totalScoreAllTime.ToString();

        uicoinsGained.text = coinsGained.ToString();
        uitotalCoins.text = totalCoins.ToString();

        // Rank comes from this race's totalDrift, not the all-time value; the thresholds are
        // checked from highest down.
        if (totalDrift > 100000)
        {
            Rank.text = string.Format("Drift King");
        }
        else if (totalDrift > 50000)
        {
            Rank.text = string.Format("Pro");
        }
        else if (totalDrift > 25000)
        {
            Rank.text = string.Format("Semi Pro");
        }
        else 
        {
            Rank.text = string.Format("Amature");
        }


        // Saved after every race, so the coin total persists even without a new record.
        SaveScore();
    }


    public void SaveScore()
    {
        PlayerPrefs.SetInt("bestSingleDriftAllTime", bestSingleDriftAllTime);
        PlayerPrefs.SetInt("totalDriftAllTime", totalDriftAllTime);
        PlayerPrefs.SetInt("timeTakenAllTime", timeTakenAllTime);
        PlayerPrefs.SetInt("totalScoreAllTime", totalScoreAllTime);
        PlayerPrefs.SetInt("totalCoins", totalCoins);
        // Writes the values to disk now instead of waiting for the application to quit.
        PlayerPrefs.Save();
    }

	
	// Update is called once per frame
	void Update () 
    {
      
	
	}
}
