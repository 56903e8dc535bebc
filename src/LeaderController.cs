/*
 * Shows a leaderboard on the platform's Social API and submits the player's scores to it. Start
 * picks the standard board with friends-only scope, then either authenticates first or loads at
 * once. Each load makes a new board object and fetches its scores. It then fetches the names of
 * the listed users plus the local user, and only then fills the rank, score and name text fields.
 * Submitting reports the total score to the standard board, then the survival score to the
 * survival board, and reloads the board once both succeed.
 */
using UnityEngine;
using System.Text;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class LeaderController : MonoBehaviour {
	
	public const string STANDARD_LEADERBOARD = "STANDARD_LEADERBOARD_ID";
	public const string SURVIVAL_LEADERBOARD = "SURVIVAL_LEADERBOARD_ID";

	public Button scoreSubmitButton;
	
	public string currentType;
	public UserScope currentScope;
	/// <summary>
	/// Set on each successful board load: the local user's own score, and the board's score list in
	/// board order.
	/// </summary>
	public IScore playerScore;
	public IScore[] leaderScores;
	
	private ILeaderboard leaderBoard;
	private bool authenticated;
	
	public Text playerRank;
	public Text playerTotal;
	public Text playerName;
	public Text leaderRank;
	public Text leaderScore;
	public Text leaderName;
	
	public SimpleAnimator typeAnimator;
	public SimpleAnimator scopeAnimator;
	
	public Text status;

	/// <summary>
	/// Set in Start and cleared in OnDestroy; AuthComplete checks it, so an authentication that
	/// finishes after this controller is destroyed starts no load.
	/// </summary>
	private bool sceneLoaded;

	
	void OnDestroy () {
		sceneLoaded = false;
	}
	
	void Start(){
		leaderBoard = null;
		currentType = STANDARD_LEADERBOARD;
		currentScope = UserScope.FriendsOnly;
		// The button stays disabled once the profile records a submission, which
		// ScoreSubmittedReload sets after both boards accept a score.
		if( PlayerProfile.GetInstance().ScoreSubmitted) {
			scoreSubmitButton.interactable = false;
		} else {
			scoreSubmitButton.interactable = true;
		}
		sceneLoaded = true;
		
		if( !Social.localUser.authenticated ) {
			status.text = "Authenticating";
			Authenticate();
		} else {
			status.text = "Loading Scores";
			LoadScores(currentType, currentScope);
		}
	}
	
	/// <summary>
	/// Expects the profiles in the order LeaderBoardLoaded asked for them, one per leader score and
	/// then the local user last. All but the last go one per line into leaderName, and the last
	/// goes into playerName.
	/// </summary>
	void LeaderboardUsersLoaded(IUserProfile[] profiles ){
		
		status.text = string.Empty;
		
		StringBuilder sb = new StringBuilder();
		for(int i = 0; i < profiles.Length - 1; i++ ) {
			sb.Append(profiles[i].userName).Append("\r\n");
		}
		
		leaderName.text = sb.ToString();
		playerName.text = profiles[profiles.Length - 1].userName;
		
		DisplayScores();
	}
	
	void LeaderBoardLoaded(bool loadSuccessful) {
		if(loadSuccessful) {
			playerScore = leaderBoard.localUserScore;
			leaderScores = leaderBoard.scores;
			// One slot more than the leader scores so the local user's id can go last: with 10
			// leader scores the array holds 11 ids and index 10 is the player.
			string[] userIds = new string[leaderScores.Length + 1];
			
			for(int i = 0; i < leaderScores.Length; i++) {
				userIds[i] = leaderScores[i].userID;
			}
			userIds[userIds.Length-1] = playerScore.userID;
			
			Social.LoadUsers(userIds, LeaderboardUsersLoaded);
		} else {
			status.text = "Failed to Load Board";
		}
	}
	
	/// <summary>
	/// Second step of a submission: once the standard board accepts the total score, the survival
	/// score is reported to the survival board.
	/// </summary>
	void ScoreSubmitted(bool successful){
		if( successful ) {
			Social.ReportScore(PlayerProfile.GetInstance().SurvivalScore, SURVIVAL_LEADERBOARD, ScoreSubmittedReload);
		} else {
			status.text = "Failed to Submit Scores";
		}
	}

	/// <summary>
	/// Last step of a submission. The profile is marked only after both reports succeed, and the
	/// current board is reloaded so the new rank shows.
	/// </summary>
	void ScoreSubmittedReload(bool successful){
		if( successful) {
			status.text = "Score Submitted Ok";
			PlayerProfile.GetInstance().ScoreSubmitted = true;
			scoreSubmitButton.interactable = false;
			LoadScores(currentType, currentScope);
		} else {
			status.text = "Failed to Submit Scores";
		}
	}

	/// <summary>
	/// Ranks and formatted values are written one per line in leaderScores order, the same order
	/// the names were written in, so the three columns line up row by row.
	/// </summary>
	void DisplayScores(){
		StringBuilder rankSB = new StringBuilder();
		StringBuilder scoreSB = new StringBuilder();
		
		for(int i = 0; i < leaderScores.Length; i++) {
			rankSB.Append(leaderScores[i].rank).Append("\r\n");
			scoreSB.Append(leaderScores[i].formattedValue).Append("\r\n");			
		}
		
		leaderRank.text = rankSB.ToString();
		leaderScore.text = scoreSB.ToString();
		playerRank.text = playerScore.rank.ToString();
		playerTotal.text = playerScore.formattedValue;
	}
	
	void LoadScores(string id, UserScope scope) {
		
		status.text = "Loading Scores";
		
		// A fresh board object for every load; the field always refers to the most recent request,
		// which the callback check below relies on.
		leaderBoard = Social.CreateLeaderboard();
		leaderBoard.id = id;
		leaderBoard.userScope = scope;
	
		// a board replaced before it answers is not shown
		ILeaderboard board = leaderBoard;
		leaderBoard.LoadScores(success => { if(board == leaderBoard) LeaderBoardLoaded(success); });
	}
	
	void AuthComplete( bool success ) {
		if(success && sceneLoaded) {
			LoadScores(currentType, currentScope);
		}
	}
	
	void Authenticate() {
		Social.localUser.Authenticate(AuthComplete);
	}
	
	/// <summary>
	/// Stores the choice so later reloads, after authentication or a submission, use the same board
	/// and scope.
	/// </summary>
	public virtual void LoadLeaderBoard(string id, UserScope scope){
		
		currentType = id;
		currentScope = scope;
		LoadScores(id, scope);
	}
	
	public virtual void AddScore(long score, long survivalScore){
	
	}
	
	public virtual void AddScore(long score){
		Social.ReportScore(score, STANDARD_LEADERBOARD, ScoreSubmitted);
	}
	
	/// <summary>
	/// Does nothing once the profile records a submission. Otherwise it plays the confirm sound and
	/// starts the chain AddScore, ScoreSubmitted, ScoreSubmittedReload with the profile's
	/// TotalScore.
	/// </summary>
	public void SubmitScore() {	
		if( !PlayerProfile.GetInstance().ScoreSubmitted) {
			AudioDirector.Instance.PlayGUIClip((int)AudioClips.GUI.CONFIRM);
			status.text = "Submitting Scores";
			AddScore(PlayerProfile.GetInstance().TotalScore);
		}
	}
	
	/// <summary>
	/// Toggles FriendsOnly and Global: Global moves the scope animator to its active position,
	/// FriendsOnly moves it to its end position. The board then reloads.
	/// </summary>
	public void ChangeScope() {
		if( currentScope == UserScope.FriendsOnly ) {
			scopeAnimator.MoveToActive();
			currentScope = UserScope.Global;
		} else {
			scopeAnimator.MoveToEnd();
			currentScope = UserScope.FriendsOnly;
		}
		
		LoadLeaderBoard(currentType, currentScope);
	}
	
	/// <summary>
	/// Toggles the standard and survival boards the same way ChangeScope toggles scope, then
	/// reloads with the current scope.
	/// </summary>
	public void ChangeBoard(){
		if( currentType == STANDARD_LEADERBOARD) {
			typeAnimator.MoveToActive();
			currentType = SURVIVAL_LEADERBOARD;
		} else {
			typeAnimator.MoveToEnd();
			currentType = STANDARD_LEADERBOARD;
		}
		
		LoadLeaderBoard(currentType, currentScope);
	}
	
	
}
