/*
 * Runs a level's match flow: start on click, pause, win or lose, and for the Survival type a loop
 * of timed enemy waves. State lives in currentGameState plus the enemiesLeft and Wave counters. In
 * Single mode enemiesLeft counts down to a win, while in Survival it counts kills and enemyList
 * tracks the living wave. A Survival wave goes StartNextWave, then TimeExpired spawning Wave
 * enemies, then DecreaseEnemiesCount and IterateGame emptying enemyList, then the wave-completed
 * panel, which hides itself and calls StartNextWave again. Game over fades the HUD, shows a result
 * panel and finally sets Time.timeScale to 0.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public class Gameplay : MonoBehaviour
{
    private Multiplayer _multiplayer;
    private Spawn _spawn;
    private Ads _ads;
    private TimeController _time;

	public GameTyoe GameType;

    public enum GameState
    {
        Playing,
        Paused,
        GameOver,
        None,
    }

    public enum GameTyoe
    {
        Single,
        Survival,
    }

	/// <summary>
	/// Countdown length passed to TimeController.StartTimer before each Survival wave spawns.
	/// </summary>
	public int SurvivalTimerMax = 4;

    /// <summary>
    /// Living enemies of the current Survival wave; SpawnEnemies adds to it, IterateGame removes
    /// from it, and an empty list ends the wave.
    /// </summary>
    [SerializeField]
    public List<EnemyAI> enemyList = new List<EnemyAI>();

	/// <summary>
	/// Starts at None so Update waits for a first click; Awake skips that wait when a Multiplayer
	/// object exists.
	/// </summary>
	[HideInInspector]
	public GameState currentGameState = GameState.None;
    
	public AudioClip WinSound;
	public AudioClip LoseSound;
	public CanvasGroup ingamePanel;
	public CanvasGroup winPanel;
	public CanvasGroup losePanel;
	public CanvasGroup pausePanel;
    public CanvasGroup loadingPanel;
    public CanvasGroup shopPanel;
    public CanvasGroup survivalWaveCompletedPanel;
 
	public UnityEngine.UI.Text startText;

    public UnityEngine.UI.Text enemyCounterText;

    public GameObject SurvivalStartGroup;
    public UnityEngine.UI.Text SurvivalWaveText;
    public UnityEngine.UI.Text SurvivalStatsText;
    public UnityEngine.UI.Text SurvivalStatsRecord;

    public UnityEngine.UI.Text TimerText;

    private void Awake()
    {
        _multiplayer = FindObjectOfType(typeof(Multiplayer)) as Multiplayer;
        _spawn = FindObjectOfType(typeof(Spawn)) as Spawn;
        _time = FindObjectOfType(typeof(TimeController)) as TimeController;

        // With a Multiplayer object present the match starts at once; otherwise time is frozen
        // until the start click in Update calls StartGame.
        if (_multiplayer != null)
        {
            StartGame();
        }
        else
        {
            Time.timeScale = 0.0f;
            // For Single mode the starting count is every EnemyAI already in the scene, e.g. 5
            // placed enemies make DecreaseEnemiesCount declare the win on the fifth kill.
            enemiesLeft = FindObjectsOfType<EnemyAI>().Length;
            enemyCounterText.text = enemiesLeft.ToString();
        }
    }

    void Start()
    {
        _ads = FindObjectOfType(typeof(Ads)) as Ads;

        // Writes a key named after the loaded scene; LevelManager.IsLevelCompleted treats any
        // level whose LevelId exists as a PlayerPrefs key as unlocked.
        PlayerPrefs.SetInt(Application.loadedLevelName, 1);
 
		// With a null argument the Survival branch only drops null entries; if enemyList is then
		// empty while Wave is 0, no completed panel is shown and Wave becomes 1, so the first wave
		// has one enemy.
		IterateGame(null);

        if (GameType == GameTyoe.Survival)
        {
            StartNextWave();
        }
    }

	void Update() {
	    
		switch (GameType)
		{
			case GameTyoe.Survival:
				UpdateSurvival();
				break;
		}

		// Only one branch runs per frame, so the Escape press that pauses cannot also unpause in
		// the same frame.
		if(currentGameState == GameState.None && Input.GetMouseButtonDown(0)) {
			StartGame();
		}else if(currentGameState == GameState.Playing  && Input.GetKeyDown(KeyCode.Escape)) {
			SetPaused(true);
		}else if(currentGameState == GameState.Paused  && Input.GetKeyDown(KeyCode.Escape)) {
			SetPaused(false);
		}
	}

    void UpdateSurvival()
    {

    }

    void StartNextWave()
    {
        // Repairs the surviving player tank before the countdown for the next wave begins.
        TankController player = FindObjectOfType(typeof(TankController)) as TankController;
        if (player != null)
        {
            player.RepairTank();
        }

        _time.StartTimer(SurvivalTimerMax, TimeController.TimerOptionsEnum.Decrement);
    }

    public void OnTimeTick(float time)
    {
        // The timer text is hidden once the value reaches 0; invariant culture keeps a decimal
        // point regardless of device locale.
        bool isShows = time > 0;
        TimerText.gameObject.SetActive(isShows);
        if (isShows)
        {
            TimerText.text = time.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public void TimeExpired()
    {
        TimerText.gameObject.SetActive(false);
        SpawnEnemies();
    }

    /// <summary>
    /// With active true, plays the win sound and panel animation and starts WaitingAlpha; with
    /// active false, hides the panel and starts the next wave. The label is written in both cases,
    /// so the hiding call rewrites it with wave 0 while the panel is hidden.
    /// </summary>
    public void SetSurvivalWaveCompleted(int wave = 0, bool active = true)
    {
        survivalWaveCompletedPanel.gameObject.SetActive(active);
        if (active)
        {
            if (WinSound != null)
            {
                audio.PlayOneShot(WinSound);
            }

            survivalWaveCompletedPanel.gameObject.GetComponent<Animation>().Play("show_panel");
            StartCoroutine(WaitingAlpha());
        }
        else
        {
            StartNextWave();
        }

        SurvivalWaveText.text = I2.Loc.ScriptLocalization.Get("Wave") + " " + wave.ToString(System.Globalization.CultureInfo.InvariantCulture) + " <color=orange>" + I2.Loc.ScriptLocalization.Get("Completed") + "</color>";
        // WaitingAlpha reads this flag to decide whether the panel still needs hiding.
        isSurvivalPanelWave = active;
    }

    private bool isSurvivalPanelWave;
    private bool WaitingSurvivalBreakdown = false;
    /// <summary>
    /// After two seconds, hides the panel if it is still marked shown, which calls StartNextWave;
    /// the breakdown flag is cleared just before the check, so only isSurvivalPanelWave decides.
    /// </summary>
    IEnumerator WaitingAlpha()
    {
        WaitingSurvivalBreakdown = true;
        yield return new WaitForSeconds(2.0f);
        WaitingSurvivalBreakdown = false;

        if (isSurvivalPanelWave && !WaitingSurvivalBreakdown)
        {
            SetSurvivalWaveCompleted(0,false);
        }   
    }

	/// <summary>
	/// Prefab pool for Survival spawns; early waves draw only from the first entries and later
	/// entries become reachable as Wave grows.
	/// </summary>
	public List<GameObject> enemyListReference;

    private void IterateGame(EnemyAI enemy)
    {
        switch (GameType)
        {
            case GameTyoe.Survival:

                // Removes every entry equal to the given enemy; Unity's == treats destroyed
                // objects as null, so a null argument also clears destroyed entries.
                enemyList.RemoveAll(item => item == enemy);

                if (enemyList.Count == 0)
                {
                    // Wave 0 means no wave has run yet. Example: Wave is 2, both spawned enemies
                    // die, the panel says Wave 2 completed and Wave becomes 3 for the next spawn.
                    if (Wave != 0)
                    {
                        SetSurvivalWaveCompleted(Wave);
                    }

                    Wave++;
                }

                break;
        }
    }

    private void SpawnEnemies()
    {
        // Spawns exactly Wave enemies, each at a random spawn point.
        for (int i = 0; i < Wave; i++)
        {
            // Integer Random.Range excludes its maximum, so the pool grows one prefab per wave:
            // Wave 1 gives Range(0, 0), which returns 0; Wave 3 picks index 0 or 1; with 4
            // prefabs, Wave 10 clamps to Range(0, 4).
            var prefab = enemyListReference[Random.Range(0, Mathf.Clamp(Wave-1,0,enemyListReference.Count))];
            var target = _spawn.GetRandomSpawn();

            if (prefab != null)
            {
                var result = Instantiate(prefab.gameObject, target.transform.position, target.transform.rotation) as GameObject;
                var item = result.GetComponent<EnemyAI>();
                if (item != null)
                {
                    // Only spawns carrying an EnemyAI join enemyList, so only those can end the
                    // wave.
                    enemyList.Add(item);
                    item.OnSpawn();
                }

            }
        }
    }

	/// <summary>
	/// Ignored after game over; from Playing it pauses, and from Paused or None it calls
	/// SetPaused(false), which sets Playing and time scale 1 without hiding startText.
	/// </summary>
	public void OnPauseClick() {
		if(currentGameState == GameState.GameOver)
			return;
		SetPaused(currentGameState == GameState.Playing);
	}
  
	private void StartGame() {
		currentGameState = GameState.Playing;
		startText.gameObject.SetActive(false);
		// Unfreezes the time that Awake set to 0 for non-multiplayer games.
		Time.timeScale = 1;
		// Music plays only when the music_enabled preference is 1, which is also its default.
		if(GetComponent<AudioSource>() != null && PlayerPrefs.GetInt("music_enabled", 1) == 1)
			GetComponent<AudioSource>().Play();

        if (AndroidGoogleAnalytics.instance != null)
        {
            AndroidGoogleAnalytics.instance.SendEvent("Gameplay", "Start", "Ok");
        }
	}

	public void SetPaused(bool paused) {

        if (AndroidGoogleAnalytics.instance != null)
        {
            AndroidGoogleAnalytics.instance.SendEvent("Gameplay", "Pause", "Ok");
        }

		if(paused) {
			pausePanel.alpha = 1;
			pausePanel.blocksRaycasts = true;

            // In multiplayer the time scale is left untouched, so pausing only shows the panel and
            // stops music.
            if (_multiplayer == null)
            {
                Time.timeScale = 0;
            }

			if(GetComponent<AudioSource>() != null && PlayerPrefs.GetInt("music_enabled", 1) == 1)
				GetComponent<AudioSource>().Pause();

			currentGameState = GameState.Paused;
		}else {
			pausePanel.alpha = 0;
			pausePanel.blocksRaycasts = false;
            if (_multiplayer == null)
            {
                Time.timeScale = 1;
            }

			if(GetComponent<AudioSource>() != null && PlayerPrefs.GetInt("music_enabled", 1) == 1)
				GetComponent<AudioSource>().Play();

			currentGameState = GameState.Playing;
		}
	}

	[HideInInspector]
	public bool WinStatus;

	public void SetGameOver(bool isWin, float afterSeconds) {

		WinStatus = isWin;

        // While already over, a win is ignored but a loss replaces a running or finished win
        // sequence: the win panel is hidden and ShowGameOver restarts with a loss. The string form
        // of StartCoroutine is what lets StopCoroutine find it by name.
        if (currentGameState == GameState.GameOver)
        {
			if(isWin)
				return;
            StopCoroutine("ShowGameOver");
			winPanel.alpha = 0f;
			winPanel.blocksRaycasts = false;
            StartCoroutine("ShowGameOver", isWin);

            if (AndroidGoogleAnalytics.instance != null)
            {
                AndroidGoogleAnalytics.instance.SendEvent("Gameplay", "Game Over", "Ok");
            }
        }
		else { 
			currentGameState = GameState.GameOver;
			StartCoroutine("ShowGameOver", isWin);

            if (isWin)
            {
                if (AndroidGoogleAnalytics.instance != null)
                {
                    AndroidGoogleAnalytics.instance.SendEvent("Gameplay", "Win", "Ok");
                }
            }
		}
	}

	IEnumerator ShowGameOver(bool isWin) {
		// Fades the HUD at 3 alpha per second of scaled time, e.g. from 1 to 0 in about a third of
		// a second, snapping to 0 below 0.05 so the loop ends.
		while(ingamePanel.alpha > 0) {
			ingamePanel.alpha -= 3f * Time.deltaTime;
			if(ingamePanel.alpha <= 0.05f)
				ingamePanel.alpha = 0;
			yield return false;
		}

		yield return new WaitForSeconds(1f);

		if(GetComponent<AudioSource>() != null && PlayerPrefs.GetInt("music_enabled", 1) == 1)
			GetComponent<AudioSource>().Stop();
	
		if(isWin) {
			winPanel.gameObject.GetComponent<Animation>().Play("show_panel");
			winPanel.blocksRaycasts = true;
			PlayerPrefs.SetInt(Application.loadedLevelName,1);
            if (WinSound != null)
            {
                audio.PlayOneShot(WinSound);
            }

		}else {
			losePanel.gameObject.GetComponent<Animation>().Play("show_panel");
			losePanel.blocksRaycasts = true;

            if (LoseSound != null)
            {
                audio.PlayOneShot(LoseSound);
            }
		}

		// Waits for the length of the win panel's show_panel clip before ads or survival stats.
		yield return new WaitForSeconds(winPanel.gameObject.GetComponent<Animation>()["show_panel"].length);

	    switch (GameType)
	    {
		    case GameTyoe.Single:
            if (_ads != null)
                _ads.ShowAds();
		    break;
		    case GameTyoe.Survival:
			SurvivalStartGroup.gameObject.SetActive(true);
			// In Survival enemiesLeft holds the kill tally, so it is shown as the run's score.
			SurvivalStatsText.text = I2.Loc.ScriptLocalization.Get("YourSurvivalStats") +"<color=white> " + enemiesLeft.ToString(System.Globalization.CultureInfo.InvariantCulture) + "</color>";
		   
			int survivalRecord = 0;
			if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("SurvivalRecord"))
				survivalRecord = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("SurvivalRecord");

			// The record is the higher of the stored ObscuredPrefs value and this run; e.g. stored
			// 12 with 15 kills shows 15 and saves it, while 9 kills keeps 12.
			int best = survivalRecord<enemiesLeft?enemiesLeft:survivalRecord;

			if(survivalRecord < enemiesLeft)
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("SurvivalRecord",enemiesLeft);

			SurvivalStatsRecord.text = I2.Loc.ScriptLocalization.Get("YourSurvivalStatsRecord") + "<color=white> "+best.ToString(System.Globalization.CultureInfo.InvariantCulture)+"</color>";
		
			if(WinSound != null)
				audio.PlayOneShot(WinSound);
			
			break;
	    }

        // Freezes the game once the result is fully shown.
        Time.timeScale = 0;

	}

	private int enemiesLeft;
    private int Wave;

	public void SetGameState(GameState newGameState) {
		currentGameState = newGameState;
	}

	public GameState getGameState() {
		return currentGameState;
	}

	public bool isPlaying() {
		return currentGameState == GameState.Playing;
	}

	public bool isEnded() {
		return currentGameState == GameState.GameOver;
	}

    public void DecreaseEnemiesCount(EnemyAI enemy)
    {
        switch (GameType)
        {
            case GameTyoe.Survival:
                // In Survival the counter counts up as kills and the wave ends through
                // IterateGame.
                enemiesLeft++;
                enemyCounterText.text = enemiesLeft.ToString();
                IterateGame(enemy);
                break;

            case GameTyoe.Single:
                // Single mode wins when the count reaches exactly 0.
                enemiesLeft--;
                enemyCounterText.text = enemiesLeft.ToString();
                if (enemiesLeft == 0)
                {
                    SetGameOver(true, 1.5f);
                }
                break;
        }

        
    }
}
