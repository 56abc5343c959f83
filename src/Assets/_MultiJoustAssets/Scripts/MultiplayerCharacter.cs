using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

/// <summary>
/// Sits on the local player object and publishes itself through the static instance in Awake. Start
/// looks up the Rigidbody, Mover, MultiGunner and Hittable on the same object, and the Animator on
/// it or on a child.
/// </summary>
public class MultiplayerCharacter : MonoBehaviour {

    /// <summary>
    /// Scene civilians handled by this player. UpdateCivilians switches them on or off by distance
    /// once a second, and both bullet methods frighten every active one. Entries are null-checked
    /// before use, so destroyed civilians can stay in the list.
    /// </summary>
    public List<Civilian> civilians;
    /// <summary>
    /// Squared activation radius compared against sqrMagnitude so no square root is needed. The
    /// default 2500 is 50 squared; Start replaces it for quality levels 0–6 and keeps it for any
    /// other level.
    /// </summary>
    public float civilianDistanceSquared = 2500f;

    /// <summary>
    /// Makes the disconnection branch of SecondlyUpdate report a positive score only once, however
    /// many seconds the silence lasts.
    /// </summary>
    private bool disconnectScorePosted = false;

    public GameObject dropBoxPrefab;

    /// <summary>
    /// Bullet count put into the drop box that PlayerDied leaves at the death position; that box
    /// carries no knives.
    /// </summary>
    public int dropboxBulletCount = 6;

    /// <summary>
    /// Set in Start; SecondlyUpdate measures elapsed round time from this moment.
    /// </summary>
    private float roundStartTime;

    public AudioClip[] bulletJumpClips;

    public GameObject armature;
    public GameObject skin;

    /// <summary>
    /// Loading indicator, hidden in Start and shown by LoadBackToTheMainMenuScene while the menu
    /// scene loads.
    /// </summary>
    public GameObject rotatingWheel;

    /// <summary>
    /// Set once by TimeIsUp. After that Spawn returns at once and SecondlyUpdate skips the
    /// disconnection checks.
    /// </summary>
    private bool isTimeUpHandled = false;

    /// <summary>
    /// Round length in seconds; 300 shows as "5:00" through SecondsToTimeFormat.
    /// </summary>
    private float roundTime = 300f;

    public static MultiplayerCharacter instance = null;
    /// <summary>
    /// Start replaces this large initial value with Time.time + 1, so the first SecondlyUpdate runs
    /// one second into the scene.
    /// </summary>
    private float nextSecondlyUpdateTime = 1000000;
    /// <summary>
    /// Time of the most recent status from any remote player, refreshed by UpdateAvatarStatus.
    /// Start sets it 3 s into the future, and silence longer than 10 s past it counts as a lost
    /// room, so the first disconnection notice can appear about 13 s after Start.
    /// </summary>
    private float lastAvatarUpdateTime = 1000000;

    /// <summary>
    /// Replaced in Start with this device's participant ID. Incoming events compare their victim ID
    /// against it to decide whether they target the local player.
    /// </summary>
    private string myParticipantID = "thePlayer";
    /// <summary>
    /// Index of this participant in the connected-participants list, or -1 if it is not found. The
    /// first Spawn uses it to pick a spawn point.
    /// </summary>
    private int myOrder = -1;

    public int score;
    public Text scoreText;

    public Text timeRemainingText;

    /// <summary>
    /// Nearest living avatar chosen by DipcikButtonClicked, and cleared again at the end of
    /// DipcikSwingEnded. While it is set, SendStatusMessage reports the current position instead of
    /// a point ahead.
    /// </summary>
    public PlayerAvatar dipcikTargetAvatar;
    /// <summary>
    /// Objects that DoSomeDisposal may destroy once they are ready, old enough, far enough away and
    /// off screen.
    /// </summary>
    public List<Disposable> disposables;

    public GameObject bulletConcreteHitExplosion;
    public GameObject bloodExplosion;
    public GameObject bulletMarkPrefab;

    /// <summary>
    /// Set by Spawn and cleared by PlayerDied and TimeIsUp. It gates movement, taps, buttons and
    /// status messages.
    /// </summary>
    public bool isSpawned;
    public bool isDead;
    /// <summary>
    /// Separates the first placement, which uses participant order, from respawns, which use
    /// distance from the other avatars.
    /// </summary>
    public bool firstSpawnHappened;

    /// <summary>
    /// Remote avatar prefabs, picked by participant index modulo the array length.
    /// backupAvatarPrefab is used when the array is empty or the picked entry is null.
    /// </summary>
    public GameObject[] playerAvatarPrefabs;
    public GameObject backupAvatarPrefab;

    public Sprite crouchButtonSprite;
    public Sprite standButtonSprite;
    public Button crouchButton;

    /// <summary>
    /// Set by every UI button handler so that the press ending on the button is not also taken as a
    /// shooting tap. SingleTap consumes it and returns without doing anything else.
    /// </summary>
    public bool willCancelASingleTap;

    public GameObject theCompass;
    public CompassTarget compassTarget;

    /// <summary>
    /// Target for the knife throw, read and then cleared by ThrowSwingEnded.
    /// </summary>
    public Hittable knifeThrowTarget;

    public bool isOnCrouchMode;
    /// <summary>
    /// True between KnifeSelectButtonClicked and GunSelectButtonClicked. It blocks the keyboard
    /// reload and dipcik keys and keeps KnifeCountUpdated from showing the knife button.
    /// </summary>
    private bool isOnKnifeMode;

    public GameObject pauserMainPanel;
    public GameObject exitSurePanel;
    public GameObject timeUpPanel;
    public GameObject pauserMessagePanel;

    public GameObject myKnife;
    public GameObject thrownKnife;
    public GameObject eyeCenter;

    public Joystick joystick;

    public Animator anim;
    private Rigidbody playerRigidBody;
    public MultiGunner meGunner;
    private Hittable meHittable;

    public Button knifeButton;
    public Button gunButton;
    public Button dipcikButton;
    public Button reloadButton;
    public Button jumpButton;
    public Button pauserButton;

    public Image knivesImage;
    public Image outOfRangeImage;
    public Image noSightImage;
    public Image reloadWarnerImage;
    public Text knifeCountText;
    public Image aimImage;
    public Image pauserMessageImage;
    public Text pauserMessageText;
    public Text notificationText;

    private Mover meMover;

    /// <summary>
    /// Drag distance since the press, counted in screen widths, for the mouse or first touch
    /// (totalMove) and the second touch (totalMove1). A release below 0.025 can count as a tap.
    /// </summary>
    private float totalMove;
    private float totalMove1;
    /// <summary>
    /// Press start times for the two touches; on a device a tap must be released within
    /// singleTapTimeMax.
    /// </summary>
    private float touch0startTime;
    private float touch1startTime;
    private Touch firstTouch;
    private Touch secondTouch;

    public AudioClip dipcikSwingClip;
    public AudioClip dipcikHitClip;

    public ThirdPersonFollowerCam followerCam;

    /// <summary>
    /// Pointer position in the previous frame. The scrolling flags make the first frame of a drag
    /// only record a position, so the camera never jumps by a stale difference.
    /// </summary>
    private Vector3 previousMousePos;
    private bool scrolling;
    private Vector3 previousMousePos1;
    private bool scrolling1;

    public GameObject deadPusher;

    /// <summary>
    /// Remote participants' avatars keyed by participant ID. UpdateAvatarStatus creates them;
    /// KillTheAvatar and the dead-avatar cleanup remove them.
    /// </summary>
    private Dictionary<string, PlayerAvatar> playerAvatars = new Dictionary<string, PlayerAvatar>();

    /// <summary>
    /// Status messages go out every 0.2 s, five per second, while the player is spawned and alive.
    /// </summary>
    private float statusMessageSendRate = 0.2f;
    private float nextStatusMessageSendTime = 1000000f;

    /// <summary>
    /// Knife throw settings. The visibility ray reaches 1.2 × 25 = 30 units, and at 80 units per
    /// second a 20-unit throw flies for 0.25 s.
    /// </summary>
    public float knifeThrowRange = 25f;
    public float knifeThrowDamage = 51f;
    public float knifeThrowVelocity = 80f;
    public int knifeCount = 6;
    public int knifeCountMax = 6;

    /// <summary>
    /// Maximum length of the camera ray used by SingleTap.
    /// </summary>
    private float camRayLength = 200f;
    /// <summary>
    /// On touch devices, a press lasting 0.25 s or more is never a tap. The editor mouse path only
    /// checks drag distance.
    /// </summary>
    private float singleTapTimeMax = 0.25f;

    public float dipcikHitRange = 1f;
    /// <summary>
    /// Health taken from the target by one successful dipcik swing; it is sent to the others as
    /// 15000 hundredths.
    /// </summary>
    private float dipcikDamage = 150f;

    private void Awake()
    {
        // Publishes this component for other scripts. OnDestroy sets it back to null.
        instance = this;
    }

    // Use this for initialization
    void Start () {

        // Restores normal speed in case the time scale was left at zero (ShowPauserMessage sets it
        // to zero), and keeps the physics step in proportion to it.
        Time.timeScale = 1f; Time.fixedDeltaTime = StartupManager.defaultFixedDeltaTime * Time.timeScale;

        nextSecondlyUpdateTime = Time.time + 1f;

        // Loads the strings only if no table is ready yet: the Turkish file for a Turkish system
        // language, the English file otherwise.
        if (LocalizationManager.instance != null)
        {
            if (!LocalizationManager.instance.GetIsReady())
            {

                if(Application.systemLanguage == SystemLanguage.Turkish)
                {
                    LocalizationManager.instance.LoadLocalizedText("localizedText_tr.json");
                } else
                {
                    LocalizationManager.instance.LoadLocalizedText("localizedText_en.json");
                }

            }
        }

        // Each level adds 10 units of radius: levels 0–6 give 35² = 1225 up to 95² = 9025. For
        // example, at level 2 a civilian 50 units away is active (2500 < 3025) and one 60 units
        // away is not (3600).
        int qualityLevel = QualitySettings.GetQualityLevel();
        if(qualityLevel == 0)
        {
            civilianDistanceSquared = 1225f;
        }else if (qualityLevel == 1)
        {
            civilianDistanceSquared = 2025f;
        }else if (qualityLevel == 2)
        {
            civilianDistanceSquared = 3025f;
        }else if (qualityLevel == 3)
        {
            civilianDistanceSquared = 4225f;
        }else if (qualityLevel == 4)
        {
            civilianDistanceSquared = 5625f;
        }else if (qualityLevel == 5)
        {
            civilianDistanceSquared = 7225f;
        }
        else if (qualityLevel == 6)
        {
            civilianDistanceSquared = 9025f;
        }


        // Every overlay panel starts hidden; later only button handlers, ShowPauserMessage and
        // TimeIsUp open them.
        if (pauserMainPanel)
        {
            pauserMainPanel.SetActive(false);
        }
        if (exitSurePanel)
        {
            exitSurePanel.SetActive(false);
        }
        if (pauserMessagePanel)
        {
            pauserMessagePanel.SetActive(false);
        }
        if (timeUpPanel)
        {
            timeUpPanel.SetActive(false);
        }

        if (rotatingWheel)
        {
            rotatingWheel.SetActive(false);
        }

        playerRigidBody = GetComponent<Rigidbody>();

        meMover = GetComponent<Mover>();

        // The Animator may live on a child, such as a rig, so the children are searched when the
        // object itself has none.
        anim = GetComponent<Animator>();
        if (!anim)
        {
            anim = GetComponentInChildren<Animator>();
        }

        if (!anim)
        {
            Debug.Log("No Animator");
        }


        meGunner = GetComponent<MultiGunner>();

        meHittable = GetComponent<Hittable>();

        // Falls back to the follower script on the main camera when none was assigned in the
        // inspector.
        if (!followerCam)
        {
            followerCam = Camera.main.GetComponent<ThirdPersonFollowerCam>();
        }



        // The player starts in gun mode, so the gun-select button, the knife HUD, the warnings and
        // the held knife mesh are all hidden.
        if (gunButton)
        {
            gunButton.enabled = false;
            if (gunButton.image)
            {
                gunButton.image.enabled = false;
            }
        }

        if (knivesImage)
        {
            knivesImage.enabled = false;
        }

        if (outOfRangeImage)
        {
            outOfRangeImage.enabled = false;
        }

        if (noSightImage)
        {
            noSightImage.enabled = false;
        }


        if (reloadWarnerImage)
        {
            reloadWarnerImage.enabled = false;
        }

        if (knifeCountText)
        {
            knifeCountText.enabled = false;
            knifeCountText.text = knifeCount.ToString();
        }

        if (myKnife)
        {
            MeshRenderer mr = myKnife.GetComponent<MeshRenderer>();
            if (mr)
            {
                mr.enabled = false;
            }
        }


        // The compass stays hidden until a compassTarget exists; after that Update shows or hides
        // it each frame.
        if(theCompass && !compassTarget)
        {
            theCompass.SetActive(false);
        }

        // Without knives the knife-select button is hidden from the start. KnifeCountUpdated shows
        // it again when the count rises.
        if (knifeButton && knifeCount < 1)
        {
            knifeButton.enabled = false;
            if (knifeButton.image)
            {
                knifeButton.image.enabled = false;
            }
        }

        if (notificationText)
        {
            notificationText.enabled = false;
        }


        // Registers this character with GPGController only when the social user is signed in;
        // OnDestroy unregisters it.
        if (GPGController.instance && Social.localUser.authenticated)
        {
            GPGController.instance.theCharacter = this;
        }

        // Reads the local participant ID and its position in the connected list. A -1 from
        // FindIndex is later treated as spawn index 0.
        myParticipantID = PlayGamesPlatform.Instance.RealTime.GetSelf().ParticipantId;
        myOrder = PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants().FindIndex(p => p.ParticipantId == myParticipantID);

        // First status message after 0.2 s; Update then reschedules it every 0.2 s.
        nextStatusMessageSendTime = Time.time + statusMessageSendRate;

        // Three-second grace period before a missing stream of remote status messages can count as
        // a disconnection.
        lastAvatarUpdateTime = Time.time + 3f;

        // Armature and skin stay invisible until Spawn places the player one second later.
        if (armature)
        {
            armature.SetActive(false);
        }

        if (skin)
        {
            skin.SetActive(false);
        }

        roundStartTime = Time.time;

        // Spawn is called by name after 1 s; the same delayed call is used again by PlayerDied for
        // respawns.
        Invoke("Spawn", 1f);
    }

    private void OnDestroy()
    {
        // Clears the static reference and the GPGController back-reference so that neither keeps
        // pointing at a destroyed object.
        instance = null;
        if (GPGController.instance)
        {
            GPGController.instance.theCharacter = null;
        }
        else
        {
            Debug.Log("No GPGC");
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The once-per-second work (clock, disconnection check, disposal, civilians) is driven
        // from here rather than from a coroutine.
        if (Time.time > nextSecondlyUpdateTime)
        {
            nextSecondlyUpdateTime = Time.time + 1f;
            SecondlyUpdate();
        }




        // Cross-platform axes come from the on-screen joystick; in the editor, keys fill them in
        // only when both axes read zero.
        float horizontalInput = CrossPlatformInputManager.GetAxis("Horizontal");
        float verticalInput = CrossPlatformInputManager.GetAxis("Vertical");

        bool meMove = false;
        bool isTouchingAJoystick = false;

        bool cameraMovedManually = false;

        // W/S and A/D set ±0.99. If both keys of a pair are held, the later check wins (S over W,
        // D over A). Left Shift scales them to 0.297 for slow movement.
        if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if(horizontalInput == 0f && verticalInput == 0f)
            {
                if(Input.GetKey(KeyCode.W))
                {
                    verticalInput = 0.99f;
                }
                if (Input.GetKey(KeyCode.S))
                {
                    verticalInput = -0.99f;
                }
                if (Input.GetKey(KeyCode.A))
                {
                    horizontalInput = -0.99f;
                }
                if (Input.GetKey(KeyCode.D))
                {
                    horizontalInput = 0.99f;
                }
                if (Input.GetKey(KeyCode.LeftShift))
                {
                    horizontalInput *= 0.3f;
                    verticalInput *= 0.3f;
                }
            }
        }


        // The character steers toward a point ahead of it; the Mover walks or runs there depending
        // on crouch mode.
        if ((horizontalInput != 0f || verticalInput != 0f) && isSpawned)
        {
                if (meMover && meHittable && !meHittable.isDead && followerCam)
                {

                    // The offset from the camera to the character drives the steering, so
                    // "forward" always means away from the camera. Its y is then replaced by the
                    // character's world height.
                    Vector3 camRelativeCharPos = transform.position - followerCam.transform.position;
                    camRelativeCharPos.y = transform.position.y;

                    Vector3 movementKeysVector = new Vector3();
                    movementKeysVector.x = horizontalInput;
                    movementKeysVector.y = 0;
                    movementKeysVector.z = verticalInput;

                    if (meMover)
                    {
                        if (isSpawned)
                        {
                            if (isOnCrouchMode)
                            {
                                meMover.movemode = Mover.MOVEMODE_WALK;

                            }
                            else
                            {
                                meMover.movemode = Mover.MOVEMODE_RUN;

                            }
                        }
                    }

                    // Vertical input stretches the camera-to-character offset: full forward (0.99)
                    // gives 1.495, a point about half the camera distance beyond the character,
                    // and full back (-0.99) gives 0.505, a point about halfway between camera and
                    // character. Horizontal input turns the offset about the camera by up to 22°,
                    // divided by that stretch. For example, horizontal 0.99 with no vertical input
                    // turns it by 21.78°.
                    float camtricks = 1f + verticalInput / 2f;

                    camRelativeCharPos *= camtricks;

                    Vector3 MoveVector = Quaternion.Euler(0, 22 * horizontalInput * (1f / camtricks), 0) * camRelativeCharPos;

                    Vector3 targetMovPoint = followerCam.transform.position + MoveVector;

                    // The destination stays at the character's own height so the Mover only steers
                    // across the ground.
                    targetMovPoint.y = transform.position.y;

                    if (isSpawned)
                    {
                        meMover.destinationPoint = targetMovPoint;
                    }

                }
                // meMove tells the touch-release code and the camera auto-rotate below that the
                // character is being steered this frame.
                meMove = true;

                // With a single touch while moving, that touch is taken to be on the joystick, so
                // it must not also scroll the camera.
                if (Input.touchCount == 1)
                {
                    isTouchingAJoystick = true;
                }
        }
        else
        {
            // With no input on a device, the destination is pulled onto the character so it stops
            // at once. In the editor only the move mode is cleared and the old destination is left
            // as it was.
            if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
            {
                meMover.destinationPoint = transform.position;
            }
            meMover.movemode = Mover.MOVEMODE_NONE;

        }




        // Editor key bindings. Each calls the matching button handler, which sets
        // willCancelASingleTap, and then clears it again, because a key press has no mouse release
        // that needs suppressing and the next click would otherwise be swallowed.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (Input.GetMouseButtonDown(0))
            {
                totalMove = 0f;
            }

            if(Input.GetKeyDown(KeyCode.Space) && meMover && isSpawned)
            {
                meMover.JumpButtonClicked();
                willCancelASingleTap = false;
            }



            if(Input.GetKeyDown(KeyCode.X))
            {
                willCancelASingleTap = false;
            }

            if(Input.GetKeyDown(KeyCode.T))
            {
                willCancelASingleTap = false;
            }

            if(Input.GetKeyDown(KeyCode.E))
            {
                willCancelASingleTap = false;
            }

            // Q toggles between knife and gun. Each handler returns early while the gun object is
            // in the wrong state, so a toggle during a switch animation has no effect.
            if(Input.GetKeyDown(KeyCode.Q))
            {
                if (isOnKnifeMode)
                {
                    GunSelectButtonClicked();
                    willCancelASingleTap = false;
                }
                else
                {
                    KnifeSelectButtonClicked();
                    willCancelASingleTap = false;
                }
            }

            if(Input.GetKeyDown(KeyCode.R) && !isOnKnifeMode)
            {
                ReloadButtonClicked();
                willCancelASingleTap = false;
            }

            if(Input.GetKeyDown(KeyCode.C))
            {
                CrouchButtonClicked();
                willCancelASingleTap = false;
            }

            if(Input.GetKeyDown(KeyCode.F) && !isOnKnifeMode)
            {
                DipcikButtonClicked();
                willCancelASingleTap = false;
            }



        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Records when each touch began and resets its drag distance, so the release checks
            // below measure only this press.
            if (Input.touchCount > 0)
            {
                firstTouch = Input.GetTouch(0);
                if (firstTouch.phase == TouchPhase.Began)
                {
                    totalMove = 0f;
                    touch0startTime = Time.time;
                }

            }

            if (Input.touchCount > 1)
            {
                secondTouch = Input.GetTouch(1);
                if (secondTouch.phase == TouchPhase.Began)
                {
                    totalMove1 = 0f;
                    touch1startTime = Time.time;
                }

            }
        }

        // A mouse drag in the editor scrolls the camera by the pixel difference since the last
        // frame and adds to totalMove.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {

            if (Input.GetMouseButton(0))
            {
                if (scrolling)
                {
                    Vector3 diff = Input.mousePosition - previousMousePos;
                    if (followerCam)
                    {
                        cameraMovedManually = true;
                        followerCam.ScrollTheCamWithDiff(diff);
                    }

                    // Drag is measured in screen widths. For example, 48 px on a 1920 px wide
                    // screen adds 0.025, which is already enough to stop the release counting as a
                    // tap.
                    float inc = Mathf.Sqrt(diff.x * diff.x + diff.y * diff.y) / (float)Screen.width;
                    totalMove += inc;
                }
                else
                {
                    scrolling = true;
                }
                previousMousePos = Input.mousePosition;
            }
            else
            {
                scrolling = false;
            }
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {

            // A moving first touch scrolls the camera unless the joystick reports that this touch
            // is steering the character, or this is the only touch and the character is moving.
            if (Input.touchCount > 0)
            {
                firstTouch = Input.GetTouch(0);
                if (firstTouch.phase == TouchPhase.Moved)
                {
                    Vector3 ny = new Vector3();
                    ny.x = firstTouch.position.x;
                    ny.y = firstTouch.position.y;
                    ny.z = 0f;


                    if (scrolling)
                    {
                        Vector3 diff = ny - previousMousePos;
                        if (followerCam)
                        {
                            if (!joystick || !joystick.touch0MovesMe)
                            {
                                if (!isTouchingAJoystick)
                                {
                                    cameraMovedManually = true;
                                    followerCam.ScrollTheCamWithDiff(diff);
                                }
                            }
                        }

                        float inc = Mathf.Sqrt(diff.x * diff.x + diff.y * diff.y) / (float)Screen.width;
                        totalMove += inc;
                    }
                    else
                    {
                        scrolling = true;
                    }
                    previousMousePos = ny;
                }
                else
                {
                    // Any phase other than Moved, including a stationary frame, ends the scroll.
                    // The next movement then starts a new baseline instead of jumping.
                    scrolling = false;
                }
            }

            // The same scroll handling for the second touch, with its own baseline, scroll flag
            // and drag total.
            if (Input.touchCount > 1)
            {
                secondTouch = Input.GetTouch(1);
                if (secondTouch.phase == TouchPhase.Moved)
                {
                    Vector3 ny = new Vector3();
                    ny.x = secondTouch.position.x;
                    ny.y = secondTouch.position.y;
                    ny.z = 0f;

                    if (scrolling1)
                    {
                        Vector3 diff = ny - previousMousePos1;
                        if (followerCam)
                        {
                            if (!joystick || !joystick.touch1MovesMe)
                            {
                                if (!isTouchingAJoystick)
                                {
                                    cameraMovedManually = true;
                                    followerCam.ScrollTheCamWithDiff(diff);
                                }
                            }
                        }

                        float inc = Mathf.Sqrt(diff.x * diff.x + diff.y * diff.y) / (float)Screen.width;
                        totalMove1 += inc;
                    }
                    else
                    {
                        scrolling1 = true;
                    }
                    previousMousePos1 = ny;
                }
                else
                {
                    scrolling1 = false;
                }
            }

        }


        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            // In the editor, a mouse release after less than 0.025 screen widths of drag becomes a
            // shooting tap at the cursor.
            if (Input.GetMouseButtonUp(0))
            {
                if (totalMove < 0.025f)
                {
                    SingleTap(Input.mousePosition);
                }
                totalMove = 0f;
            }
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // A first-touch release fires a tap only if it is more than one twentieth of the
            // screen width from the joystick's position (54 px on a 1080 px wide screen), lasted
            // under 0.25 s and dragged under 0.025 screen widths.
            if (Input.touchCount > 0)
            {
                firstTouch = Input.GetTouch(0);
                if (firstTouch.phase == TouchPhase.Ended)
                {
                    Vector3 ny = new Vector3();
                    ny.x = firstTouch.position.x;
                    ny.y = firstTouch.position.y;
                    ny.z = 0f;

                    float tt = Time.time - touch0startTime;
                    Vector3 differenceWithJoystickCenter = joystick.transform.position - ny;
                    float diff = differenceWithJoystickCenter.magnitude;

                    if (diff > (((float)Screen.width) / 20f))
                    {
                        if (tt < singleTapTimeMax)
                        {
                            if (totalMove < 0.025f)
                            {
                                SingleTap(ny);
                            }
                        }
                    }

                    totalMove = 0;
                    // Steering ownership moves to the other finger: when touch 0 lifts while touch
                    // 1 is down and the character is moving, touch 1 becomes the steering touch.
                    joystick.touch0MovesMe = false;
                    if (Input.touchCount > 1 && meMove)
                    {
                        joystick.touch1MovesMe = true;
                    }

                }
            }

            // The same release test for the second touch. When it lifts during movement, the first
            // touch takes over steering.
            if (Input.touchCount > 1)
            {
                secondTouch = Input.GetTouch(1);
                if (secondTouch.phase == TouchPhase.Ended)
                {

                    Vector3 ny = new Vector3();
                    ny.x = secondTouch.position.x;
                    ny.y = secondTouch.position.y;
                    ny.z = 0f;

                    float tt = Time.time - touch1startTime;
                    Vector3 differenceWithJoystickCenter = joystick.transform.position - ny;
                    float diff = differenceWithJoystickCenter.magnitude;


                    if (diff > (((float)Screen.width) / 20f))
                    {
                        if (tt < singleTapTimeMax)
                        {
                            if (totalMove1 < 0.025f)
                            {
                                SingleTap(ny);
                            }
                        }
                    }

                    totalMove1 = 0;
                    joystick.touch1MovesMe = false;
                    if (meMove)
                    {
                        joystick.touch0MovesMe = true;
                    }

                }
            }
        }

        // Unless the camera was dragged this frame, steering sideways turns the camera by a
        // quarter of the screen width per second at full input. At 1920 px and 60 fps this is 0.99
        // × 480 / 60 ≈ 7.9 px per frame.
        if(meMove && TheGame.instance != null && !cameraMovedManually && TheGame.instance.cameraAutoRotate)
        {
            Vector3 diff = new Vector3();
            diff.x = horizontalInput * Screen.width * 0.25f * Time.deltaTime;
            if (followerCam)
            {
                followerCam.ScrollTheCamWithDiff(diff);
            }
        }


        

        // The crosshair follows the gunner's current target by projecting that world point to
        // screen coordinates each frame, and hides when there is no target.
        if(aimImage && meGunner)
        {
            if(meGunner.isTargetingAPoint)
            {

                aimImage.enabled = true;
                Vector3 theTargetedPoint = meGunner.targetedPoint;
                aimImage.transform.position = Camera.main.WorldToScreenPoint(theTargetedPoint);
            }
            else
            {
                aimImage.enabled = false;
            }
        }


        // The compass object is turned each frame so its forward axis points at the target.
        if(compassTarget)
        {
            if(theCompass)
            {
                theCompass.SetActive(true);
                Vector3 diffVector = compassTarget.transform.position - theCompass.transform.position;
                theCompass.transform.forward = diffVector;
            }
        }
        else
        {
            if(theCompass)
            {
                theCompass.SetActive(false);
            }
        }



        // Rescheduling before sending keeps a steady 0.2 s spacing, measured from the frame that
        // sent.
        if(Time.time > nextStatusMessageSendTime)
        {
            nextStatusMessageSendTime = Time.time + statusMessageSendRate;
            SendStatusMessage();
        }
    }

    /// <summary>
    /// Fades run per physics step; FixedUpdate does not run while the time scale is zero, so the
    /// fades pause along with the game. Each overlay is reset to opaque white when it is hidden, so
    /// the next show starts fully visible.
    /// </summary>
    private void FixedUpdate()
    {
        if(notificationText)
        {
            if(notificationText.enabled)
            {
                // The notification fades faster as it goes: 0.002 per step above alpha 0.75, 0.006
                // until 0.25, then 0.014. From full opacity that is roughly 125 + 84 + 18 ≈ 227
                // steps.
                Color ctext = notificationText.color;
                ctext.a -= 0.002f;
                if(ctext.a < 0.75f)
                {
                    ctext.a -= 0.004f;
                }
                if (ctext.a < 0.25f)
                {
                    ctext.a -= 0.008f;
                }
                if (ctext.a <= 0f)
                {
                    notificationText.enabled = false;
                    notificationText.color = new Color(1f, 1f, 1f);
                }
                else
                {
                    notificationText.color = ctext;
                }
                

            }
        }

        if(outOfRangeImage)
        {
            if(outOfRangeImage.enabled)
            {
                // The warning images lose 0.025 alpha per step, so they disappear 40 physics steps
                // after being shown.
                Color ctext = outOfRangeImage.color;
                ctext.a -= 0.025f;
                if (ctext.a <= 0f)
                {
                    outOfRangeImage.enabled = false;
                    outOfRangeImage.color = new Color(1f, 1f, 1f);
                }
                else
                {
                    outOfRangeImage.color = ctext;
                }
            }
        }

        if (noSightImage)
        {
            if (noSightImage.enabled)
            {
                Color ctext = noSightImage.color;
                ctext.a -= 0.025f;
                if (ctext.a <= 0f)
                {
                    noSightImage.enabled = false;
                    noSightImage.color = new Color(1f, 1f, 1f);
                }
                else
                {
                    noSightImage.color = ctext;
                }
            }
        }




        if (reloadWarnerImage)
        {
            if (reloadWarnerImage.enabled)
            {
                Color ctext = reloadWarnerImage.color;
                ctext.a -= 0.025f;
                if (ctext.a <= 0f)
                {
                    reloadWarnerImage.enabled = false;
                    reloadWarnerImage.color = new Color(1f, 1f, 1f);
                }
                else
                {
                    reloadWarnerImage.color = ctext;
                }
            }
        }

    }





    /// <summary>
    /// Formats whole seconds as a clock without leading zeros on the highest unit. For example, 9
    /// gives "9", 65 gives "1:05", 300 gives "5:00", 3605 gives "1:00:05" and 3725 gives "1:02:05".
    /// </summary>
    public static string SecondsToTimeFormat(int seconds)
    {
        int h = seconds / 3600;
        int m = (seconds % 3600) / 60;
        int s = (seconds % 60);

        string result = string.Empty;

        if (h > 0)
        {
            result += h + ":";
        }

        if (m > 0 || h > 0)
        {
            // Minutes are padded to two digits only when an hours part comes before them.
            if (m < 10 && h > 0)
            {
                result += "0";
            }

            result += m + ":";
        }

        // Seconds are padded only when a minutes or hours part comes before them, so values under
        // a minute stay bare.
        if (s < 10)
        {
            if (m > 0 || h > 0)
            {
                result += "0";
            }
        }

        result += s;

        return result;
    }

    /// <summary>
    /// Runs once a second from Update: updates the round clock, checks for a lost room, then does
    /// disposal and civilian upkeep.
    /// </summary>
    private void SecondlyUpdate()
    {
            float roundPassed = Time.time - roundStartTime;
            float timeRemaining = roundTime - roundPassed;
            // A finished round clamps to zero and hands over to TimeIsUp once; isTimeUpHandled
            // keeps later ticks from repeating it.
            if (timeRemaining < 0)
            {
                timeRemaining = 0;
                if (!isTimeUpHandled)
                {
                    TimeIsUp();
                }
            }

            // Truncating means 299.7 s remaining shows as "4:59".
            int tR = (int)timeRemaining;
            string trstr = SecondsToTimeFormat(tR);

            if (timeRemainingText)
            {
                timeRemainingText.text = trstr;
            }


            if (!isTimeUpHandled)
            {
                // More than 10 s without any remote status message counts as a lost room. The
                // notice repeats every second, and a positive score is reported once unless
                // TheGame disables submission; the posted flag is set even when submission is
                // disabled.
                if (lastAvatarUpdateTime < Time.time - 10f)
                {
                    ShowNotification(null, "room_disconnected");
                    if (!disconnectScorePosted && score > 0)
                    {

                        if (TheGame.instance != null && !TheGame.instance.sumbissionDisabled)
                        {
                            Social.ReportScore(score, "LEADERBOARD_ID_PLACEHOLDER",
                            (bool success) =>
                            {
                                if (success)
                                {
                                    Debug.Log("POSTED SUCCESS");
                                }
                                else
                                {
                                    Debug.Log("Post Failed !!! ");
                                }
                            });
                        }
                        else
                        {
                            Debug.Log("SBMT dsbld");
                        }

                        disconnectScorePosted = true;
                    }

                }
                else
                {
                    // While status messages still arrive, the notice is also shown when
                    // GPGController itself reports the room as not connected.
                    if (GPGController.instance && !GPGController.instance.isRoomConnected)
                    {
                        ShowNotification(null, "room_disconnected");
                    }

                }
            }


        // The cheaper animator refresh is called by name at 0.33 s and 0.66 s into each second, so
        // civilian animations update about three times a second while activation runs once.
        DoSomeDisposal();

        UpdateCivilians();
        
        Invoke("UpdateCivilianAnimators", 0.33f);
        Invoke("UpdateCivilianAnimators", 0.66f);
    }

    /// <summary>
    /// Maps each active civilian's NavMesh agent speed to animator flags: under 0.1 is idle, under
    /// 1.5 walks, anything faster runs. A sitter that starts moving becomes a random walker for
    /// good.
    /// </summary>
    public void UpdateCivilianAnimators()
    {
        for(int i = 0; i < civilians.Count; i ++)
        {
            Civilian civ = civilians[i];
            if (civ)
            {
                if (civ && civ.isActiveAndEnabled)
                {
                    if (civ.anim)
                    {
                        if (civ.myAgent)
                        {
                            float speed = civ.myAgent.velocity.magnitude;

                            if (speed < 0.1f)
                            {
                                civ.anim.SetBool("isWalking", false);
                                civ.anim.SetBool("isRunning", false);
                            }
                            else
                            {
                                if (speed < 1.5f)
                                {
                                    civ.anim.SetBool("isWalking", true);
                                    civ.anim.SetBool("isRunning", false);


                                    if (civ.isSitter)
                                    {
                                        civ.isSitter = false;
                                        civ.anim.SetBool("isSitting", false);
                                        civ.isRandomWalker = true;
                                    }

                                }
                                else
                                {
                                    civ.anim.SetBool("isWalking", false);
                                    civ.anim.SetBool("isRunning", true);

                                    if (civ.isSitter)
                                    {
                                        civ.isSitter = false;
                                        civ.anim.SetBool("isSitting", false);
                                        civ.isRandomWalker = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Places and readies the player. It runs after 1 s from Start and 3 s after each death, and
    /// does nothing once time is up.
    /// </summary>
    public void Spawn()
    {
        if(isTimeUpHandled)
        {
            return;
        }
        isSpawned = true;
        isDead = false;

        if (armature)
        {
            armature.SetActive(true);
        }

        if (skin)
        {
            skin.SetActive(true);
        }

        var spawns = FindObjectsOfType<PlayerSpawnPoint>();
        Debug.Log(spawns.Length + " sps. " + playerAvatars.Count + " avatars.");

        // The first placement spreads players by join order. For example, myOrder 5 with 4 spawn
        // points gives index 1, and -1 gives 0.
        if (!firstSpawnHappened)
        {
            Debug.Log("first spawn happening");

            int spawnIndex = myOrder;
            if(spawnIndex < 0)
            {
                spawnIndex = 0;
            }

                Debug.Log("MyOrder: " + myOrder);

            if(spawns.Length > 0)
            {
                spawnIndex = spawnIndex % spawns.Length;
                Debug.Log("SPIndex: " + spawnIndex);
                PlayerSpawnPoint sp = spawns[spawnIndex];
                transform.position = sp.transform.position;
                transform.rotation = sp.transform.rotation;


                // The camera is put 5 units behind and 2.4 units above the spawn point and settled
                // there, so the first frame does not sweep across the map.
                if (followerCam)
                {
                    Vector3 camPos = sp.transform.position;
                    camPos -= sp.transform.forward.normalized * 5f;
                    camPos.y += 2.4f;
                    followerCam.transform.position = camPos;
                    followerCam.Settle();
                }
            }


            

            firstSpawnHappened = true;

        }
        else
        {

            // A respawn first revives the Hittable, which stays in a dead state between death and
            // respawn.
            if (meHittable)
            {
                if (meHittable.isDead)
                {
                    meHittable.ReviveFromFakeDeath();
                }
            }

            // Picks the spawn point whose nearest avatar is farthest away. For example, with
            // nearest avatars 10 and 30 units from two points, the second wins. If no avatars
            // exist, the first point examined is taken at once.
            PlayerSpawnPoint sp = null;
            float maxDistance = -1f;

            for (int i = 0; i < spawns.Length; i++)
            {
                PlayerSpawnPoint currentSP = spawns[i];

                PlayerAvatar closestAvatar = null;
                float clDistance = 1000000;
                foreach(var kvp in playerAvatars)
                {
                    PlayerAvatar av = kvp.Value;
                    Vector3 distanceVector = av.transform.position - currentSP.transform.position;
                    float distance = distanceVector.magnitude;
                    if(distance < clDistance)
                    {
                        clDistance = distance;
                        closestAvatar = av;
                    }
                }

                if(closestAvatar)
                {
                    if(clDistance > maxDistance)
                    {
                        maxDistance = clDistance;
                        sp = currentSP;
                    }
                }
                else
                {
                    sp = currentSP;
                    break;
                }


            }


            if(sp)
            {
                transform.position = sp.transform.position;
                transform.rotation = sp.transform.rotation;

                if (followerCam)
                {
                    Vector3 camPos = sp.transform.position;
                    camPos -= sp.transform.forward.normalized * 5f;
                    camPos.y += 2.4f;
                    followerCam.transform.position = camPos;
                    followerCam.Settle();
                }
            }

            

        }

        // Every spawn refills a full clip and the starting spare bullets, then lets the gunner
        // refresh its counters.
        if(meGunner)
        {
            meGunner.extraBulletCount = meGunner.startingExtraBullets;
            meGunner.bulletsInClip = meGunner.clipSize;
            meGunner.ExtraBulletCountUpdated();
            meGunner.ClipBulletCountUpdated();

            
        }

        isSpawned = true;
        isDead = false;
    }

    /// <summary>
    /// Broadcasts where this player is heading as "S$x$y$z$C|V", with coordinates in whole
    /// hundredths and C for crouching or V for standing. For example, a point of (12.5, 0.25,
    /// -3.75) while standing gives "S$1250$25$-375$V".
    /// </summary>
    public void SendStatusMessage()
    {
        if(!isSpawned)
        {
            return;
        }

        if(isDead)
        {
            return;
        }

        float translate = 0f;

        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            translate = 2f;
        }

        Vector3 destinationPoint;

        // When stopped, crippled or lining up a dipcik, the current position is sent; otherwise a
        // point 2 units ahead (1 when crouching) along the last motion, which remote avatars walk
        // toward.
        if(meMover.movemode == Mover.MOVEMODE_NONE || meMover.isCrippled || dipcikTargetAvatar)
        {
            destinationPoint = transform.position;
        }
        else
        {
            float translateTowards = 2f;
            if (isOnCrouchMode)
            {
                translateTowards = 1f;
            }

            destinationPoint = transform.position + meMover.lastMotion.normalized * translateTowards;
        }

        

        string crouch;
        if (isOnCrouchMode)
        {
            crouch = "C";
        }
        else
        {
            crouch = "V";
        }




        // In the macOS editor, x and z are shifted by 2 units before encoding, and the message is
        // also fed back into GPGController's receive handler under a fixed sender string.
        string str = "S$" + ((int)((destinationPoint.x + translate) * 100f)) + "$" + ((int)(destinationPoint.y * 100f)) + "$" + ((int)((destinationPoint.z + translate) * 100f)) + "$" + crouch;
            byte[] bytearr = System.Text.Encoding.UTF8.GetBytes(str);


            if (Application.platform == RuntimePlatform.OSXEditor && GPGController.instance)
            {
                GPGController.instance.OnRealTimeMessageReceived(false, "dummy", bytearr);
            }
            // Status messages are sent unreliable, the first argument being false, so a lost one
            // is simply replaced by the next 0.2 s later.
            PlayGamesPlatform.Instance.RealTime.SendMessageToAll(false, bytearr);
    }

    /// <summary>
    /// Applies a remote jump start to that avatar's animator only; the given position is not used
    /// here.
    /// </summary>
    public void JumpStartTheAvatar(string playerID, Vector3 thePos)
    {
        if(playerAvatars.ContainsKey(playerID))
        {
            PlayerAvatar av = playerAvatars[playerID];
            if (av.anim)
            {
                av.anim.SetBool("isJumping", false);
                av.anim.SetTrigger("Jump");
            }
        }
    }

    /// <summary>
    /// Kills the avatar and drops it from the dictionary, so a later status from that player
    /// creates a fresh one.
    /// </summary>
    public void KillTheAvatar(string playerID)
    {
        if(playerAvatars.ContainsKey(playerID))
        {
            PlayerAvatar av = playerAvatars[playerID];
            av.Die();
            playerAvatars.Remove(playerID);
        }
        else
        {
            Debug.Log("Avatar not exist");
        }
    }

    /// <summary>
    /// Plays the remote avatar's fall and clears every movement, shooting and reload flag, so no
    /// other animation competes with it.
    /// </summary>
    public void CrippleTheAvatar(string playerID)
    {
        if(playerAvatars.ContainsKey(playerID))
        {
            PlayerAvatar av = playerAvatars[playerID];

            if(av.anim)
            {
                av.anim.SetTrigger("Fall");
                av.anim.ResetTrigger("Jump");
				av.anim.SetBool("isJumping", false);
                av.anim.SetBool("isShooting", false);
                av.anim.SetBool("isWalking", false);
                av.anim.SetBool("isMoving", false);
                av.anim.SetBool("isReloading", false);
            }
        }
    }

    /// <summary>
    /// Applies damage reported for a remote avatar. Reaching zero calls Die but leaves the entry in
    /// the dictionary, which UpdateAvatarStatus removes 2 s after death.
    /// </summary>
    public void AvatarGotHurt(string hurtedID, float damage)
    {
        if(playerAvatars.ContainsKey(hurtedID))
        {
            PlayerAvatar player = playerAvatars[hurtedID];
            player.health -= damage;
            if(player.health <= 0f)
            {
                player.Die();

                if (LocalizationManager.instance != null)
                {
                    ShowNotification(null,  player.name + " " + LocalizationManager.instance.GetLocalizedValue("down_"));
                } 
            }
        }
    }

    /// <summary>
    /// Starts the hitter's melee animation and aims it at the local player or at the victim's
    /// avatar. An unknown victim leaves the target unchanged.
    /// </summary>
    public void AvatarDipcikTargetedSomeone(string hitter, string hitted)
    {
        if(playerAvatars.ContainsKey(hitter))
        {
            PlayerAvatar av = playerAvatars[hitter];

            if(av.anim)
            {
                av.anim.SetBool("isDipciking", true);
            }


            if (hitted == myParticipantID)
            {
                av.dipcikTargetObject = this.gameObject;

            }
            else
            {
                if(playerAvatars.ContainsKey(hitted))
                {
                    PlayerAvatar ave = playerAvatars[hitted];
                    av.dipcikTargetObject = ave.gameObject;
                }
            }
        }
    }

    /// <summary>
    /// A kill aimed at this player is applied as 1000 damage, so the local Hittable runs its own
    /// death handling; otherwise the victim's avatar is removed.
    /// </summary>
    public void AvatarKilledSomeone(string hitter, string hitted)
    {
        if(hitted == myParticipantID)
        {
            
            if(meHittable)
            {
                meHittable.ReceiveDamage(1000f);
                meHittable.HealthUpdated();
            }
        }
        else
        {
            if (playerAvatars.ContainsKey(hitted))
            {
                PlayerAvatar av = playerAvatars[hitted];
                KillTheAvatar(hitted);
            }
        }
    }



    /// <summary>
    /// Applies a remote gunshot. hitRelativePos is the offset from the victim's position, so the
    /// blood appears where the bullet struck. A tracer and the hitter's fire sound start at its
    /// barrel tip when that exists.
    /// </summary>
    public void AvatarHittedSomeone(string hitter, string hitted, Vector3 hitRelativePos, float damage)
    {
        if (playerAvatars.ContainsKey(hitter))
        {
            PlayerAvatar av = playerAvatars[hitter];
            // The local player takes the damage through its Hittable; the death notice names the
            // shooter.
            if (hitted == myParticipantID)
            {
                Vector3 thePosition = transform.position + hitRelativePos;
                	meHittable.ReceiveDamage(damage);
                if (meHittable.isDead)
                {

                    if (LocalizationManager.instance != null)
                {
                    ShowNotification(null, av.name + " " + LocalizationManager.instance.GetLocalizedValue("shot_you"));
                } 


                    
                }
                if(av.gunBarrelTip)
                {
                    FireFakeBullet(av.gunBarrelTip.transform.position,thePosition, 100f);
                    if (av.fireSound)
                    {
                        AudioSource.PlayClipAtPoint(av.fireSound, av.gunBarrelTip.transform.position);
                    }
                }
                
                if (bloodExplosion)
                {
                    GameObject ob2 = Instantiate(bloodExplosion, thePosition, transform.rotation);
                    Destroy(ob2, 1f);
                }


            }
            else if(playerAvatars.ContainsKey(hitted))
            {
                PlayerAvatar av2 = playerAvatars[hitted];
                av2.health -= damage;
                if(av2.health <= 0f)
                {
                    av2.Die();
                   

                    if (LocalizationManager.instance != null)
                {
                    ShowNotification(null, av.name + " " + LocalizationManager.instance.GetLocalizedValue("shot_") + " " + av2.name + " " + LocalizationManager.instance.GetLocalizedValue("down_"));
                } 
                }

                Vector3 thePosition =  av2.transform.position + hitRelativePos;

                if(av.gunBarrelTip)
                {
                    FireFakeBullet(av.gunBarrelTip.transform.position,thePosition, 100f);
                    if (av.fireSound)
                    {
                        AudioSource.PlayClipAtPoint(av.fireSound, av.gunBarrelTip.transform.position);
                    }
                }

                if (bloodExplosion )
                {
                    GameObject ob2 = Instantiate(bloodExplosion, thePosition, transform.rotation);
                    Destroy(ob2, 1f);
                }

                
            }
        }
        else
        {
            Debug.Log("Hitter Not Found");
            if (hitted == myParticipantID)
            {

                Vector3 thePosition = transform.position + hitRelativePos;
                meHittable.ReceiveDamage(damage);
                if (meHittable.isDead)
                {

                    if (LocalizationManager.instance != null)
                {
                    ShowNotification(null, LocalizationManager.instance.GetLocalizedValue("shot_you"));
                } 


                    
                }
                if(meGunner && meGunner.fireSound)
                {
                    AudioSource.PlayClipAtPoint(meGunner.fireSound, transform.position);
                }
                if (bloodExplosion)
                {
                    GameObject ob2 = Instantiate(bloodExplosion, thePosition, transform.rotation);
                    Destroy(ob2, 1f);
                }


            }
            else if(playerAvatars.ContainsKey(hitted))
            {
                PlayerAvatar av2 = playerAvatars[hitted];
                av2.health -= damage;
                if(av2.health <= 0f)
                {
                    av2.Die();

                    if (LocalizationManager.instance != null)
                {
                    ShowNotification(null, av2.name + " " + LocalizationManager.instance.GetLocalizedValue("down_") );
                } 
                }

                Vector3 thePosition =  av2.transform.position + hitRelativePos;
                if(av2.gunBarrelTip)
                {
                    FireFakeBullet(av2.gunBarrelTip.transform.position,thePosition, 100f);
                    if(av2.fireSound)
                    {
                        AudioSource.PlayClipAtPoint(av2.fireSound, av2.gunBarrelTip.transform.position);
                    }
                }
                if (bloodExplosion )
                {
                    GameObject ob2 = Instantiate(bloodExplosion, thePosition, transform.rotation);
                    Destroy(ob2, 1f);
                }

                
            }
        }
    }

    /// <summary>
    /// Applies a remote melee hit. Effects appear at the local eye center or the victim avatar's
    /// head (its root when it has no head), and the dipcik hit clip plays there.
    /// </summary>
    public void AvatarDipcikedSomeone(string hitter, string hitted, float damage)
    {
        if(playerAvatars.ContainsKey(hitter))
        {
            PlayerAvatar av = playerAvatars[hitter];

            if(hitted == myParticipantID)
            {
                meHittable.ReceiveDamage(damage);
                if (meHittable.isDead)
                {

                    if (LocalizationManager.instance != null)
                {
                    ShowNotification(null, av.name + " " + LocalizationManager.instance.GetLocalizedValue("shot_you"));
                } 



                    
                }
                if (bloodExplosion && eyeCenter)
                {
                    GameObject ob2 = Instantiate(bloodExplosion, eyeCenter.transform.position, transform.rotation);
                    Destroy(ob2, 1f);
                }
                if (eyeCenter && dipcikHitClip)
                {
                    AudioSource.PlayClipAtPoint(dipcikHitClip, eyeCenter.transform.position);
                }
            }
            else
            {
                if(playerAvatars.ContainsKey(hitted))
                {
                	PlayerAvatar av2 = playerAvatars[hitted];
                	av2.health -= damage;
                	if(av2.health <= 0f)
                	{
                    	av2.Die();

                        if (LocalizationManager.instance != null)
                        {
                            ShowNotification(null, av.name + " " +LocalizationManager.instance.GetLocalizedValue("shot_") + " " + av2.name + " " +  LocalizationManager.instance.GetLocalizedValue("down_"));
                        }
                	}
                	Vector3 thePosition;
                	if(av2.head)
                	{
                    thePosition = av2.head.transform.position;
                	}
                	else
                	{
                    thePosition = av2.transform.position;
                	}
                
                
            		if (bloodExplosion)
            		{
                		GameObject ob2 = Instantiate(bloodExplosion, thePosition, transform.rotation);
                		Destroy(ob2, 1f);
            		}
                	if (dipcikHitClip)
                	{
                    AudioSource.PlayClipAtPoint(dipcikHitClip, thePosition);
                	}
                }
                
            }
        }
        else
        {
            Debug.Log("Hitter not found");
            if (hitted == myParticipantID)
            {

                meHittable.ReceiveDamage(damage);
                if (meHittable.isDead)
                {

                    if (LocalizationManager.instance != null)
                {
                    ShowNotification(null, "shot_you");
                } 



                    
                }
                if (bloodExplosion && eyeCenter)
                {
                    GameObject ob2 = Instantiate(bloodExplosion, eyeCenter.transform.position, transform.rotation);
                    Destroy(ob2, 1f);
                }
                if (eyeCenter && dipcikHitClip)
                {
                    AudioSource.PlayClipAtPoint(dipcikHitClip, eyeCenter.transform.position);
                }
            }
            else
            {
                if (playerAvatars.ContainsKey(hitted))
                {
                    PlayerAvatar av2 = playerAvatars[hitted];
                    av2.health -= damage;
                    if (av2.health <= 0f)
                    {
                        av2.Die();

                        if (LocalizationManager.instance != null)
                        {
                            ShowNotification(null, av2.name + " " + LocalizationManager.instance.GetLocalizedValue("down_") );
                        }
                    }
                    Vector3 thePosition;
                    if (av2.head)
                    {
                        thePosition = av2.head.transform.position;
                    }
                    else
                    {
                        thePosition = av2.transform.position;
                    }


                    if (bloodExplosion)
                    {
                        GameObject ob2 = Instantiate(bloodExplosion, thePosition, transform.rotation);
                        Destroy(ob2, 1f);
                    }
                    if (dipcikHitClip)
                    {
                        AudioSource.PlayClipAtPoint(dipcikHitClip, thePosition);
                    }
                }

            }
        }
    }

    /// <summary>
    /// Makes a remote avatar aim at a point and turn toward it; nothing changes if the avatar has
    /// no animator.
    /// </summary>
    public void TargetPointTheAvatar(string playerID, Vector3 thePos)
    {
        if(playerAvatars.ContainsKey(playerID))
        {
            PlayerAvatar av = playerAvatars[playerID];

            if(av.anim)
            {
                av.anim.SetBool("isShooting", true);
                av.targetedPoint = thePos;
                av.isTargetingAPoint = true;
                av.SetTheTurnSide();
            }
        }
    }

    /// <summary>
    /// Shows a remote shot: a tracer from the barrel tip, or from the avatar's root when there is
    /// none, toward the reported point. FireFakeBullet's ray reaches 5.5 × 100 = 550 units.
    /// </summary>
    public void FireBulletTheAvatar(string playerID, Vector3 thePos)
    {
        if(playerAvatars.ContainsKey(playerID))
        {
            PlayerAvatar av = playerAvatars[playerID];

            Vector3 startPos = av.transform.position;

            if(av.gunBarrelTip)
            {
                startPos = av.gunBarrelTip.transform.position;
            }
            else
            {
                Debug.Log("Avatar doesn't have barrel tip");
            }

            if(av.fireSound && av.gunBarrelTip)
            {
                AudioSource.PlayClipAtPoint(av.fireSound, av.gunBarrelTip.transform.position);
            }

            FireFakeBullet(startPos, thePos, 100f);

        }
    }

    /// <summary>
    /// A remote empty-clip click is played with the local gunner's dry-fire sound, at the avatar's
    /// barrel tip or root.
    /// </summary>
    public void DryFireTheAvatar(string playerID)
    {
        if (playerAvatars.ContainsKey(playerID))
        {
            PlayerAvatar av = playerAvatars[playerID];

            Vector3 startPos = av.transform.position;

            if (av.gunBarrelTip)
            {
                startPos = av.gunBarrelTip.transform.position;
            }
            else
            {
                Debug.Log("Avatar doesn't have barrel tip");
            }

            if (meGunner && meGunner.dryFireSound)
            {
                AudioSource.PlayClipAtPoint(meGunner.dryFireSound, startPos);
            }

        }
    }

    public void ActuallyJumpTheAvatar(string playerID)
    {
        if(playerAvatars.ContainsKey(playerID))
        {
            PlayerAvatar av = playerAvatars[playerID];
            av.ActuallyJump();
        }
    }

    public void ReloadStartTheAvatar(string playerID)
    {
        if(playerAvatars.ContainsKey(playerID))
        {
            PlayerAvatar av = playerAvatars[playerID];
            if(av.anim)
            {
                av.anim.SetBool("isReloading", true);
            }
            av.isReloading = true;
        }
    }

    public void ReloadEndTheAvatar(string playerID)
    {
        if(playerAvatars.ContainsKey(playerID))
        {
            PlayerAvatar av = playerAvatars[playerID];
            if(av.anim)
            {
                av.anim.SetBool("isReloading", false);
            }
            av.isReloading = false;
        }
    }

    /// <summary>
    /// Every status refreshes lastAvatarUpdateTime, even for an unknown ID. A known avatar that
    /// died more than 2 s ago is removed and destroyed; otherwise it walks toward newDest with the
    /// reported crouch state.
    /// </summary>
    public void UpdateAvatarStatus(string playerID, Vector3 newDest, bool onCrouch)
    {
        lastAvatarUpdateTime = Time.time;
        if(playerAvatars.ContainsKey(playerID))
        {
            PlayerAvatar avatar = playerAvatars[playerID];
            if(avatar.isDead && avatar.deathTime < (Time.time -2f))
            {
                playerAvatars.Remove(playerID);
                Destroy(avatar.gameObject);
            }
            else
            {
                avatar.destinationPoint = newDest;
                if(avatar.anim)
                {
                    avatar.anim.SetBool("isOnCrouch", onCrouch);
                }
                avatar.isCrouching = onCrouch;

            }
        }
        else
        {
            // An unknown ID gets a new avatar if it is a connected participant. The prefab is
            // chosen by that participant's index modulo the prefab count: index 3 with 2 prefabs
            // uses prefab 1. The avatar appears at the reported point.
            int theIndex = PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants().FindIndex(p => p.ParticipantId == playerID);
            if (theIndex >= 0)
            {
                GameObject prefabToUse = null;
                if (playerAvatarPrefabs.Length > 0)
                {
                    prefabToUse = playerAvatarPrefabs[theIndex % playerAvatarPrefabs.Length];
                }

                if (!prefabToUse)
                {
                    prefabToUse = backupAvatarPrefab;
                }

                if(prefabToUse)
                {
                    GameObject ob = Instantiate(prefabToUse, newDest, transform.rotation);
                    PlayerAvatar av = ob.GetComponent<PlayerAvatar>();
                    av.playerID = playerID;
                    playerAvatars.Add(playerID, av);
                    av.destinationPoint = newDest;
                    av.isCrouching = onCrouch;
                }
                else
                {
                    Debug.Log("Something is wrong with player avatar prefabs");
                }
                    
            }            
            else
            {
                Debug.Log("Something is wrong with the player index");
            }
        }
    }

    /// <summary>
    /// Shows who left, provided the localized strings are ready, and removes that player's avatar.
    /// </summary>
    public void PlayerLeft(string playerID)
    {
        string playerName = PlayGamesPlatform.Instance.RealTime.GetParticipant(playerID).DisplayName;

        if(LocalizationManager.instance != null)
        {
            if(LocalizationManager.instance.GetIsReady())
                {
                    ShowNotification(null, playerName + " " + LocalizationManager.instance.GetLocalizedValue("is_disconnected") );
                } 
        }

        if (playerAvatars.ContainsKey(playerID))
        {
            PlayerAvatar avatar = playerAvatars[playerID];
            KillTheAvatar(playerID);
        }

    }

    /// <summary>
    /// Opens the message panel with an optional sprite and a localized message, then freezes the
    /// game by setting the time scale to zero. PauserMessageOkayButtonClicked unfreezes it, and the
    /// button handlers ignore presses while it is frozen.
    /// </summary>
    public void ShowPauserMessage(Sprite imageSprite, string messageTextKey)
    {
        if(pauserMessagePanel)
        {
            pauserMessagePanel.SetActive(true);

            if(pauserMessageImage)
            {
                if(imageSprite)
                {
                    pauserMessageImage.gameObject.SetActive(true);
                    pauserMessageImage.sprite = imageSprite;
                }
                else
                {
                    pauserMessageImage.gameObject.SetActive(false);
                }
            }
            else
            {
                Debug.Log("The Player doesn't have a pauserMessageImage");
            }

            if(pauserMessageText)
            {
                if (LocalizationManager.instance != null)
                {
                    if (LocalizationManager.instance.GetIsReady())
                    {

                        pauserMessageText.text = LocalizationManager.instance.GetLocalizedValue(messageTextKey);

                    } else
                    {
                        Debug.Log("Loc Man Instance Problem");
                    }
                } else
                {
                    Debug.Log("Loc Man Instance Problem");
                }
            }
            else
            {
                Debug.Log("The Player doesn't have a pauserMessageText");
            }

            Time.timeScale = 0f;


        }
        else
        {
            Debug.Log("The Player doesn't have a pauserMessagePanel");
            

        }
    }

    /// <summary>
    /// Shows localized text at full opacity for FixedUpdate to fade. If the localization table is
    /// missing or not ready, nothing is shown.
    /// </summary>
    public void ShowNotification(Sprite imageSprite, string messageTextKey)
    {
        if (notificationText)
        {
                if (LocalizationManager.instance != null)
                {
                    if (LocalizationManager.instance.GetIsReady())
                    {

                        notificationText.text = LocalizationManager.instance.GetLocalizedValue(messageTextKey);

                        notificationText.enabled = true;
                        notificationText.color = new Color(1f, 1f, 1f, 1f);
                    }
                }

        }
    }


    /// <summary>
    /// Turns a tap at a screen position into a gun target. It first consumes a pending button-press
    /// cancel, then checks that the player is spawned, alive and fully set up.
    /// </summary>
    void SingleTap(Vector3 screenPos)
    {
        if(willCancelASingleTap)
        {
            willCancelASingleTap = false;
            return;
        }


        if (!isSpawned)
        {
            return;
        }

        if(!meHittable)
        {
            Debug.Log("No Hittable in Player. Singletap cancelled");
            return;
        }

        if (!meMover)
        {
            Debug.Log("No Mover in Player. Singletap cancelled");
            return;
        }

        if (meHittable.isDead)
        {
            Debug.Log("Dead Hittable in Player. Singletap cancelled");
            return;
        }

        Ray shootRay = Camera.main.ScreenPointToRay(screenPos);

        RaycastHit shootHit;


        // The tap ray hits only floor, walls and bullet targets, so players and civilians on other
        // layers do not stop it.
        int shootableMask = LayerMask.GetMask("FloorLayer") | LayerMask.GetMask("WallsLayer") | LayerMask.GetMask("BulletTargetLayer");


        if (Physics.Raycast(shootRay, out shootHit, camRayLength, shootableMask))
        {
            GameObject theObjectHit = shootHit.collider.gameObject;
            int otherLayer = theObjectHit.layer;
            Vector3 thePoint = shootHit.point;
            if (meGunner)
            {
                Vector3 differenceVector;
                if (meGunner.myGunAH)
                {
                    if (meGunner.myGunAH.barrelTip)
                    {
                        differenceVector = thePoint - meGunner.myGunAH.barrelTip.transform.position;
                    }
                    else
                    {
                        differenceVector = thePoint - meGunner.myGunAH.transform.position;
                    }

                }
                else
                {
                    differenceVector = thePoint - transform.position;
                }


                float distance = differenceVector.magnitude;

                meGunner.isTargetingAPoint = true;
                meGunner.targetedPoint = thePoint;

                // A tap on a bullet target locks onto that object and aims at its transform
                // position instead of the exact surface point.
                if (otherLayer == LayerMask.NameToLayer("BulletTargetLayer"))
                {
                    meGunner.targetedObject = theObjectHit;
                    meGunner.targetedPoint = theObjectHit.transform.position;

                }
                else
                {
                    meGunner.targetedObject = null;
                }

                // The chosen point is broadcast as "T$x$y$z" in hundredths; then the legs are
                // turned toward it.
                PlayerTargetedPoint(meGunner.targetedPoint);
                SetTheTurnSide();


                

            }
            else
            {
                Debug.Log("No Gunner of MPC");
            }

        }
        else
        {
            // A tap that hits nothing within 200 units shows the no-sight warning, which
            // FixedUpdate fades.
            noSightImage.enabled = true;
        }
    }

    /// <summary>
    /// Sets the strafe flags on both the animator and the Mover. Within 50° of facing, in the air,
    /// or when hardly moving, both are cleared. Otherwise the side is decided by the angle to
    /// transform.right: for example, a target 70° to the right gives 20° to the right vector, so
    /// enemyToTheRight is set.
    /// </summary>
    public void SetTheTurnSide()
    {

        Vector3 dif = meGunner.targetedPoint - transform.position;
        
        dif.y = 0f;
        float theAngle = Vector3.Angle(transform.forward, dif);
        if(theAngle <= 50f || !meMover.isOnGround || meMover.targetedMotionSpeed < 0.01f)
        {
            anim.SetBool("enemyToTheLeft", false);
            meMover.enemyToTheLeft = false;

            anim.SetBool("enemyToTheRight", false);
            meMover.enemyToTheRight = false;
        }
        else
        {
            float otherAngle = Vector3.Angle(transform.right, dif);
            if(otherAngle <= 90f)
            {

                anim.SetBool("enemyToTheRight", true);
                meMover.enemyToTheRight = true;

                anim.SetBool("enemyToTheLeft", false);
                meMover.enemyToTheLeft = false;
            }
            else
            {
                anim.SetBool("enemyToTheLeft", true);
                meMover.enemyToTheLeft = true;


                anim.SetBool("enemyToTheRight", false);
                meMover.enemyToTheRight = false;
            }

        }

    }


    /// <summary>
    /// These button helpers disable both the Button and its image, so a hidden button can neither
    /// be seen nor pressed.
    /// </summary>
    public void DisableDipcikButton()
    {
        if(dipcikButton)
        {
            dipcikButton.enabled = false;
            if(dipcikButton.image)
            {
                dipcikButton.image.enabled = false;
            }
        }
    }

    public void EnableDipcikButton()
    {
        if (dipcikButton)
        {
            dipcikButton.enabled = true;
            if (dipcikButton.image)
            {
                dipcikButton.image.enabled = true;
            }
        }
    }

    public void DisableCrouchButton()
    {
        if (crouchButton)
        {
            crouchButton.enabled = false;
            if (crouchButton.image)
            {
                crouchButton.image.enabled = false;
            }
        }
    }

    public void EnableCrouchButton()
    {
        if (crouchButton)
        {
            crouchButton.enabled = true;
            if (crouchButton.image)
            {
                crouchButton.image.enabled = true;
            }
        }
    }



    /// <summary>
    /// Hiding reload also hides the gunner's clip and spare-bullet indicators; EnableReloadButton
    /// shows all of them again.
    /// </summary>
    public void DisableReloadButton()
    {
        if (reloadButton)
        {
            reloadButton.enabled = false;
            if (reloadButton.image)
            {
                reloadButton.image.enabled = false;
            }
        }

        if(meGunner)
        {
            if(meGunner.clipBulletIndicator)
            {
                meGunner.clipBulletIndicator.SetActive(false);
            }

            if(meGunner.extraBulletIndicator)
            {
                meGunner.extraBulletIndicator.SetActive(false);
            }
        }
    }

    public void EnableReloadButton()
    {
        if (reloadButton)
        {
            reloadButton.enabled = true;
            if (reloadButton.image)
            {
                reloadButton.image.enabled = true;
            }
        }

        if(meGunner)
        {
            if(meGunner.clipBulletIndicator)
            {
                meGunner.clipBulletIndicator.SetActive(true);
            }

            if(meGunner.extraBulletIndicator)
            {
                meGunner.extraBulletIndicator.SetActive(true);
            }
        }
    }

    public void DisableJumpButton()
    {
        if (jumpButton)
        {
            jumpButton.enabled = false;
            if (jumpButton.image)
            {
                jumpButton.image.enabled = false;
            }
        }
    }

    public void EnableJumpButton()
    {
        if (jumpButton)
        {
            jumpButton.enabled = true;
            if (jumpButton.image)
            {
                jumpButton.image.enabled = true;
            }
        }
    }

    /// <summary>
    /// Handles the local death: leaves a drop box with bullets, clears targeting and turning,
    /// resets animator flags to standing on the ground, broadcasts "D" reliably, and asks for a
    /// respawn in 3 s, which Spawn ignores once time is up.
    /// </summary>
    public void PlayerDied()
    {
        isDead = true;
        isSpawned = false;
        
        if(dropBoxPrefab)
        {
            GameObject dropbox = Instantiate(dropBoxPrefab, transform.position, transform.rotation);
            Collectable coll = dropbox.GetComponent<Collectable>();
            if (coll)
            {
                coll.bulletCount = dropboxBulletCount;
                coll.knifeCount = 0;
            }
        }

        

        if (meGunner)
        {
            meGunner.targetedObject = null;
            meGunner.isTargetingAPoint = false;
        }

        if (meMover)
        {
            meMover.StopTurningToTargetHittable();
        }

        if (anim)
        {
            anim.SetBool("isMoving", false);
            anim.SetBool("isJumping", false);
            anim.SetBool("isDipciking", false);
            anim.SetBool("isShooting", false);
            anim.SetBool("isReloading", false);
            anim.SetBool("isWalking", false);
            anim.SetBool("isOnCrouch", false);
            anim.SetBool("isOnGround", true);
            isOnCrouchMode = false;

        }



        string str = "D";
        byte[] bytearr = System.Text.Encoding.UTF8.GetBytes(str);
        if (Application.platform == RuntimePlatform.OSXEditor && GPGController.instance)
        {
            GPGController.instance.OnRealTimeMessageReceived(true, "dummy", bytearr);
        }
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, bytearr);

        Invoke("Spawn", 3f);

    }


    /// <summary>
    /// The senders below encode one event each as text; positions and damage are whole hundredths,
    /// and the events go reliable. In the macOS editor, most of them also loop the message back
    /// into GPGController.
    /// </summary>
    public void PlayerDryFired()
    {
        string str = "X";
        byte[] bytearr = System.Text.Encoding.UTF8.GetBytes(str);
        if (Application.platform == RuntimePlatform.OSXEditor && GPGController.instance)
        {
            GPGController.instance.OnRealTimeMessageReceived(true, "dummy", bytearr);
        }
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, bytearr);
    }

    /// <summary>
    /// Shot that hit no avatar: "F$x$y$z" is the impact or far end point, in hundredths.
    /// </summary>
    public void PlayerFiredBullet(Vector3 toThePoint)
    {
        string str = "F$" + ((int)(toThePoint.x *100f)) + "$" + ((int)(toThePoint.y *100f)) + "$" + ((int)(toThePoint.z *100f));
        byte[] bytearr = System.Text.Encoding.UTF8.GetBytes(str);
        if (Application.platform == RuntimePlatform.OSXEditor && GPGController.instance)
        {
            GPGController.instance.OnRealTimeMessageReceived(true, "dummy", bytearr);
        }
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, bytearr);
    }

    public void PlayerCrippled()
    {
        string str = "C";
        byte[] bytearr = System.Text.Encoding.UTF8.GetBytes(str);
        if (Application.platform == RuntimePlatform.OSXEditor && GPGController.instance)
        {
            GPGController.instance.OnRealTimeMessageReceived(true, "dummy", bytearr);
        }
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, bytearr);
    }

    public void PlayerTargetedPoint(Vector3 thePoint)
    {
        string str = "T$" + ((int)(thePoint.x * 100f)) + "$" + ((int)(thePoint.y * 100f)) + "$" + ((int)(thePoint.z * 100f));
        byte[] bytearr = System.Text.Encoding.UTF8.GetBytes(str);
        if (Application.platform == RuntimePlatform.OSXEditor && GPGController.instance)
        {
            GPGController.instance.OnRealTimeMessageReceived(true, "dummy", bytearr);
        }
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, bytearr);
    }

    /// <summary>
    /// Jump announcement with the current position, shifted by 2 units on x and z in the macOS
    /// editor, like status messages.
    /// </summary>
    public void PlayerClickedJump()
    {
        float translate = 0f;

        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            translate = 2f;
        }

        string str = "J$" + ((int)((transform.position.x + translate) * 100f)) + "$" + ((int)(transform.position.y * 100f)) + "$" + ((int)((transform.position.z + translate) * 100f));
        byte[] bytearr = System.Text.Encoding.UTF8.GetBytes(str);


        if (Application.platform == RuntimePlatform.OSXEditor && GPGController.instance)
        {
            GPGController.instance.OnRealTimeMessageReceived(true, "dummy", bytearr);
        }
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, bytearr);
    }

    /// <summary>
    /// The actual leave-the-ground moment is sent unreliable, the same way as status messages.
    /// </summary>
    public void PlayerActuallyJumped()
    {
        string str = "AJ" ;
        byte[] bytearr = System.Text.Encoding.UTF8.GetBytes(str);


        if (Application.platform == RuntimePlatform.OSXEditor && GPGController.instance)
        {
            GPGController.instance.OnRealTimeMessageReceived(false, "dummy", bytearr);
        }
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(false, bytearr);
    }

    /// <summary>
    /// In the macOS editor, the victim is replaced with the local ID so the looped-back message
    /// targets this player.
    /// </summary>
    public void PlayerDipcikTargetedSomeone(string victimID)
    {
        if(Application.platform == RuntimePlatform.OSXEditor)
        {
            victimID = myParticipantID;
        }

        string str = "D$" + victimID;
        byte[] bytearr = System.Text.Encoding.UTF8.GetBytes(str);


        if (Application.platform == RuntimePlatform.OSXEditor && GPGController.instance)
        {
            GPGController.instance.OnRealTimeMessageReceived(true, "dummy", bytearr);
        }
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, bytearr);
    }

    /// <summary>
    /// Kill notice; unlike the other senders it is not looped back in the editor.
    /// </summary>
    public void PlayerKilledPlayer(string victimID)
    {
        string str = "K$" + victimID;
        byte[] bytearr = System.Text.Encoding.UTF8.GetBytes(str);
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, bytearr);
    }


    /// <summary>
    /// Hit notice "H$x$y$z$victim$damage": the offset from the victim's position and the damage,
    /// both in hundredths. For example, 37.5 damage becomes 3750.
    /// </summary>
    public void PlayerHittedPlayer(string victimID, Vector3 hitRelativePos, float damage)
    {
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            victimID = myParticipantID;
        }

        string str = "H$" + ((int)(hitRelativePos.x * 100f)) + "$" + ((int)(hitRelativePos.y * 100f)) + "$" + ((int)(hitRelativePos.z * 100f)) + "$" + victimID + "$" + ((int)(damage * 100f));
        byte[] bytearr = System.Text.Encoding.UTF8.GetBytes(str);

        if (Application.platform == RuntimePlatform.OSXEditor && GPGController.instance)
        {
            GPGController.instance.OnRealTimeMessageReceived(true, "dummy", bytearr);
        }
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, bytearr);
    }


    public void PlayerDipcikedPlayer(string victimID, float damage)
    {
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            victimID = myParticipantID;
        }

        string str = "D$" + victimID + "$" + ((int)(damage * 100f));
        byte[] bytearr = System.Text.Encoding.UTF8.GetBytes(str);

        if (Application.platform == RuntimePlatform.OSXEditor && GPGController.instance)
        {
            GPGController.instance.OnRealTimeMessageReceived(true, "dummy", bytearr);
        }
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, bytearr);
    }


    /// <summary>
    /// Self-inflicted damage, such as from a fall, is reported as "H$" followed by the damage in
    /// hundredths.
    /// </summary>
    public void PlayerGotHurt(float damage)
    {
        string str = "H$"  + ((int)(damage * 100f));
        byte[] bytearr = System.Text.Encoding.UTF8.GetBytes(str);

        if (Application.platform == RuntimePlatform.OSXEditor && GPGController.instance)
        {
            GPGController.instance.OnRealTimeMessageReceived(true, "dummy", bytearr);
        }
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, bytearr);
    }

    /// <summary>
    /// Toggles crouch. The player stops by making the destination its current spot, and the button
    /// then shows the sprite for the opposite action.
    /// </summary>
    public void CrouchButtonClicked()
    {
        willCancelASingleTap = true;

        if(!isSpawned)
        {
            return;
        }

        if(Time.timeScale < 0.01f)
        {
            return;
        }

        if (meMover)
        {
            meMover.destinationPoint = transform.position;
        }

        if(isOnCrouchMode)
        {
            isOnCrouchMode = false;

            if (anim)
            {
                anim.SetBool("isOnCrouch", false);
            }

            if (crouchButton)
            {
                if(crouchButtonSprite)
                {
                    crouchButton.image.sprite = crouchButtonSprite;
                }
            }

        }
        else
        {
            isOnCrouchMode = true;


            if (anim)
            {
                anim.SetBool("isOnCrouch", true);
            }

            if (crouchButton)
            {
                if (standButtonSprite)
                {
                    crouchButton.image.sprite = standButtonSprite;
                }
            }

        }

    }


    /// <summary>
    /// Starts a reload only with spare bullets, a clip that is not full and no active target. It
    /// sets the animator flag and broadcasts "R".
    /// </summary>
    public void ReloadButtonClicked()
    {
        willCancelASingleTap = true;

        if (!isSpawned)
        {
            return;
        }

        if (Time.timeScale < 0.01f)
        {
            return;
        }

        if (anim)
        {
            if (meGunner)
            {
                if (meGunner.extraBulletCount > 0)
                {
                    if (meGunner.bulletsInClip < meGunner.clipSize)
                    {
                        if (!meGunner.isTargetingAPoint)
                        {
                            anim.SetBool("isReloading", true);
                            PlayerStartedReloading();
                        }
                    }
                }
            }
        }
    }


    public void PlayerStartedReloading()
    {
        string str = "R" ;
        byte[] bytearr = System.Text.Encoding.UTF8.GetBytes(str);
        if (Application.platform == RuntimePlatform.OSXEditor && GPGController.instance)
        {
            GPGController.instance.OnRealTimeMessageReceived(true, "dummy", bytearr);
        }
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, bytearr);
    }

    public void PlayerEndedReloading()
    {
        string str = "F" ;
        byte[] bytearr = System.Text.Encoding.UTF8.GetBytes(str);
        if (Application.platform == RuntimePlatform.OSXEditor && GPGController.instance)
        {
            GPGController.instance.OnRealTimeMessageReceived(true, "dummy", bytearr);
        }
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, bytearr);
    }


    /// <summary>
    /// Starts the melee swing and stops in place, then picks the closest living PlayerAvatar within
    /// 6 units from every avatar in the scene, not just those in the dictionary. Without one, the
    /// swing still plays but hits nobody.
    /// </summary>
    public void DipcikButtonClicked()
    {
        willCancelASingleTap = true;

        if (!isSpawned)
        {
            return;
        }

        if (Time.timeScale < 0.01f)
        {
            return;
        }

        if(anim)
        {
            anim.SetBool("isDipciking", true);
            anim.SetBool("isMoving", false);
            anim.SetBool("isShooting", false);
        }

        if (meMover)
        {
            meMover.destinationPoint = transform.position;
        }

        PlayerAvatar closestAvatar = null;
        float clDistance = 10000f;
        var allAvatars = FindObjectsOfType<PlayerAvatar>();
        for (int i = 0; i < allAvatars.Length; i ++)
        {
            PlayerAvatar av = allAvatars[i];
            if(!av.isDead)
            {
                Vector3 distanceVector = av.transform.position - transform.position;
            float distance = distanceVector.magnitude;
            if (distance < 6f)
            {


                if (distance < clDistance)
                {
                    clDistance = distance;
                    closestAvatar = av;
                }
            }
            }
            
        }

        // The gunner aims at the target's head, or its root when there is none, and the choice is
        // broadcast so other players see the swing aimed.
        if (closestAvatar)
        {
            dipcikTargetAvatar = closestAvatar;

            if (meGunner)
            {
                meGunner.targetedObject = dipcikTargetAvatar.gameObject;
                if (dipcikTargetAvatar.head)
                {
                    meGunner.targetedObject = dipcikTargetAvatar.head;
                }
                meGunner.isTargetingAPoint = true;
            }




            PlayerDipcikTargetedSomeone(dipcikTargetAvatar.playerID);
        }

    }



    public void DipcikSwingStarted()
    {
        if(dipcikSwingClip && meGunner && meGunner.myGunAH)
        {
            AudioSource.PlayClipAtPoint(dipcikSwingClip, meGunner.myGunAH.transform.position);
        }
    }

    /// <summary>
    /// Ends the swing. A hit counts only if the gun object is within 0.8 units of the target's
    /// head; it costs 150 health, adds a kill at zero and is broadcast. Targeting is cleared
    /// whether or not it landed.
    /// </summary>
    public void DipcikSwingEnded()
    {
        if(anim)
        {
            anim.SetBool("isDipciking", false);
        }

        if(dipcikTargetAvatar && !dipcikTargetAvatar.isDead)
        {
            if(meGunner && meGunner.myGunAH && dipcikTargetAvatar.head)
            {
                Vector3 dif = dipcikTargetAvatar.head.transform.position - meGunner.myGunAH.transform.position;
                if(dif.magnitude < 0.8f)
                {
                    dipcikTargetAvatar.health -= dipcikDamage;
                    if(dipcikTargetAvatar.health <= 0f)
                    {
                        score++;
                        ScoreUpdated();

                        if(LocalizationManager.instance != null)
                        {
                            ShowNotification(null,  dipcikTargetAvatar.name + " " + LocalizationManager.instance.GetLocalizedValue("down_") );
                        } 
                    }
                    if(bloodExplosion)
                    {
                        GameObject ob2 = Instantiate(bloodExplosion, dipcikTargetAvatar.head.transform.position, transform.rotation);
                        Destroy(ob2, 1f);
                    }
                    if(dipcikHitClip)
                    {
                        AudioSource.PlayClipAtPoint(dipcikHitClip, dipcikTargetAvatar.head.transform.position);
                    }

                    PlayerDipcikedPlayer(dipcikTargetAvatar.playerID, dipcikDamage);
                }
            }
            else
            {
                Debug.Log("Dipcik Components are missing");
            }
        }
        else
        {
            Debug.Log("DipcikTargetAvatar not exist or dead");
        }

        dipcikTargetAvatar = null;
        if(meGunner)
        {
            meGunner.targetedObject = null;
            meGunner.isTargetingAPoint = false;
        }

        if(meMover)
        {
            meMover.StopTurningToTargetHittable();
        }
    }

    public void ThrowSwingStarted()
    {
    }

    /// <summary>
    /// True only when a ray from the point toward this player first strikes something on
    /// PlayerLayer. Crouching aims at the upper visible point, otherwise at the hit center or root.
    /// A ray that reaches the target distance without striking anything returns false.
    /// </summary>
    public bool AmIVisibleFromThatPoint(Vector3 thePoint)
    {
        if (!meHittable || meHittable.isDead)
        {
            return false;
        }

        Vector3 hitDirection = new Vector3();
        if (isOnCrouchMode && meHittable.upperVisiblePoint)
        {

            hitDirection = meHittable.upperVisiblePoint.transform.position - thePoint;
        }
        else if (meHittable.hitCenter)
        {
            hitDirection = meHittable.hitCenter.transform.position - thePoint;
        }
        else
        {
            hitDirection = meHittable.transform.position - thePoint;
        }

        float dist = hitDirection.magnitude;
        RaycastHit toHittableHit;
        if (Physics.Raycast(thePoint, hitDirection, out toHittableHit, dist, LayerMask.GetMask("PlayerLayer") | LayerMask.GetMask("WallsLayer") | LayerMask.GetMask("FloorLayer") | LayerMask.GetMask("BulletTargetLayer")))
        {
            int otherLayer = toHittableHit.collider.gameObject.layer;
            if (otherLayer == LayerMask.NameToLayer("PlayerLayer"))
            {

                return true;
            }
            else
            {

                return false;
            }
        }
        else
        {

            return false;
        }
    }

    /// <summary>
    /// Casts from the eye center toward the target's hit center up to 500 units. It succeeds only
    /// if the first floor, wall or bullet-target collider carries that same Hittable on its own
    /// object.
    /// </summary>
    public bool DoISeeThatHittable(Hittable htbl)
    {

        if(!eyeCenter)
        {
            Debug.Log("I dont have EYES!");
            return false;
        }

        Vector3 hittablePos = htbl.transform.position;

        if(htbl.hitCenter)
        {
            hittablePos = htbl.hitCenter.transform.position;
        }

        RaycastHit shootHit;
        Vector3 directVector = hittablePos - eyeCenter.transform.position;
        if (Physics.Raycast(eyeCenter.transform.position, directVector, out shootHit, 500f, LayerMask.GetMask("FloorLayer") | LayerMask.GetMask("WallsLayer") | LayerMask.GetMask("BulletTargetLayer")))
        {
            Hittable hit = shootHit.collider.gameObject.GetComponent<Hittable>();

            if(hit == htbl)
            {
                return true;
            }

        }

        return false;
    }

    /// <summary>
    /// Completes a knife throw. The throw happens only if the target is visible within 30 units,
    /// the same test as DoISeeThatHittable with a shorter ray. A knife is used up; otherwise the
    /// no-sight warning appears and the count is unchanged.
    /// </summary>
    public void ThrowSwingEnded()
    {

        if (!meHittable)
        {
            return;
        }

        if(meHittable.isDead)
        {
            return;
        }



        bool canBeHit = false;
        if(myKnife && eyeCenter && knifeThrowTarget && !knifeThrowTarget.isDead)
        {
            Vector3 hittablePos = knifeThrowTarget.transform.position;

            if (knifeThrowTarget.hitCenter)
            {
                hittablePos = knifeThrowTarget.hitCenter.transform.position;
            }

            RaycastHit shootHit;
            Vector3 directVector = hittablePos - eyeCenter.transform.position;
            if (Physics.Raycast(eyeCenter.transform.position, directVector, out shootHit, knifeThrowRange * 1.2f, LayerMask.GetMask("FloorLayer") | LayerMask.GetMask("WallsLayer") | LayerMask.GetMask("BulletTargetLayer")))
            {
                Hittable hit = shootHit.collider.gameObject.GetComponent<Hittable>();

                if(hit == knifeThrowTarget)
                {
                    canBeHit = true;
                }
            }
        }

        if(canBeHit)
        {
            knifeCount--;
            KnifeCountUpdated();

            if(myKnife)
            {
                MeshRenderer mr = myKnife.GetComponent<MeshRenderer>();
                if(mr)
                {
                    mr.enabled = false;
                }

                if(dipcikSwingClip)
                {
                    AudioSource.PlayClipAtPoint(dipcikSwingClip, myKnife.transform.position);
                }
            }


        }
        else
        {
            noSightImage.enabled = true;
        }

        if(anim)
        {
            anim.SetBool("isThrowing", false);

            // After a throw, the next knife is drawn if any remain; with none left the player
            // switches back to the gun.
            if(canBeHit)
            {
                if(knifeCount > 0)
                {
                    anim.SetBool("isPullingKnife", true);
                }
                else
                {
                    GunSelectButtonClicked();
                }

            }
        }

        if(myKnife && knifeThrowTarget && !knifeThrowTarget.isDead)
        {
            Vector3 hittablePos = knifeThrowTarget.transform.position;
            if(knifeThrowTarget.hitCenter)
            {
                hittablePos = knifeThrowTarget.hitCenter.transform.position;
            }

            if(canBeHit)
            {

                // The knife flies straight at 80 units per second for distance / 80 seconds, and
                // its lifetime is twice that. Its turn speed is scaled by 30 / distance, so a
                // 20-unit throw turns 1.5 times as fast.
                Vector3 differenceVector = hittablePos - myKnife.transform.position;
                Vector3 launchVector = differenceVector;
                launchVector.y -= differenceVector.magnitude * 40f;
                
                GameObject ob = Instantiate(thrownKnife, myKnife.transform.position, Quaternion.LookRotation(-launchVector));
                float dirmag = differenceVector.magnitude;
                float timeToExpireAfter = dirmag / knifeThrowVelocity;
                Knife kn = ob.GetComponent<Knife>();
                if(kn)
                {
                    kn.damage = knifeThrowDamage;
                    kn.lifeTime = timeToExpireAfter * 2f;

                    kn.targetRotation = Quaternion.LookRotation(differenceVector);

                    kn.turnSpeed *= 30f  / dirmag;

                    
                    kn.flyTime = timeToExpireAfter;
                    kn.targetHittable = knifeThrowTarget;
                }
                // The upward speed g·t/2 cancels gravity's drop over the flight time t, so the
                // knife is back at straight-line height on arrival. For example, 20 units gives t
                // = 0.25 s and about 1.23 units per second upward.
                float upwardSpeedNeeded = (timeToExpireAfter * -Physics.gravity.y)/2f;
                Rigidbody rb = ob.GetComponent<Rigidbody>();
                if(rb)
                {
                    rb.velocity = (differenceVector.normalized * knifeThrowVelocity) + new Vector3(0f,upwardSpeedNeeded, 0f);
                }

            }
        }

        knifeThrowTarget = null;


    }

    /// <summary>
    /// Enters knife mode if knives remain. Any reload is cancelled and "F" is broadcast; the
    /// gun-only buttons are hidden and the gun button and knife count are shown. It returns early
    /// while the gun object is inactive, that is, while the knife is already out.
    /// </summary>
    public void KnifeSelectButtonClicked()
    {

        willCancelASingleTap = true;

        if (!isSpawned)
        {
            return;
        }

        if (Time.timeScale < 0.01f)
        {
            return;
        }

        if (meGunner)
        {
            if (meGunner.myGunAH)
            {
                if (!meGunner.myGunAH.isActiveAndEnabled)
                {
                    return;
                }
            }
        }

        if (knifeCount > 0)
        {
            isOnKnifeMode = true;
            if (anim)
            {
                anim.SetBool("isPullingKnife", true);

                anim.SetBool("isReloading", false);
                PlayerEndedReloading();


            }
            if (knifeButton)
            {
                knifeButton.enabled = false;
                if (knifeButton.image)
                {
                    knifeButton.image.enabled = false;
                }
            }
            if (gunButton)
            {
                gunButton.enabled = true;
                if (gunButton.image)
                {
                    gunButton.image.enabled = true;
                }
            }


            if (dipcikButton)
            {
                dipcikButton.enabled = false;
                if (dipcikButton.image)
                {
                    dipcikButton.image.enabled = false;
                }
            }
            if (reloadButton)
            {
                reloadButton.enabled = false;
                if (reloadButton.image)
                {
                    reloadButton.image.enabled = false;
                }

                Text rbtext = reloadButton.GetComponentInChildren<Text>(true);

                if(rbtext)
                {
                    rbtext.enabled = false;
                }
            }

            if (knivesImage)
            {
                knivesImage.enabled = true;
            }

            if (knifeCountText)
            {
                knifeCountText.enabled = true;
            }
        }


    }


    /// <summary>
    /// Hides the gun object and shows the held knife. This inactive gun is the state that the two
    /// select handlers test to decide which switch is allowed.
    /// </summary>
    public void KnifeGrabbed()
    {
        if (meGunner)
        {
            if (meGunner.myGunAH)
            {
                meGunner.myGunAH.gameObject.SetActive(false);
            }
        }
        if (myKnife)
        {
            MeshRenderer mr = myKnife.GetComponent<MeshRenderer>();
            if (mr)
            {
                mr.enabled = true;
            }
        }
        if (anim)
        {
            anim.SetBool("isPullingKnife", false);
        }
    }



    public void KnifePullEnded()
    {
        if (anim)
        {
            anim.SetBool("isPullingKnife", false);
        }
        else
        {
            Debug.Log("KnifePullEnded no anim");
        }
    }

    /// <summary>
    /// Returns to gun mode. It returns early while the gun object is still active, then restores
    /// the gun buttons, and the knife button if any knives remain; GunGrabbed later shows the gun.
    /// </summary>
    public void GunSelectButtonClicked()
    {

        willCancelASingleTap = true;

        if (!isSpawned)
        {
            return;
        }

        if (Time.timeScale < 0.01f)
        {
            return;
        }

        if (meGunner)
        {
            if (meGunner.myGunAH)
            {
                if (meGunner.myGunAH.isActiveAndEnabled)
                {
                    return;
                }
            }
        }



        isOnKnifeMode = false;

        if (anim)
        {
            anim.SetBool("isPullingGun", true);
        }

        if (gunButton)
        {
            gunButton.enabled = false;
            if (gunButton.image)
            {
                gunButton.image.enabled = false;
            }
        }

        if (knifeButton)
        {
            if (knifeCount > 0)
            {
                knifeButton.enabled = true;
                if (knifeButton.image)
                {
                    knifeButton.image.enabled = true;
                }
            }
        }




        if (dipcikButton)
        {
            dipcikButton.enabled = true;
            if (dipcikButton.image)
            {
                dipcikButton.image.enabled = true;
            }
        }

        if (reloadButton)
        {
            reloadButton.enabled = true;
            if (reloadButton.image)
            {
                reloadButton.image.enabled = true;
            }

            Text rbtext = reloadButton.GetComponentInChildren<Text>(true);

            if(rbtext)
            {
                rbtext.enabled = true;
            }
        }




        if (knivesImage)
        {
            knivesImage.enabled = false;
        }

        if (knifeCountText)
        {
            knifeCountText.enabled = false;
        }

    }



    public void GunGrabbed()
    {
        if (meGunner)
        {
            if (meGunner.myGunAH)
            {
                meGunner.myGunAH.gameObject.SetActive(true);
            }
        }
        if (myKnife)
        {
            MeshRenderer mr = myKnife.GetComponent<MeshRenderer>();
            if (mr)
            {
                mr.enabled = false;
            }
        }
    }


    /// <summary>
    /// Ends the draw animation and hides the knife button when no knives are left.
    /// </summary>
    public void GunPullEnded()
    {
        if (anim)
        {
            anim.SetBool("isPullingGun", false);
        }

        if(knifeButton)
        {
            if(knifeCount < 1)
            {
                knifeButton.enabled = false;
                if (knifeButton.image)
                {
                    knifeButton.image.enabled = false;
                }
            }
        }


    }


    /// <summary>
    /// Refreshes the knife label, and shows the knife button again when knives are available while
    /// in gun mode.
    /// </summary>
    public void KnifeCountUpdated()
    {
        if (knifeCountText)
        {
            knifeCountText.text = knifeCount.ToString();
        }

        if (knifeButton)
        {
            if(knifeCount > 0 && !isOnKnifeMode)
            {
                knifeButton.enabled = true;
                if (knifeButton.image)
                {
                    knifeButton.image.enabled = true;
                }
            }


        }
    }

    public void ScoreUpdated()
    {
        if(scoreText)
        {
            scoreText.text = score.ToString();
        }
    }


    public void ContinueButtonClicked()
    {

        willCancelASingleTap = true;

        if (pauserMainPanel)
        {
            pauserMainPanel.SetActive(false);
        }
        if (exitSurePanel)
        {
            exitSurePanel.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the pause menu unless a message panel is already up. The game is not frozen here; only
    /// ShowPauserMessage changes the time scale.
    /// </summary>
    public void PauserButtonClicked()
    {

        willCancelASingleTap = true;

        if (pauserMessagePanel)
        {
            if (pauserMessagePanel.activeSelf)
            {
                return;
            }
        }

        if (pauserMainPanel)
        {
            pauserMainPanel.SetActive(true);
        }
        if (exitSurePanel)
        {
            exitSurePanel.SetActive(false);


        }

    }

    public void PauserExitButtonClicked()
    {
        willCancelASingleTap = true;

        if (exitSurePanel)
        {
            exitSurePanel.SetActive(true);
        }
        if (pauserMainPanel)
        {


            pauserMainPanel.SetActive(false);
        }


    }

    /// <summary>
    /// Closes the message panel and restores normal time, the counterpart of the freeze in
    /// ShowPauserMessage.
    /// </summary>
    public void PauserMessageOkayButtonClicked()
    {

        willCancelASingleTap = true;

        if (pauserMessagePanel)
        {
            pauserMessagePanel.SetActive(false);
        }

        Time.timeScale = 1f; Time.fixedDeltaTime = StartupManager.defaultFixedDeltaTime * Time.timeScale;



    }


    /// <summary>
    /// Leaves the match: hides panels, marks the scene loader, leaves the room, starts loading the
    /// menu, shows an interstitial if anything was scored, and restores normal time.
    /// </summary>
    public void ExitSureButtonClicked()
    {

        willCancelASingleTap = true;

        if (exitSurePanel)
        {
            exitSurePanel.SetActive(false);
        }

        if (timeUpPanel)
        {
            timeUpPanel.SetActive(false);
        }

        if (pauserMainPanel)
        {


            pauserMainPanel.SetActive(false);
        }

        if(SceneLoader.instance)
        {
            SceneLoader.instance.willSpawnNearMultiStarter = true;
        }
        PlayGamesPlatform.Instance.RealTime.LeaveRoom();

        LoadBackToTheMainMenuScene();

        if (score > 0)
        {
            ShowTheInter();
        }

        Time.timeScale = 1f;

    }

    /// <summary>
    /// Shows the loading wheel, hides the pause button and loads the scene of the scene loader's
    /// current chapter.
    /// </summary>
    public void LoadBackToTheMainMenuScene()
    {
        if(rotatingWheel)
        {
            rotatingWheel.SetActive(true);
        }
        if(pauserButton)
        {
            pauserButton.gameObject.SetActive(false);
        }

        if(SceneLoader.instance)
        {
            SceneLoader.instance.LoadScene(SceneLoader.instance.chapters[SceneLoader.instance.countingChapter].sceneFileName);
        }
    }

    public void ExitNotSureButtonClicked()
    {

        willCancelASingleTap = true;

        if (exitSurePanel)
        {
            exitSurePanel.SetActive(false);
        }

        if (pauserMainPanel)
        {


            pauserMainPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Falls of more than 6 units cost 0.2 × distance²: for example, 10 units gives 20 damage and
    /// 6.5 gives 8.45. The damage is broadcast and then applied. The landing footstep is played
    /// whenever a Mover exists.
    /// </summary>
    public void FallDetected(float withYVelocity, float fallStartY)
    {
        if(!meMover)
        {
            return;
        }
        float fallDistance = fallStartY - transform.position.y;
        if(fallDistance > 6f)
        {
            if(meHittable)
            {
                float damToReceive = fallDistance * fallDistance * 0.2f;

                this.PlayerGotHurt(damToReceive);
                meHittable.ReceiveDamage(damToReceive);
            }

        }

        meMover.RunningFootHit();


    }

    /// <summary>
    /// Leaving the crippled state restarts fall measurement from the current height, so the fall
    /// just finished is not counted again.
    /// </summary>
    public void CrippleEnded()
    {
        if (meMover)
        {
            meMover.isCrippled = false;
            meMover.lastFallStartY = transform.position.y;
        }
    }

    public void ClearEnemyLeftRight()
    {
        if (meMover)
        {
            meMover.enemyToTheLeft = false;
            meMover.enemyToTheRight = false;
        }

        if (anim)
        {
            anim.SetBool("enemyToTheLeft", false);
            anim.SetBool("enemyToTheRight", false);
        }
    }

    /// <summary>
    /// Applies a point-blank hit to an avatar part with no ray. The gun damage is scaled by the
    /// part's multiplier, or halved when the part has none; the hit is broadcast, blood is shown,
    /// health is lowered, and a kill scores.
    /// </summary>
    public void ShootTheObjectFromClose(GameObject obj)
    {
        if(!meGunner)
        {
            return;
        }

        if(!obj)
        {
            return;
        }

        float defaultGunDamage = meGunner.gunDamage;

        PlayerAvatar av = obj.GetComponentInParent<PlayerAvatar>();
        if(av)
        {
            Vector3 offsetVector = obj.transform.position - av.transform.position;

            AvatarHittablePart ahp = obj.GetComponent<AvatarHittablePart>();
            if (ahp)
            {
                defaultGunDamage *= ahp.damageMultiplier;
            }
            else
            {
                defaultGunDamage *= 0.5f;
            }

            PlayerHittedPlayer(av.playerID,offsetVector, defaultGunDamage);
            if (bloodExplosion)
            {
                GameObject ob2 = Instantiate(bloodExplosion, obj.transform.position, transform.rotation);
                Destroy(ob2, 0.5f);
            }

            av.health -= defaultGunDamage;
            if (av.health <= 0f)
            {
                score++;
                ScoreUpdated();
                av.Die();

                if (LocalizationManager.instance != null)
                {
                    ShowNotification(null,  av.name + " " + LocalizationManager.instance.GetLocalizedValue("down_"));
                } 
            }
        }
    }

    /// <summary>
    /// Fires a real local shot: one ray up to 5.5 × weaponRange toward endPos, impact effects, a
    /// tracer mark, damage with distance falloff, and a broadcast. Every active civilian is then
    /// frightened.
    /// </summary>
    public void FireBullet(bool isFromPlayer, Vector3 startPos, Vector3 endPos, float gunDamage, float weaponRange, float gunDamageReductionRateMax)
    {
        RaycastHit shootHit;
        Vector3 direction = endPos - startPos;



        int shootableMask = LayerMask.GetMask("FloorLayer") | LayerMask.GetMask("WallsLayer") | LayerMask.GetMask("BulletTargetLayer");
        bool isQualityHighEnough = false;
        if (QualitySettings.GetQualityLevel() > 0)
        {
            isQualityHighEnough = true;
        }

        if (Physics.Raycast(startPos, direction, out shootHit, weaponRange * 5.5f, shootableMask))
        {
            direction = shootHit.point - startPos;
            GameObject theObjectHit = shootHit.collider.gameObject;
            int otherLayer = theObjectHit.layer;

            if (isQualityHighEnough)
            {
                if (otherLayer == LayerMask.NameToLayer("WallsLayer") || otherLayer == LayerMask.NameToLayer("FloorLayer"))
                {
                    if (bulletConcreteHitExplosion)
                    {
                        GameObject theBCHE = Instantiate(bulletConcreteHitExplosion, shootHit.point, Quaternion.LookRotation(shootHit.normal));
                        Destroy(theBCHE, 0.5f);
                    }
                }
            }


            // Falloff grows with distance up to gunDamageReductionRateMax. For example, damage 40,
            // range 20 and a 0.5 maximum at 10 units give 40 × (1 − 0.25) = 30; at 40 units the
            // cap leaves 20. The second value falls to zero at the full range and only sizes the
            // corpse push.
            float reducedDamageMultiplier = (direction.magnitude / weaponRange) * gunDamageReductionRateMax;
            float reducedDamageMultiplier2 = direction.magnitude / weaponRange;
            if (reducedDamageMultiplier > gunDamageReductionRateMax)
            {
                reducedDamageMultiplier = gunDamageReductionRateMax;
            }
            if (reducedDamageMultiplier2 > 1f)
            {
                reducedDamageMultiplier2 = 1f;
            }
            float reducedGunDamage = (1f - reducedDamageMultiplier) * gunDamage;
            float reducedGunDamage2 = (1f - reducedDamageMultiplier2) * gunDamage;

            if (isQualityHighEnough && meGunner && meGunner.gunBlow)
            {
                GameObject ngb = Instantiate(meGunner.gunBlow, startPos, Quaternion.LookRotation(direction));
                Destroy(ngb, 1.5f);
            }

            // The tracer mark starts 0.5 units ahead of the muzzle, and its length scale is half
            // the remaining distance. This shifts startPos, which the civilian code below then
            // uses.
            if (bulletMarkPrefab)
            {
                float markMag = direction.magnitude;
                if (markMag > 0.5f)
                {
                    startPos += direction.normalized * 0.5f;
                    markMag -= 0.5f;
                }
                GameObject newBulletMark = Instantiate(bulletMarkPrefab, startPos, Quaternion.LookRotation(direction));
                if (newBulletMark)
                {
                    newBulletMark.transform.localScale = new Vector3(0.4f, 0.4f, markMag * 0.5f);
                }
            }



            // Avatar hits send the hit message and lower health, scoring a kill at zero; other
            // hits send the "F" impact point. A bullet target with no PlayerAvatar parent sends
            // nothing.
            if (otherLayer == LayerMask.NameToLayer("BulletTargetLayer"))
            {



                PlayerAvatar av = theObjectHit.GetComponentInParent<PlayerAvatar>();
                if (av)
                {

                    Vector3 offsetVector = shootHit.point - av.transform.position;

                    AvatarHittablePart ahp = theObjectHit.GetComponent<AvatarHittablePart>();
                    if (ahp)
                    {
                        reducedGunDamage *= ahp.damageMultiplier;
                    }
                    else
                    {
                        reducedGunDamage *= 0.5f;
                    }

                    PlayerHittedPlayer(av.playerID, offsetVector, reducedGunDamage);
					if (bloodExplosion)
					{
                        GameObject ob2 = Instantiate(bloodExplosion, shootHit.point, Quaternion.LookRotation(shootHit.normal));
                        Destroy(ob2, 0.5f);
					}

                    av.health -= reducedGunDamage;
                    if (av.health <= 0f)
                    {
                        
                        score++;
                        ScoreUpdated();
                        av.Die();

                        if (LocalizationManager.instance != null)
                        {
                            ShowNotification(null,  av.name + " " + LocalizationManager.instance.GetLocalizedValue("down_"));
                        }
                        if (isFromPlayer && deadPusher)
                        {
                            Vector3 pushPos = shootHit.point;
                            GameObject dp = Instantiate(deadPusher, pushPos, Quaternion.LookRotation(direction));
                            // The corpse push scales with the undiminished-damage term: 3 × damage
                            // / 200, capped at 1.5. So 100 or more reaches the cap.
                            float pusherScale = (3f * reducedGunDamage2)/ 200f;
                            if(pusherScale > 1.5f)
                            {
                                pusherScale = 1.5f;
                            }
                            PusherSphere dpbl = dp.GetComponent<PusherSphere>();
                            if (dpbl)
                            {
                                dpbl.targetScale = pusherScale;
                            }
                        }

                    }



                }
            }
            else
            {
                PlayerFiredBullet(shootHit.point);
            }

        }
        else
        {
            // On a miss, the drawn tracer and the broadcast end point extend five times the aimed
            // vector.
            direction *= 5f;



            if (isQualityHighEnough && meGunner && meGunner.gunBlow)
            {
                GameObject ngb = Instantiate(meGunner.gunBlow, startPos, Quaternion.LookRotation(direction));
                Destroy(ngb, 1.5f);
            }

            if (bulletMarkPrefab)
            {
                float markMag = direction.magnitude;
                if (markMag > 0.5f)
                {
                    startPos += direction.normalized * 0.5f;
                    markMag -= 0.5f;
                }
                GameObject newBulletMark = Instantiate(bulletMarkPrefab, startPos, Quaternion.LookRotation(direction));
                if (newBulletMark)
                {
                    newBulletMark.transform.localScale = new Vector3(0.4f, 0.4f, markMag * 0.5f);

                }
            }

            PlayerFiredBullet(startPos + direction);


        }

        for (int i = 0; i < civilians.Count; i++)
        {
            Civilian civ = civilians[i];
            if (civ)
            {
                if (civ.isActiveAndEnabled)
                {
                    
                    Vector3 startPosHorizontalized = startPos;
                    startPosHorizontalized.y = civ.transform.position.y;
                    // A civilian that is not already frightened turns to face the shot on the
                    // horizontal plane. Fear then lasts 10 civilian updates, about 10 s, and
                    // random walkers flee and hold off their next walk for 10 updates.
                    if(civ.hasFearFor < 2)
                    {
                        civ.transform.LookAt(startPosHorizontalized);
                    }
                    civ.hasFearFor = 10;
                    if(civ.anim)
                    {
                        civ.anim.SetBool("isAfraid" , true);
                    }
                    if(civ.isRandomWalker)
                    {
                        civ.willTakeAnotherWalkIn = 10;
                        civ.RunAwayFromPoint(startPos);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Shows a shot fired by someone else: the same ray, impact effects and tracer as FireBullet,
    /// but with no damage and no broadcast. Walls and floor also get a random ricochet sound at any
    /// quality level.
    /// </summary>
    public void FireFakeBullet(Vector3 startPos, Vector3 endPos, float weaponRange)
    {
        RaycastHit shootHit;
        Vector3 direction = endPos - startPos;


        int shootableMask = LayerMask.GetMask("FloorLayer") | LayerMask.GetMask("WallsLayer") | LayerMask.GetMask("BulletTargetLayer");
        bool isQualityHighEnough = false;
        if(QualitySettings.GetQualityLevel() > 0)
        {
            isQualityHighEnough = true;
        }

        if (Physics.Raycast(startPos, direction, out shootHit, weaponRange * 5.5f, shootableMask))
        {
            direction = shootHit.point - startPos;


            int otherLayer = shootHit.collider.gameObject.layer;

            if (otherLayer == LayerMask.NameToLayer("WallsLayer") || otherLayer == LayerMask.NameToLayer("FloorLayer"))
            {


                if (isQualityHighEnough)
                {
					if (bulletConcreteHitExplosion )
					{
                    	GameObject theBCHE = Instantiate(bulletConcreteHitExplosion, shootHit.point, Quaternion.LookRotation(shootHit.normal));
                    	Destroy(theBCHE, 0.5f);
					}
                }





                PlayABulletJumpClipAtPos(shootHit.point);
            }




            if (isQualityHighEnough && meGunner && meGunner.gunBlow)
            {
                GameObject ngb = Instantiate(meGunner.gunBlow, startPos, Quaternion.LookRotation(direction));
                Destroy(ngb, 1.5f);
            }

            if (bulletMarkPrefab)
            {
                float markMag = direction.magnitude;
                if (markMag > 0.5f)
                {
                    startPos += direction.normalized * 0.5f;
                    markMag -= 0.5f;
                }
                GameObject newBulletMark = Instantiate(bulletMarkPrefab, startPos, Quaternion.LookRotation(direction));
                if (newBulletMark)
                {
                    newBulletMark.transform.localScale = new Vector3(0.4f, 0.4f, markMag * 0.5f);

                }
            }

        }
        else
        {
            direction *= 5f;



            if (isQualityHighEnough && meGunner && meGunner.gunBlow)
            {
                GameObject ngb = Instantiate(meGunner.gunBlow, startPos, Quaternion.LookRotation(direction));
                Destroy(ngb, 1.5f);
            }

            if (bulletMarkPrefab)
            {
                float markMag = direction.magnitude;
                if (markMag > 0.5f)
                {
                    startPos += direction.normalized * 0.5f;
                    markMag -= 0.5f;
                }
                GameObject newBulletMark = Instantiate(bulletMarkPrefab, startPos, Quaternion.LookRotation(direction));
                if (newBulletMark)
                {
                    newBulletMark.transform.localScale = new Vector3(0.4f, 0.4f, markMag * 0.5f);

                }
            }

        }

        for (int i = 0; i < civilians.Count; i++)
        {
            Civilian civ = civilians[i];
            if (civ)
            {
                if (civ.isActiveAndEnabled)
                {
                    
                    Vector3 startPosHorizontalized = startPos;
                    startPosHorizontalized.y = civ.transform.position.y;
                    if(civ.hasFearFor < 2)
                    {
                        civ.transform.LookAt(startPosHorizontalized);
                    }
                    civ.hasFearFor = 10;
                    if(civ.anim)
                    {
                        civ.anim.SetBool("isAfraid" , true);
                    }
                    if(civ.isRandomWalker)
                    {
                        civ.willTakeAnotherWalkIn = 10;
                        civ.RunAwayFromPoint(startPos);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Walks backward so RemoveAt does not skip the next entry. An object is destroyed only when it
    /// is ready, past its time, farther than its minimum distance and off screen. Destroyed entries
    /// are skipped but stay in the list.
    /// </summary>
    public void DoSomeDisposal()
    {
        for(int i = disposables.Count - 1; i >= 0; i --)
        {
            Disposable disp = disposables[i];

            
            if (disp)
            {
                if (disp.isReadyToDispose)
                {
                    if (Time.time > disp.disposeAfterTimeSec)
                    {
                        float distance = (disp.transform.position - transform.position).magnitude;
                        if (distance > disp.minDisposeDistanceFromPlayer)
                        {
                            if(IsOnScreen(disp.transform.position))
                            {
                                continue;
                            }
                            if (disp && disp.gameObject)
                            {
                                Destroy(disp.gameObject);
                            }

                            disposables.RemoveAt(i);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Inside the camera view means strictly between 0 and 1 on both viewport axes and in front of
    /// the camera (z &gt; 0). With no main camera it returns false.
    /// </summary>
    public bool IsOnScreen(Vector3 point)
    {
        if(!Camera.main)
        {
            return false;
        }

        Vector3 vc = Camera.main.WorldToViewportPoint(point);


        if (vc.x > 0 && vc.x < 1 && vc.y > 0 && vc.y < 1 && vc.z > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Ends the round once: shows the time-up panel, stops respawns, leaves the room and reports
    /// the score. Either report result shows the kill count 2 s later; with submission disabled, no
    /// report or kill count follows.
    /// </summary>
    public void TimeIsUp()
    {
        isTimeUpHandled = true;

        Debug.Log("Time is UP");

        if (timeUpPanel)
        {
            timeUpPanel.SetActive(true);
        }

        if (exitSurePanel)
        {
            exitSurePanel.SetActive(false);
        }

        if (pauserMainPanel)
        {


            pauserMainPanel.SetActive(false);
        }

        isSpawned = false;
        PlayGamesPlatform.Instance.RealTime.LeaveRoom();

        Debug.Log("Posting Score to Def. Lead.");
        ShowNotification(null, "time_is_up");
        if(TheGame.instance != null && !TheGame.instance.sumbissionDisabled)
        {
            Social.ReportScore(score, "LEADERBOARD_ID_PLACEHOLDER",
            (bool success) =>
            {
                if (success)
                {
                    Debug.Log("POSTED SUCCESS");

                    Invoke("ShowKillCountNotification", 2f);
                }
                else
                {
                    Debug.Log("Post Failed !!! ");

                    Invoke("ShowKillCountNotification", 2f);
                }
            });
        }


    }

    public void ShowKillCountNotification()
    {

        if (LocalizationManager.instance != null)
        {

            if (LocalizationManager.instance.GetIsReady())
            {

                ShowNotification(null, LocalizationManager.instance.GetLocalizedValue("kill_count") + ": " + score.ToString());
            }
        }
    }

    public void ShowDefaultLeaderboardUI()
    {
        Social.ShowLeaderboardUI();
    }

    public void ShowTheInter()
    {
        if (GPGController.instance)
        {
            GPGController.instance.ShowSingleInterstitial();
        }
    }

    public void TimeUpExitButtonClicked()
    {
        ExitSureButtonClicked();
    }

    public void TimeUpLeaderboardButtonClicked()
    {
        ShowDefaultLeaderboardUI();
    }

    /// <summary>
    /// Picks one of the ricochet clips at random; the upper bound of the integer Random.Range is
    /// exclusive. An empty array plays nothing.
    /// </summary>
    public void PlayABulletJumpClipAtPos(Vector3 pos)
    {
        if(bulletJumpClips.Length > 0)
        {
            int random = Random.Range(0, bulletJumpClips.Length);
            AudioClip ac = bulletJumpClips[random];
            if(ac)
            {
                AudioSource.PlayClipAtPoint(ac, pos);
            }
        }
    }

    /// <summary>
    /// Once a second, activates civilians inside the quality radius and deactivates the rest. It
    /// then runs walking, sitting, animation and fear upkeep on the active ones.
    /// </summary>
    public void UpdateCivilians()
    {
        
        for (int i = 0; i < civilians.Count; i ++)
        {
            Civilian civ = civilians[i];
            if (civ)
            {
                Vector3 difference  = civ.transform.position - transform.position;
                float sqrMagnitude = difference.sqrMagnitude;

                // The active state is read before the toggle so that a civilian just switched on
                // can start walking or sit down this tick.
                bool wasACtive = civ.isActiveAndEnabled;

                    if (sqrMagnitude < civilianDistanceSquared)
                    {
                        civ.gameObject.SetActive(true);

                    }
                    else
                    {
                        civ.gameObject.SetActive(false);
                    }
                if (civ.isActiveAndEnabled)
                {
                    if (civ.anim)
                    {
                        if (civ.myAgent)
                        {
                            if (!wasACtive)
                            {
                                if (civ.isRandomWalker)
                                {
                                    civ.WalkToARandomPosition();
                                }else if(civ.isSitter)
                                {
                                    civ.anim.SetBool("isSitting", true);
                                }
                            }

                    
                            // A random walker starts a new walk whenever its counter is zero;
                            // otherwise the counter drops by one each second.
                            if(civ.isRandomWalker && civ.willTakeAnotherWalkIn == 0)
                            {
                                civ.WalkToARandomPosition();
                            }else if(civ.isRandomWalker && civ.willTakeAnotherWalkIn > 0)
                            {
                                civ.willTakeAnotherWalkIn--;
                            }



                            float speed = civ.myAgent.velocity.magnitude;

                            if (speed < 0.1f)
                            {
                                civ.anim.SetBool("isWalking", false);
                                civ.anim.SetBool("isRunning", false);
                            }
                            else
                            {
                                if (speed < 1.5f)
                                {
                                    civ.anim.SetBool("isWalking", true);
                                    civ.anim.SetBool("isRunning", false);

                                    if(civ.isSitter)
                                    {
                                        civ.isSitter = false;
                                        civ.anim.SetBool("isSitting", false);
                                        civ.isRandomWalker = true;
                                    }

                                }
                                else
                                {
                                    civ.anim.SetBool("isWalking", false);
                                    civ.anim.SetBool("isRunning", true);

                                    if(civ.isSitter)
                                    {
                                        civ.isSitter = false;
                                        civ.anim.SetBool("isSitting", false);
                                        civ.isRandomWalker = true;
                                    }
                                }
                            }


                            // When fear runs out, the afraid flag is cleared and non-walkers
                            // return home. Within √1.2 ≈ 1.1 units of home they only take back the
                            // starting rotation; farther away they walk there, and a sitter
                            // becomes a random walker.
                            if(civ.hasFearFor > 0)
                            {
                                civ.hasFearFor--;
                            }else
                            {
                                
                            
                                civ.anim.SetBool("isAfraid" , false);

                                if(!civ.isRandomWalker)
                                {
                                    Vector3 difff = civ.startingPosition - civ.transform.position;
                                    float sqrMagn = difff.sqrMagnitude;
                                    if (sqrMagn < 1.2f)
                                    {
                                        civ.transform.rotation = civ.startingRotation;
                                    }
                                    else
                                    {
                                        civ.myAgent.SetDestination(civ.startingPosition);

                                        if(civ.isSitter)
                                        {
                                            civ.isSitter = false;
                                            civ.anim.SetBool("isSitting", false);
                                            civ.isRandomWalker = true;
                                        }
                                    }
                                }
                            }
                            
                        }

                    }
                }
            }
        }
    }




}
