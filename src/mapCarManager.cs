/*
 * Runs the car and map selection menus and keeps one instance alive across scene loads. Start
 * hides the panels, reads each car's unlock state from PlayerPrefs, and resumes a race with the
 * stored map and car when "ppVal" is 1. The buttons move carNo through five showcase cars, unlock
 * cars with coins and save the result, pay 50 coins for a test drive, and switch between two maps.
 * onStartRace then builds the chosen car, shows the race or test map, and points the camera at the
 * car.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.UI;
public class mapCarManager : MonoBehaviour {

	public GameObject mapTestDrive;
	/// <summary>
	/// Awake sets this, so the most recently woken instance replaces any earlier one.
	/// </summary>
	public static mapCarManager instance { get; private set; }
	public GameObject map_port;
	public GameObject map_Carselection;
	public GameObject[] cars;
	public GameObject map1;
	public GameObject map2;
	public GameObject manager;
	/// <summary>
	/// Holds 0 until a map is picked, then 1 or 2 for map1 or map2.
	/// </summary>
	public int mapvalue;
	public int carValue;
	private int ppMapVal;
	private int ppCarVal;
	private int ppVal;
	public GameObject[] carsShowCase;
	/// <summary>
	/// A value of 1 means unlocked, which shows the next button instead of the unlock button.
	/// </summary>
	public int[] carsLocked;
	public int carNo;
	public bool testDrive;
	public Text totalCoins;
	public GameObject notEnoghCoins;
	public GameObject skidMarks;
	public Vector3 startPosCars;
	public GameObject currCar;
	public GameObject unlockButton;
	public GameObject nextButton;
	public Text price;
	void Awake()
	{
		instance = this;
		DontDestroyOnLoad( this );
	}
	void Start () {
		notEnoghCoins.SetActive( false );
		Invoke( "NotEnoghCoinsDeactivate", 3f );
		map_port.SetActive( false );
		startPosCars = cars[0].transform.position;
		map_Carselection.SetActive( false );
		// The loop starts at 1, so entry 0 keeps its inspector value, and every other entry falls
		// back to its inspector value when no key is stored.
		for( int i = 1; i < carsLocked.Length; i++ )
			carsLocked[i] = PlayerPrefs.GetInt( "carsLock" + i, carsLocked[i] );
		carsShowCase[0].SetActive(true);
		for( int i = 1; i < carsShowCase.Length; i++ )
			carsShowCase[i].SetActive( false );
		map1.SetActive(false);
		map2.SetActive(false);
		mapvalue = 0;
		carNo = 0;
	//call load game//
		Debug.Log( "Map : " + PlayerPrefs.GetInt( "ppMapVal" ) );
		Debug.Log( "Car : " + PlayerPrefs.GetInt( "ppCarVal" ) );
		Debug.Log( "PP_vap : " + PlayerPrefs.GetInt( "ppVal" ) );
		if( PlayerPrefs.GetInt( "ppVal" ) == 1 )
		{
			// The flag is cleared before resuming, so a later Start without the flag opens the
			// normal menu.
			PlayerPrefs.SetInt( "ppVal", 0 );//very importent don't remove//
			Debug.Log( "Game Restart" );
			mapvalue = PlayerPrefs.GetInt( "ppMapVal" );
			carNo = PlayerPrefs.GetInt( "ppCarVal" );
			GUIManager.Instance.StartLevel();//calling another script
			carCam();//calling another script//
			Debug.Log( "Car " + carNo + " Map " + mapvalue);
		GameManager.Instance.mainstate = GameManager.MainStates.GAME;//any State//
		}
		CarShowCaseUpdate();
	}
	
	// Update is called once per frame
	void Update () {
		if( testDrive )
			skidMarks.SetActive(false);
		else
			skidMarks.SetActive(true);
	}
	public void TestDrive(){
		// The check is strictly greater than, so a player with exactly 50 coins is refused.
		if( ScoreManager.Instance.totalCoins > 50 )
		{
			testDrive = true;
			ScoreManager.Instance.totalCoins -= 50;
			totalCoins.text = "" + ScoreManager.Instance.totalCoins;
            PlayerPrefs.SetInt("totalCoins", ScoreManager.Instance.totalCoins);
            mapTestDrive.SetActive(true);
			GUIManager.Instance.StartLevel();//calling another script
			map_Carselection.SetActive(false);
		}
		else
		{
			notEnoghCoins.SetActive(true);
			Invoke("NotEnoghCoinsDeactivate", 3f);
		}
	}
	public void TestDriveBack()
	{
		// Unity delays Destroy until the end of the frame, so the SetActive call below still acts
		// on the object.
		Destroy( currCar );
		currCar.SetActive(false);
		mapTestDrive.SetActive( false );
		map_Carselection.SetActive( true );
		testDrive = false;
	}

	public void onPlayGame()
	{
		map_port.SetActive(false);
		map_Carselection.SetActive( true );
	}
	public void UnlockCar()
	{
		// Each branch checks that the coins are strictly greater than the price, so 2500 coins
		// cannot buy car 1. Car 0 has no branch and nothing is bought for it. Each key matches the
		// "carsLock"+i key that Start reads.
		if( carNo == 1 )
		{
			if( ScoreManager.Instance.totalCoins > 2500 )
			{
				carsLocked[1] = 1;
				ScoreManager.Instance.totalCoins -= 2500;
				PlayerPrefs.SetInt( "totalCoins", ScoreManager.Instance.totalCoins );
				PlayerPrefs.SetInt( "carsLock1", carsLocked[1] );
			}
			else
			{
				notEnoghCoins.SetActive( true );
				Invoke("NotEnoghCoinsDeactivate", 3f);
			}
		}
		else if( carNo == 2 )
		{
			if( ScoreManager.Instance.totalCoins > 10000 )
			{
				carsLocked[2] = 1;
				ScoreManager.Instance.totalCoins -= 10000;
				PlayerPrefs.SetInt( "totalCoins", ScoreManager.Instance.totalCoins );
				PlayerPrefs.SetInt( "carsLock2", carsLocked[2] );
			}
			else
			{
				notEnoghCoins.SetActive( true );
				Invoke("NotEnoghCoinsDeactivate", 3f);
			}
		}
		else if( carNo == 3 )
		{
			if( ScoreManager.Instance.totalCoins > 17500 )
			{
				carsLocked[3] = 1;
				ScoreManager.Instance.totalCoins -= 17500;
				PlayerPrefs.SetInt( "totalCoins", ScoreManager.Instance.totalCoins );
				PlayerPrefs.SetInt( "carsLock3", carsLocked[3] );
			}
			else
			{
				notEnoghCoins.SetActive( true );
				Invoke("NotEnoghCoinsDeactivate", 3f);
			}
		}
		else if( carNo == 4 )
		{
			if( ScoreManager.Instance.totalCoins > 25000 )
			{
				carsLocked[4] = 1;
				ScoreManager.Instance.totalCoins -= 25000;
				PlayerPrefs.SetInt( "totalCoins", ScoreManager.Instance.totalCoins );
				PlayerPrefs.SetInt( "carsLock4", carsLocked[4] );
			}
			else
			{
				notEnoghCoins.SetActive( true );
				Invoke("NotEnoghCoinsDeactivate", 3f);
			}
		}
		// The refresh swaps the unlock button for the next button once a purchase succeeds, and
		// Save writes the coin and lock values to storage.
		CarShowCaseUpdate();
		PlayerPrefs.Save();
	}
	void NotEnoghCoinsDeactivate()
	{
		notEnoghCoins.SetActive( false );
	}
	public void carCam()
	{
		// No car is built before the first race, and a test drive's car is destroyed when it ends.
		if( !currCar )
			return;
		// The camera is found by its tag on every call.
		GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CamSmoothFollow>().target = currCar.transform;
	}
	void CarShowCaseUpdate()
	{
		totalCoins.text = "" + ScoreManager.Instance.totalCoins;

		for( int i = 0; i < carsShowCase.Length; i++ )
			carsShowCase[i].SetActive(false);
		// carNo indexes both carsShowCase and carsLocked, so each array needs at least five
		// entries.
		carsShowCase[carNo].SetActive(true);
		if( carsLocked[ carNo ] == 1 )
		{
			nextButton.SetActive(true);
			unlockButton.SetActive(false);
		}
		else
		{
			nextButton.SetActive(false);
			unlockButton.SetActive(true);
			if( carNo == 1 )
				price.text = "2,500";
			else if( carNo == 2 )
				price.text = "10,000";
			else if( carNo == 3 )
				price.text = "17,500";
			else if( carNo == 4 )
				price.text = "25,000";
		}
	}
	public void nextCar()
	{
		carNo++;
		// Wraps the index, for example 4 + 1 = 5 becomes 0.
		carNo %= 5;
		notEnoghCoins.SetActive(false);
		CarShowCaseUpdate();
	}
	public void previousCar()
	{
		carNo--;
		// Wraps the other way, so going back from 0 gives 4.
		if( carNo < 0 )
			carNo = 4;
		CarShowCaseUpdate();
	}
	public void onCarNext()
	{
		mapvalue = 1;
		PlayerPrefs.SetInt( "ppMapVal", mapvalue );
		map1.SetActive(true);
		map2.SetActive(false);
		map_Carselection.SetActive(false);
		carCam();
	}
	public void onStartRace()
	{
		// The car index is stored as "ppCarVal" so that Start can rebuild the same car when it
		// resumes.
		currCar = Instantiate( cars[ carNo ] ) as GameObject;
		currCar.SetActive(true);
		carValue = carNo;
		PlayerPrefs.SetInt( "ppCarVal", carValue );
		if( !testDrive )
		{
			mapTestDrive.SetActive(false);
			map_port.SetActive(true);
		}
		else
		{
			map_port.SetActive(false);
			mapTestDrive.SetActive(true);
		}
		carCam();
		// Sets the clock to normal speed so the race runs even if time was stopped.
		Time.timeScale = 1f;//time//
	}
	public void mapSelectNext()
	{
		// This only toggles between 1 and 2, so it does nothing while mapvalue is still 0, before
		// onCarNext has run.
		if(mapvalue == 1)
		{	map2.SetActive(true);
			map1.SetActive(false);
			mapvalue = 2;
			PlayerPrefs.SetInt( "ppMapVal", mapvalue );
		}
		else if(mapvalue == 2)
		{	map2.SetActive(false);
			map1.SetActive(true);
			mapvalue = 1;
			PlayerPrefs.SetInt( "ppMapVal", mapvalue );
		}
	}
	public void mapSelectPrevious()
	{
		if(mapvalue == 2)
		{	map2.SetActive(false);
			map1.SetActive(true);
			mapvalue = 1;
			PlayerPrefs.SetInt( "ppMapVal", mapvalue );
		}
		else if(mapvalue == 1)
		{	map2.SetActive(true);
			map1.SetActive(false);
			mapvalue = 2;
			PlayerPrefs.SetInt( "ppMapVal", mapvalue );
		}
	}
}
