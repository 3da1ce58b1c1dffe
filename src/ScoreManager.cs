using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Advertisements;
using Newtonsoft.Json;

/// <summary>
/// Keeps the score for a match, saves local high scores, shows ads on death and can sync with the
/// backend.
/// </summary>
public class ScoreManager : MonoBehaviour
{
    // Backend URLs
    private static string VERSION_ID = "1";
    // Set by the environment variable SCORES_URL, so that a run can point it at its own backend
    private static string BASE_URL = Environment.GetEnvironmentVariable("SCORES_URL") ?? "https://scores.example/games/";
    private static string GAME_ID = "1";
    private static string FETCH_VERSION_URL = BASE_URL + GAME_ID + "/latest_version";
    /// <summary>
    /// Built once from the constants when the class loads, e.g. BASE_URL +
    /// "1/versions/1/highscores".
    /// </summary>
    private static string HIGHSCORE_SCORE_URL = BASE_URL + GAME_ID + "/versions/" + VERSION_ID + "/highscores";

    // How often the player will see an ad (every 3 deaths)
	private static int AD_DEATH_FREQUENCY = 3;

    // Objects to get a reference to
    public GameObject world;
    public GameObject canvas;
    public GameObject scorePopUp;
    /// <summary>
    /// Static, so the list outlives a scene reload and UIManager reads it directly; Start replaces
    /// it with the saved copy when one exists.
    /// </summary>
    public static List<Score> scoreList = new List<Score>();

    // Timer used to access current progression of the game
    private float startTime;

    // World is shrunk overtime and spawn points are moved away from center of world to make the game harder
    // The rotation score multiplier will overtime get larger and thus reward the player more points down the line
    public Dictionary<string, int> rewardScores;

    // Each item individually can yield individual points when collected
    private float currentScore;
    private float time;

    // Used to determine when to show ads
    private bool gameOver = false;

    /// <summary>
    /// The match clock starts in Awake, which runs before any Start, so no setup in Start is
    /// counted as play time.
    /// </summary>
    void Awake()
    {
        // Records start time for current Match
        startTime = Time.time;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Maps each interactive gameObject to their respected score value
        rewardScores = new Dictionary<string, int>();
        rewardScores.Add("Poop", 500);
        rewardScores.Add("PickUp", 1000);
        // Add throws on a duplicate key, so each tag may appear only once.
        rewardScores.Add("Fissure", 2000);

        // Retrieves and deserializes High Score scheme
        if (PlayerPrefs.HasKey("scores"))
        {
            Debug.Log(PlayerPrefs.GetString("scores"));
            Debug.Log(PlayerPrefs.HasKey("scores"));
            // Replaces the whole static list with the saved list, so entries added earlier and
            // never saved are dropped.
            scoreList = JsonConvert.DeserializeObject<List<Score>>(PlayerPrefs.GetString("scores"));
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Recalculates current score when new match begins
        if (!gameOver)
		{
			// Only runs before GameOver, so the score stops growing once gameOver is set.
			CalculateScore();

			// Updates displayed score each frame
			canvas.GetComponent<UIManager>().changeScore(currentScore);
		}
    }

    /// <summary>
    /// Takes into account a multiplier obtained and then adds to score value for a factor of time
    /// </summary>
    private void CalculateScore()
    {
        // Time elapsed since the start time
		time = Time.time - startTime;

        // To speed up how fast score is added
        int delay = 10;

        // Scale is considered the current rotation score multiplier based on how large the world is currently
        float scale = world.transform.localScale.x;

        // points are added overtime (elapsed time, times this frame's deltaTime) and divided by multiplier to account for rotation difficulty (scale)
        currentScore += time / scale / delay * Time.deltaTime;
	}

    /// <summary>
    /// Takes into account different item scores and adds to current score
    /// </summary>
    /// <param name="collideWith">Type of object the player collided with in order to add to the score</param>
    public void CalculateItemScore(string collideWith)
    {
        // Only objects that have a reward score add to the current score
        if (rewardScores.ContainsKey(collideWith))
        {
            // Tags with no entry, e.g. anything other than "Poop", "PickUp" or "Fissure", add
            // nothing and show no popup.
            int itemScore = rewardScores[collideWith];

            // Adds item score to current score
            currentScore += itemScore;

            // Rounds score value in order to display as int
            currentScore = Mathf.Round(currentScore);

            // Displays popup text (+Score) next to character
            PopUpScore(collideWith, itemScore);
        }
    }

    /// <summary>
    /// Callback invoked when player dies. Updates high score with latest score and generates/sets a name with the latest score
    /// </summary>
    public void GameOver()
    {
        // Set first so that Update stops adding time-based points after death.
        gameOver = true;
		// Play time in seconds, rounded to two decimals; it is stored with the score and turned
		// into mm:ss for the high score table.
		float difference = (float)Math.Round(Time.time - startTime, 2);
		// One last time-based step so the final score includes the points for this frame.
		CalculateScore();

		// The same rounded value is passed to DisplayGameOver, so the saved score and the shown
		// score agree.
		Score latestScore = AddHighScore(Mathf.Round(currentScore), difference);

        // Display game over UI
        canvas.GetComponent<UIManager>().DisplayGameOver(Mathf.Round(currentScore));

        // Play ads after every X amount of deaths
        if (PlayerPrefs.GetInt("DeathCount") % AD_DEATH_FREQUENCY == 0 || PlayerPrefs.GetInt("DeathCount") == 0)
        {
            Advertisement.Show();
        }
        // Counted after the check, so the first death and every third after it shows an ad
        PlayerPrefs.SetInt("DeathCount", PlayerPrefs.GetInt("DeathCount") + 1);

        // Updates high score UI with latest scores
        canvas.GetComponent<UIManager>().UpdateHighScores(currentScore, GeneratePlayTime(difference));

        // Pushes the score to the backend, which then shows the backend's high scores
        StartCoroutine(PushScore(latestScore, difference));
    }

    /// <summary>
    /// Add a new high score into the local highscore list
    /// </summary>
    /// <param name="finalScore">New high score to check against the rest of the high scores for its augmentation into the list</param>
    /// <param name="playTime">Total play time for current match/trial</param>     
    /// <returns>The newly added score</returns>   
    public static Score AddHighScore(float finalScore, float playTime)
    {
        // The name saved at name entry, else the first 3 letters of device unique id capitalized
        var playerName = PlayerPrefs.HasKey("PlayerName") ? PlayerPrefs.GetString("PlayerName")
            : SystemInfo.deviceUniqueIdentifier.Substring(0, 3).ToUpper();

        // Create new score with passed in parameters
        Score latestScore = new Score(finalScore, playTime, playerName, SystemInfo.deviceUniqueIdentifier);

        // Adds latest score and time to end of high score list
        scoreList.Add(latestScore);

        // Serializes score list and sets to local prefs data to retrieve next time running game
        string scorePayload = JsonConvert.SerializeObject(scoreList);
        // Saved before sorting, so the stored JSON keeps the order in which scores were added, and
        // the sort below only affects the list in memory.
        PlayerPrefs.SetString("scores", scorePayload);

        // High scores are sorted by scores in decreasing order
        scoreList.Sort(delegate(Score x, Score y)
        {
            // Arguments are swapped, y against x, which sorts from highest to lowest.
            return y.GetScore().CompareTo(x.GetScore());
        });

        return latestScore;
	}

    /// <summary>
    /// Post player's scores when they died. After the score is successfully PUSHED, then the next highscore should retrieved using the RetrieveScore Coroutine
    /// </summary>
    /// <param name="latestScore">Current score right before match ends</param>
    /// <param name="difference">The time elapsed by the current match difficulty</param>
    /// <returns></returns>
    IEnumerator PushScore(Score latestScore, float difference)
    {
        // Prepare a request to make sure that the latest score was submitted to the correct API version
        UnityWebRequest versionRequest = UnityWebRequest.Get(FETCH_VERSION_URL);
        // Only isNetworkError is checked below, so an HTTP error reply still reaches the JSON
        // parse.
        yield return versionRequest.Send();

        // Returns unsuccessful request, log error
        if (versionRequest.isNetworkError)
        {
            Debug.Log(versionRequest.error);
        }
        else
        {
            // Parse result from version request
			Dictionary<string, string> result = JsonConvert.DeserializeObject<Dictionary<string, string>>
                (versionRequest.downloadHandler.text);

            // Compares the version id retrieved from the backed with the current version ID
            if (result["version_id"] == VERSION_ID)
            {
                // Used cached latestScore value locally to avoid another request to the backend
                // Parse latestScore value into a JSON string
                string scorePayload = JsonConvert.SerializeObject(latestScore);

                // Prepare a post request to push the latest score to the backend
                UnityWebRequest request = new UnityWebRequest(HIGHSCORE_SCORE_URL, "POST");

                // Encoding the raw request with UTF-8
                byte[] bodyRaw = Encoding.UTF8.GetBytes(scorePayload);
                // UploadHandlerRaw sends these UTF-8 bytes unchanged, and the header below marks
                // them as JSON.
                request.uploadHandler = new UploadHandlerRaw(bodyRaw);
                request.downloadHandler = new DownloadHandlerBuffer();
                request.SetRequestHeader("Content-Type", "application/json");
                yield return request.Send();


                // Returns unsuccessful request, log error
                if (request.isNetworkError)
                {
                    Debug.Log(request.error);
                }
                else
                {
                    // After score is pushed, retrieve updated high scores from backend
                    StartCoroutine(RetrieveScore(difference));
                }
            }
            else
            {
                Debug.Log("ERROR, VERSION DOES NOT MATCH!");
            }
        }
    }

    /// <summary>
    /// Retrieve high score and play time for the match
    /// </summary>
    /// <param name="difference">The time elapsed by the current match difficulty</param>
    /// <returns></returns>
    IEnumerator RetrieveScore(float difference)
    {
        // Request backend for the list of high scores
        UnityWebRequest scoreRequest = UnityWebRequest.Get(HIGHSCORE_SCORE_URL);
        yield return scoreRequest.Send();

        // Returns unsuccessful request, log error
        if (scoreRequest.isNetworkError)
        {
            Debug.Log(scoreRequest.error);
        }
        else
        {
            // Add scores from backend to local list
            scoreList = JsonConvert.DeserializeObject<List<Score>>(scoreRequest.downloadHandler.text);

            // High scores are sorted by scores in decreasing order
            scoreList.Sort(delegate(Score x, Score y)
            {
                return y.GetScore().CompareTo(x.GetScore());
            });

            // Updates high score UI with latest scores
            canvas.GetComponent<UIManager>().UpdateHighScores(currentScore, GeneratePlayTime(difference));
        }
    }

    /// <summary>
    /// Calls method to display genereated score value
    /// </summary>
    /// <param name="collideWith">The type of object the player collided with</param>
    /// <param name="itemScore">The score value to be displayed</param>
    private void PopUpScore(string collideWith, int itemScore)
    {
        scorePopUp.GetComponent<PopUpManager>().DisplayPopUp(collideWith, itemScore);
    }

    /// <summary>
    /// Displaye play time of a snapshot of the current match
    /// </summary>
    /// <param name="difference">The time elapsed by the current match difficulty</param>
    /// <returns>The formatted play time string</returns>
    public static string GeneratePlayTime(float difference)
    {
        // Divide difference in seconds by 60 to get a minute value
        int minutes = (int)(difference / 60);

        // Remainder of the minutes from divison are the seconds
        int seconds = (int)(difference % 60f);

        // 2 digit format for both seconds and minutes
        string playTimeText = string.Format("{0:D2}:{1:D2}", minutes, seconds);

        return playTimeText;
    }
}
