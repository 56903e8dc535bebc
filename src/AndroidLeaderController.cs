/*
 * Connects the game's leaderboards to Google Play Games through Unity's Social API. Awake
 * activates the Play Games platform, so later Social calls and the casts of Social.Active go
 * through it. Start and the sign-in callback keep the login, logout and board buttons in step with
 * authentication. Scores are reported with a callback that marks the player profile when a report
 * succeeds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class AndroidLeaderController : LeaderController
{
    public Button login;
    public Button logout;
    public Button loadBoard;
    
    void Awake()
    {
        GooglePlayGames.PlayGamesPlatform.Activate();
    }

	// Use this for initialization
	void Start ()
    {
        currentType = STANDARD_LEADERBOARD;
        logout.interactable = false;
        logout.gameObject.SetActive(false);
        status.text = "Anonymous";
        // A user who is already signed in skips the prompt and gets the signed-in button layout at
        // once; otherwise AuthComplete applies that layout once sign-in succeeds.
        if (!Social.localUser.authenticated)
        {
            status.text = ("Authenticating");
            Social.localUser.Authenticate(AuthComplete);
        } else
        {
            status.text = ("Authenticated");
            login.interactable = false;
            logout.interactable = true;
            login.gameObject.SetActive(false);
            logout.gameObject.SetActive(true);
            loadBoard.interactable = true;
        }
	}

    public void AddScore(long scoreToAdd, string id)
    {
        Social.ReportScore(scoreToAdd, id, ScoreSubmitted);
    }

    /// <summary>
    /// The two results are reported separately, so ScoreSubmitted runs twice, and one successful
    /// report is enough to set the profile flag.
    /// </summary>
    public override void AddScore(long scoreToAdd, long survivalScore)
    {
        Social.ReportScore(scoreToAdd, STANDARD_LEADERBOARD, ScoreSubmitted);
        Social.ReportScore(survivalScore, SURVIVAL_LEADERBOARD, ScoreSubmitted);
    }
	public void Logout()
    {
        // The cast depends on Awake having made Play Games the active Social platform.
        GooglePlayGames.PlayGamesPlatform platform =
            (GooglePlayGames.PlayGamesPlatform)Social.Active;
        platform.SignOut();
        status.text = "Anonymous";
        login.interactable = true;
        logout.interactable = false;
        login.gameObject.SetActive(true);
        logout.gameObject.SetActive(false);
        loadBoard.interactable = false;
    }
    public void Login()
    {
        Social.localUser.Authenticate(AuthComplete);

    }

    public override void LoadLeaderBoard(string id, UserScope scope)
    {
        // A null id opens the platform's list of all boards instead of one board, and currentType
        // keeps its value.
        if (id == null)
        {
            id = STANDARD_LEADERBOARD;
            Social.ShowLeaderboardUI();
        }
        else
        {
            currentType = id;
            GooglePlayGames.PlayGamesPlatform platform =
                (GooglePlayGames.PlayGamesPlatform)Social.Active;
            platform.ShowLeaderboardUI(currentType);
        }        
    }
    
    void ScoreSubmitted(bool successful)
    {
        if(successful)
        {
            PlayerProfile profile = PlayerProfile.GetInstance();
            profile.ScoreSubmitted = true;
        }
    }

    /// <summary>
    /// A failed sign-in changes nothing and leaves the status text from before the attempt. On
    /// success the board for currentType opens straight away; that is the standard board unless
    /// LoadLeaderBoard chose another one.
    /// </summary>
    void AuthComplete(bool success)
    {
        if(success)
        {
            status.text = ("Authenticated");
            login.interactable = false;
            logout.interactable = true;
            login.gameObject.SetActive(false);
            logout.gameObject.SetActive(true);
            loadBoard.interactable = true;
			LoadLeaderBoard(currentType, UserScope.Global);
        }
    }
}
