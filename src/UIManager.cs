using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

/// <summary>
/// Runs the in-game score text, the game over panel, the top-three high score table and name entry.
/// </summary>
public class UIManager : MonoBehaviour
{

    // Text widget that will output score
    public Text scoreText;

    // Panel that contains the GameOver UI (the restart button) and the score
    // This panel will be displayed after the player dies
    public GameObject gameOverPanel;
    public Text gameOverText;
    public Text playerScoreText;

    // Text widget that displays new high score when the previous high score is passed
    public Text newHighscoreText;

    // Panel that contains the HighScore UI
    // This panel will display after the game over panel
    public GameObject highScoreUI;

    // Container where all high score instances will be stored
    public GameObject highScoreContainer;

    // Loading indicator
    public GameObject loading;

    // Prefab object that will be used to be instantiated in high score container
    public GameObject scoreEntryPrefab;

    // Name Entry UI
    public GameObject nameEntry;
    public Button confirmNameButton;

    // Restart Button Reference for Action Event Listening
    public Button restartButton;

    // Current score of trial
    private float score = 0.0f;

    // Boolean to determine if the latest score has reached the high scores shown
    private bool newHighScore = false;

    // Delay start for rate of text blinking for score update
    private float startDelay = 0f;
    private bool isBlinking = false;

    // Rate of text blinking in seconds
    private float blinkRate = 0.5f;

    /// <summary>
    /// Listeners are added in Awake, so they exist before any Start runs.
    /// </summary>
    private void Awake()
    {
        // Restart Button reference and call to specific method when pressed
        restartButton.onClick.AddListener(RestartOnClick);

        // Save Name Button reference to call and create a player in highscore list
        confirmNameButton.onClick.AddListener(SaveNameOnClick);
    }

    /// <summary>
    /// Updates the score of the current trial play
    /// </summary>
    /// <param name="currentScore">The score at the current snapshot of the trial run</param>
    public void changeScore(float currentScore)
    {
        // The cast drops the fraction, so the score on screen never rounds up.
        scoreText.text = "Score: " + (int)currentScore;
    }

    /// <summary>
    /// Helper method that loads the build scene over again when the restart button is pressed by the user
    /// </summary>
    private void RestartOnClick()
    {
        SceneManager.LoadScene("main");
        // Runs after LoadScene has been called; the scene is replaced at the end of the frame, so
        // this still acts on the current panel.
        gameOverPanel.SetActive(false);
    }

    /// <summary>
    /// This method is called when the game is over
    /// Will deactivate the in game score and replace it with the new UI
    /// </summary>
    public void DisplayGameOver(float currentScore)
    {
        // Disables score while not in game
        scoreText.enabled = false;

        // Set text and activate visible game over panel
        playerScoreText.text = "Score: " + currentScore;
        gameOverPanel.SetActive(true);
    }

    /// <summary>
    /// Updates the high score ui to reflect the top 3 scores achieved so far using score list
    /// </summary>
    /// <param name="currentScore">The score achieved by the player at the point of death</param>
    /// <param name="playTime">The formatted play time string</param>
    public void UpdateHighScores(float currentScore, string playTime)
    {
        // Intialize with ranking of 1
        int rank = 1;

        // Used to store and display users names
        string playerName = null;

        // Whether the current entry is the latest score
        bool latestScore = false;

        // Rows made by an earlier call, such as the local list before the backend's, are replaced
        foreach (Transform row in highScoreContainer.transform)
        {
            Destroy(row.gameObject);
        }

        // Iterate through score list which has been sorted previously in descending order
        foreach (Score s in ScoreManager.scoreList)
        {
            // ONLY TOP 3 RANKS TO BE SHOWN! 3 IS A VARIABLE
            int RANK_SIZE = 3;

            // Stops after three rows; a list of fewer than three simply shows fewer rows.
            if (rank == RANK_SIZE + 1)
            {
                break;
            }

            // Parse time float into string
            string time = ScoreManager.GeneratePlayTime(s.GetPlayTime());

            // Grab name of current iteration score
            playerName = NameCheck(s);

            // Cast highscore value as string
            string highScore = s.GetScore().ToString();

            // If score value is added to list, we know its one of the high scores in the top3 list
            // reached so that we can change display color to stand out

            // Next check is to ensure that when new high score is added, to make sure no new scores with the same score is also highlighted at the top of the high score list
            // If score and playtime are the same then it is the only add that produced this new high score, indicating blinking and special coloring must occur
            if (s.GetScore() == Mathf.Round(currentScore) && time == playTime)
            {
                latestScore = true;
                newHighScore = true;
                // StartBlinking returns early once blinking has begun, so a second match does not
                // start another timer.
                StartBlinking();
            }

            // Adds score entry with all parameters to a instantiated gameobject of scoreentryprefab
            NewScoreEntry(rank + ".", playerName, highScore, latestScore);

            // Add rank by 1 for to iterate through top3 highscore ranks
            rank += 1;

            // Reset latestScore to false and avoid the other scores from being highlighted
            latestScore = false;
        }

        // Turn off loading icon
        loading.SetActive(false);

        // A latest score among the rows shown asks for the player's name first, whose button
        // then shows high scores and restart button
        if (newHighScore)
        {
            PromptNameEntry();
        }
        else
        {
            ShowHighScore();
        }
    }

    /// <summary>
    /// Creates a new score entry by populating a prefab with rank and score.
    /// </summary>
    /// <param name="ranking">Position of the score in the high score list.</param>
    /// <param name="name">Name that represents the score.</param>
    /// <param name="highScore">Total score.</param>
    /// <param name="latestScore">Is this the latest score given by the player when they die.</param>
    /// <returns>The created score entry</returns>
    private GameObject NewScoreEntry(string ranking, string name, string highScore, bool latestScore)
    {
        // Generates prefab, specified with inspector, with the score data in place.
        GameObject entry = Instantiate(scoreEntryPrefab);

        // Sets the scoreEntryPrefab to be placed in highScoreContainer in the canvas scene.
        entry.transform.SetParent(highScoreContainer.transform, false);

        // Parses out the Rank and Score textbox elements and updates the associated values respectively.
        entry.transform.Find("Rank").GetComponent<Text>().text = ranking;
        entry.transform.Find("Score").GetComponent<Text>().text = highScore;

        // Special latest score entry gets special coloring
        if (latestScore)
        {
            // Gold highlight written as 0 to 255 channels divided by 255, since Color takes values
            // from 0 to 1.
            entry.transform.Find("Rank").GetComponent<Text>().color = new Color(254 / 255f, 193 / 255f, 47 / 255f);
            entry.transform.Find("Score").GetComponent<Text>().color = new Color(254 / 255f, 193 / 255f, 47 / 255f);
        }

        return entry;
    }

    /// <summary>
    /// Helper for retrieving the name to show for a score entry
    /// </summary>
    /// <param name="s">An indidividual score instance in the list to retrieve</param>
    /// <returns>The string value of the player name</returns>
    string NameCheck(Score s)
    {
        // Retrieves name from request, otherwise 3 letter representation of the unique device identifier
        string playerName;

        // Only a null name falls back to the device id, so an empty name shows as a blank row.
        if (s.GetName() != null)
        {
            playerName = s.GetName();
        }
        else
        {
            // Throws if the device id is null or shorter than three characters.
            playerName = s.GetUserDevice().Substring(0, 3).ToUpper();
        }

        return playerName;
    }

    /// <summary>
    /// Displays name entry window
    /// </summary>
    private void PromptNameEntry()
    {
        // Loads name entry UI
        nameEntry.SetActive(true);
    }

    /// <summary>
    /// Call made when save name button is pressed
    /// </summary>
    private void SaveNameOnClick()
    {
        // Finds the input text componenet of name box and fetches the currently entered text
        string playerName = nameEntry.transform.Find("InputField").transform.Find("Text").GetComponent<Text>().text.ToUpper();

        // Local player pref set for the provided user name locally
        PlayerPrefs.SetString("PlayerName", playerName);

        // Deactivate name entry ui
        nameEntry.SetActive(false);

        // Displays high score and restart buttons
        ShowHighScore();
    }

    /// <summary>
    /// High scores and restart button are shown after the name entry
    /// </summary>
    private void ShowHighScore()
    {
        // Displays high roster
        highScoreUI.SetActive(true);

        // Displays restart Button and prepares for restrt action event to be called when pressed
        restartButton.gameObject.SetActive(true);
        // Sets the Button component as enabled in case it was turned off in the scene.
        restartButton.enabled = true;
    }

    /// <summary>
    /// Starts blinking new high score update
    /// </summary>
    private void StartBlinking()
    {
        // Guards against a second InvokeRepeating, which would toggle twice per tick and cancel
        // the blink.
        if (isBlinking)
        {
            return;
        }
        isBlinking = true;

        // Invoke blink repeatedly
        InvokeRepeating("Blink", startDelay, blinkRate);
    }

    /// <summary>
    /// Blinks high score update indefinetly without stopping
    /// </summary>
    private void Blink()
    {
        // Blink by inverting boolean repeatedly
        newHighscoreText.enabled = !newHighscoreText.enabled;
    }
}
