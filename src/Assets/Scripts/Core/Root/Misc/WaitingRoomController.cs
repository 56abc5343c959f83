/*
 * Runs the multiplayer waiting room. A once-per-second tick starts a quick-match search on the
 * second tick. While no room is connected, it searches again about every 60 ticks, lowering
 * SceneLoader's enemiesToSearchForMulti by one each time and resetting it to 7 once it reaches 0.
 * Room callbacks (setup progress, connected, left, participant left) update the lobby text and the
 * two flags. A failure or leave after setup progress pulls the countdown forward. A successful
 * connection puts any open shop or scene UI into loading mode and loads the match scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaitingRoomController : MonoBehaviour
{
    public string lastConsoleMessage = string.Empty;
	/// <summary>
	/// Set when room setup progress is reported and cleared by any leave or failure; if it is true
	/// when a failure or leave arrives, the wait before the next search is shortened.
	/// </summary>
	private bool isInGoodSearch = false;
	/// <summary>
	/// True only after a successful OnRoomConnected, and while true the periodic new search is
	/// skipped.
	/// </summary>
	private bool isRoomConnected = false;
    public Text lobbyOutput;
    /// <summary>
    /// Static handle that is set in Awake and cleared in OnDestroy, so it is null once this object
    /// is gone.
    /// </summary>
    public static WaitingRoomController instance;
    public AudioSource matchStartAudioSource;
    /// <summary>
    /// Counts one-second ticks since Start and drives both the first search and the schedule of
    /// later searches.
    /// </summary>
    private int seconds;
    private float nextSecondlyUpdateTime;
    /// <summary>
    /// Period of the repeated search in ticks, and also the base for the shortened wait after a
    /// failure.
    /// </summary>
    private int searchSeconds = 60;
    private void Awake()
    {
        instance = this;
    }
    private void OnDestroy()
    {
        instance = null;
    }
	// Use this for initialization
	void Start () {
       
        nextSecondlyUpdateTime = Time.time + 1;
		if (SceneLoader.instance) {
			// Seven is the starting value of the count passed to each search, and SecondlyUpdate
			// lowers it on each new search.
			SceneLoader.instance.enemiesToSearchForMulti = 7;
		}
        if (LocalizationManager.instance && LocalizationManager.instance.GetIsReady())
        {
            UpdateLobbyOutputText(LocalizationManager.instance.GetLocalizedValue("waiting_server_connection"));
        }
	}
    
	// Update is called once per frame
	void Update () {
        // Fires at most once per frame, so during a long frame stall ticks are dropped rather than
        // caught up; seconds counts ticks, not elapsed time.
        if(Time.time > nextSecondlyUpdateTime)
        {
            SecondlyUpdate();
        }
	}
    private void SecondlyUpdate()
    {
        seconds++;
        nextSecondlyUpdateTime = Time.time + 1;
        // The first search starts on the second tick, about two seconds after Start.
        if(seconds == 2)
        {
            StartSearchingGame();
        }
		// With searchSeconds at 60 this matches ticks 62, 122, 182 and so on; each match lowers
		// the count, for example from 7 to 6, and once it reaches 0 it is reset to 7 and the
		// player is shown a message.
		if (!isRoomConnected && seconds > searchSeconds && seconds % searchSeconds == 2 && SceneLoader.instance) {
			SceneLoader.instance.enemiesToSearchForMulti--;
			if (SceneLoader.instance.enemiesToSearchForMulti <= 0) {
				SceneLoader.instance.enemiesToSearchForMulti = 7;
				if (LocalizationManager.instance && LocalizationManager.instance.GetIsReady() && TPSGameController.thePlayer) {
					TPSGameController.thePlayer.ShowRawText2 ("\n\n" + LocalizationManager.instance.GetLocalizedValue ("searching_again_msg") + SceneLoader.instance.enemiesToSearchForMulti + "\n");
				}
			}
			if (isRoomConnected) {
				Debug.Log ("Room is already connected. Not doing anything");
			} else {
				isInGoodSearch = false;
				// Leaves the current room first, then searches again one second later through
				// Invoke, which calls the method by its name.
				LeaveTheRoom ();
				Invoke ("StartSearchingGame", 1.0f);
			}
		}
    }
	private void CallRestart()
	{
		TPSGameController.thePlayer.RestartSureButtonClicked();
	}
	private void CallExit()
	{
		TPSGameController.thePlayer.ExitSureButtonClicked();
	}
    private void StartSearchingGame()
    {
		Debug.Log ("WRC StartSearchingGame. Min p: " + (SceneLoader.instance ? SceneLoader.instance.enemiesToSearchForMulti : 0));
		// Searches only when the local user is authenticated or when running in the macOS editor;
		// otherwise this attempt does nothing and the next scheduled search tries again.
		if(Social.localUser.authenticated || Application.platform == RuntimePlatform.OSXEditor){
			if (GPGController.instance && SceneLoader.instance) {
				// The log above labels the first argument as a minimum; the second argument is
				// fixed at 7.
				GPGController.instance.CreateRealTimeQuickGameWithGPG (SceneLoader.instance.enemiesToSearchForMulti, 7);
			}
		}
    }
    public void OnRoomSetupProgress(float percent)
    {
        Debug.Log("WRC OnRoomSetup Progress: " + percent);
		// Any progress report marks this as a good search, so a later failure or leave shortens
		// the wait before the next search.
		isInGoodSearch = true;

        if(LocalizationManager.instance && LocalizationManager.instance.GetIsReady()){
            // A percent strictly between 19 and 21, such as 20, shows the connected message with
            // the current search count; any other value shows the raw percent.
            if(percent < 21 && percent > 19){
                string messageText = "";
                messageText += LocalizationManager.instance.GetLocalizedValue ("server_connection_ok");
                if (SceneLoader.instance) {
                    messageText += " (" + SceneLoader.instance.enemiesToSearchForMulti + ") ...";
                }
                UpdateLobbyOutputText(messageText);
            }else{
                UpdateLobbyOutputText(LocalizationManager.instance.GetLocalizedValue("room_setup_progress") + " (" + percent + "%)");   
            }
        }
    }
    public void OnRoomConnected(bool success)
    {
        if (success){
			isRoomConnected = true;
            // Uses the game controller's intel sound only when no dedicated match start sound is
            // assigned.
            if(matchStartAudioSource){
                matchStartAudioSource.Play();
            }else if (TPSGameController.instance && TPSGameController.instance.intelGatheredAudioSource)
            {
                TPSGameController.instance.intelGatheredAudioSource.Play();
            }
            // Without a SceneLoader only the sound plays: no UI enters loading mode and the scene
            // does not change.
            if (SceneLoader.instance)
            {
                 if(TPSGameController.thePlayer){ 
                    if(LocalizationManager.instance && LocalizationManager.instance.GetIsReady ()){
                        TPSGameController.thePlayer.ShowNotification(null, "room_connected_starting");
                    }
                   TPSGameController.thePlayer.GetToLoadingMode();
                }
                if(ArmorShopController.instance){
                    ArmorShopController.instance.GetToLoadingMode();
                    if(LocalizationManager.instance && LocalizationManager.instance.GetIsReady() 
                       && ArmorShopController.instance.clipSizeText){
                        ArmorShopController.instance.clipSizeText.text = LocalizationManager.instance.GetLocalizedValue ("room_connected_starting");
                    }
                }
                if(GunShopController.instance){
                    GunShopController.instance.GetToLoadingMode();
                    if(LocalizationManager.instance && LocalizationManager.instance.GetIsReady() 
                       && GunShopController.instance.gunNameText){
                        GunShopController.instance.gunNameText.text = LocalizationManager.instance.GetLocalizedValue ("room_connected_starting");
                    }
                }
                if(SeclusionSceneController.instance){
                    SeclusionSceneController.instance.GetToLoadingMode();
                    if(LocalizationManager.instance && LocalizationManager.instance.GetIsReady() 
                       && SeclusionSceneController.instance.skillDescText){
                        SeclusionSceneController.instance.skillDescText.text = LocalizationManager.instance.GetLocalizedValue ("room_connected_starting");
                    }
                }
                // The object stays alive for 5 seconds while LoadScene runs, then is destroyed,
                // which clears instance.
                Destroy(this.gameObject, 5);
                SceneLoader.instance.LoadScene("Scenes/Curcuna");
            }
        }else{
			isRoomConnected = false;
            if(LocalizationManager.instance && LocalizationManager.instance.GetIsReady()){
                UpdateLobbyOutputText(LocalizationManager.instance.GetLocalizedValue("room_connection_failed"));
            }
			if (isInGoodSearch) {
				// Setting seconds to 54 puts the next search at tick 62, eight ticks later, no
				// matter which tick the failure arrived on.
				seconds = searchSeconds - 6;
			}
            isInGoodSearch = false;
        }
    }
    public void OnLeftRoom()
    {
		isRoomConnected = false;
        if(LocalizationManager.instance && LocalizationManager.instance.GetIsReady()){
            UpdateLobbyOutputText(LocalizationManager.instance.GetLocalizedValue("room_is_left"));
        }
        if(MultiplayerCharacter.instance && LocalizationManager.instance && LocalizationManager.instance.GetIsReady()){
            MultiplayerCharacter.instance.ShowNotification(null, "room_is_left");
        }
		if (isInGoodSearch) {
			seconds = searchSeconds - 6;
		}
        isInGoodSearch = false;
    }
    public void OnParticipantLeft()
    {
        if(LocalizationManager.instance && LocalizationManager.instance.GetIsReady()){
            UpdateLobbyOutputText(LocalizationManager.instance.GetLocalizedValue("participant_left"));
        }
    }
	public void LeaveTheRoom(){
		// Clearing the flag first means an OnLeftRoom that follows this call leaves the countdown
		// unchanged.
		isInGoodSearch = false;
		GooglePlayGames.PlayGamesPlatform.Instance.RealTime.LeaveRoom();
	}
    private void UpdateLobbyOutputText(string textt)
    {
        if (lobbyOutput)
        {
            lobbyOutput.text = textt;
        }
        // Stored even when no Text is assigned, so the latest message can still be read from
        // lastConsoleMessage.
        lastConsoleMessage = textt;
    }
}
