/*
 * Drives one runner in a side-on race, human or AI, through its Rigidbody, Animator and active
 * character model. Awake caches sibling components. Start chooses human or AI mode from whether an
 * AIPlayerNew component is present, then subscribes to the static GameManager events that move the
 * player through level creation, start and finish. While isGamePlaying is set, Update reads taps
 * and lets StateManager set playerState, and FixedUpdate adds gravity and steers horizontal
 * velocity according to that state; the Simulate methods repeat this physics with a time step the
 * caller passes. Area forces, speed multipliers, jump timestamps and lap and coin counts are
 * shared state that ResetPlayer returns to defaults, and UpdateRank shows the crown or skull mark
 * on the model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameUI;
using TMPro;
using UnityEngine;

public class Controller : MonoBehaviour
{
    #region Fields

    
    /// <summary>
    /// Model picked from characters by UpdateCharacter; the Update, rank-mark and reset code all
    /// call into it, so it must be set before play starts.
    /// </summary>
    private CharacterBase activeCharacter;
    /// <summary>
    /// Every model is disabled on each character update and only the one at the selected id is
    /// enabled again, so the list order must match the ids the store and AI skin manager return.
    /// </summary>
    [SerializeField]
    private List<CharacterBase> characters = new List<CharacterBase>();
    
    #region Physincs Settings

    [Header("Physics Settings")]
    [SerializeField] private PlayerState playerState;
    /// <summary>
    /// Downward force added each physics step in the ground, air and climbing states, and the
    /// default for the disabled-move-force gravity.
    /// </summary>
    [SerializeField] private float gravity;
    /// <summary>
    /// Base and growth rate of the gravity while climbing down; see GetGravity.
    /// </summary>
    [SerializeField] private float climbGravity;
    [SerializeField] private float moveSpeed;
    [SerializeField] private float jumpPower;
    [SerializeField] private float fallmultiplier;
    /// <summary>
    /// Ratio applied to jumpPower for the second jump, not an absolute impulse.
    /// </summary>
    [SerializeField] private float doubleJumpPower;
    [SerializeField] private bool doubleJump;
    [SerializeField] private bool jumpStun;
    [SerializeField] private float jumpStunSecond;
    [SerializeField]private Vector3 moveDirection = Vector3.right;
    /// <summary>
    /// Scales the target horizontal speed; area forces multiply into it and divide back out, and
    /// ResetPlayer sets it back to 1.
    /// </summary>
    [SerializeField]private float speedMultiplier=1;
    [Space(10),Header("Player Settings")]
    [SerializeField] private string playerName;
    public int activeCharacterTypeId;
    #endregion
    /// <summary>
    /// Depth offset added to the transform's z and given to the model and death effect as their
    /// local z.
    /// </summary>
    [SerializeField]private float zOffset;
    #region Private Fields

    /// <summary>
    /// Downward force used in place of the normal steering while moveForceDisabled is set.
    /// </summary>
    private float disabledGravity;
    /// <summary>
    /// Time when the current climb-down began; GetGravity measures from it, so UpdateClimbTime must
    /// run when that climb starts.
    /// </summary>
    private float climbTime;
    /// <summary>
    /// Time of the last jump, pushed one second ahead while an area force is active (see
    /// UpdateLastJumpTime).
    /// </summary>
    private float lastJumpTime;
    /// <summary>
    /// The factors ApplyAreaForce multiplied in, kept so ResetAreaForce can divide exactly the same
    /// amounts back out.
    /// </summary>
    private float areaSpeedMultiplier;
    private float areaJumpMultiplier;
    [SerializeField]
    private ParticleSystem dieFx;
    /// <summary>
    /// Guards ApplyAreaForce and ResetAreaForce so one area force is applied and removed at most
    /// once.
    /// </summary>
    [SerializeField]private bool areaForceApplyed;
    [SerializeField]private bool wallDirectionUpdate;
    [SerializeField]private bool canInteraction;
    private int currentLapCount;
    private int currentCoinCout;
    private int activeCharacterId;

    #endregion

    #region Public Fields

    public bool moveForceDisabled;
    /// <summary>
    /// Set once the second jump is used; CanJump refuses further jumps in the air while it is true.
    /// </summary>
    [SerializeField]private bool doubleJumped;
    /// <summary>
    /// Gate for Update, FixedUpdate, jumps on trampolines, added forces and rank updates;
    /// ResetPlayer clears it, so Die and race finishes take the player out of play.
    /// </summary>
    public bool isGamePlaying;
    [SerializeField]
    private bool isPlayerActive;

    #endregion

    #region Serialized Fields

    /// <summary>
    /// Material of the active character whose texture decides playerColor through the AI skin
    /// manager's colour lookup.
    /// </summary>
    [SerializeField] private Material playerMaterial;
    [SerializeField] private CapsuleCollider coll;
    [SerializeField] private Rigidbody rigid;

    #endregion
    
    #region Non Serialized Fields

    public int playerRank=1;
    private Animator currentAnim;
    private StateManager stateManager;
    private JumpManager jumpManager;
    [SerializeField] private PlatformBase lastPlatform;
    [SerializeField] private TextMeshPro nameField;
    public bool isAIPlayer;
    private AIPlayerNew aiPlayer;
    /// <summary>
    /// Layers the CheckStopped ray tests to find a wall just ahead of a grounded player.
    /// </summary>
    public LayerMask groundLayerMask;
    public int playerID;

    /// <summary>
    /// Static event raised for every lap finished by any controller; it is invoked without a null
    /// check, so at least one subscriber must be attached before a lap finishes.
    /// </summary>
    public static Action<Controller> LapFinishedEvent;
    public Color playerColor;

    #endregion

    #endregion
    /// <summary>
    /// Caches the components other methods use; the GetComponent results replace any rigidbody or
    /// collider set in the inspector.
    /// </summary>
    private void Awake()
    {
        playerState = PlayerState.OnGround;
        rigid = GetComponent<Rigidbody>();
        coll = GetComponent<CapsuleCollider>();
        stateManager = GetComponent<StateManager>();
        jumpManager = GetComponent<JumpManager>();
        aiPlayer = GetComponent<AIPlayerNew>();
        
    }

    /// <summary>
    /// Disables all models, enables the one chosen by GetCharacterId with the shared material, and
    /// takes its Animator for all later animation calls. A human player's texture comes from the
    /// store item in use, and the colour is then looked up from whatever texture the material
    /// holds.
    /// </summary>
    void UpdateCharacter()
    {
        activeCharacterId = GetCharacterId();
        foreach (var characterBase in characters)
        {
            characterBase.SetDisableCharacter();
        }
        activeCharacter = characters[activeCharacterId];
        activeCharacter.SetActiveCharacter(playerMaterial);
        currentAnim = activeCharacter.GetAnim();
        if (!isAIPlayer)
        {
            playerMaterial.mainTexture = StoreManager.Instance.TshirtInUse();
        }
        playerColor = AiSkinManager.instance.materialColorPair.GetColorOfTexture(playerMaterial.mainTexture);
    }

    int GetCharacterId()
    {
        //Random selection for ai players
        activeCharacterTypeId= isAIPlayer?AiSkinManager.instance.GetCharacterId(): StoreManager.Instance.CharacterInUse();
        return activeCharacterTypeId;
    }
    
    /// <summary>
    /// The character update and position are passed to BasicCoroutineHandler as a callback, while
    /// the AI flag and double-jump permission are set straight away from the presence of
    /// AIPlayerNew. This overrides any inspector value of isAIPlayer, and only human players get a
    /// double jump.
    /// </summary>
    private void Start()
    {
        BasicCoroutineHandler.Instance.WaitForEndOfFrame(()=>
        {
            UpdateCharacter();
            UpdatePlayerPosition();
        });
        if (aiPlayer!=null)
        {
            doubleJump = false;
            isAIPlayer = true;
        }
        else
        {
            doubleJump = true;
            isAIPlayer = false;
        }

        // The GameManager events are static, so these handlers are removed again in OnDestroy.
        GameManager.StartSearchingEvent += OnSearchStarted;
        GameManager.GameStartedEvent += OnGameStarted;
        GameManager.GameFinishedEvent += OnGameFinished;
        GameManager.LevelCreatedEvent += OnLevelCreated;
    }

    void OnSearchStarted()
    {
        UpdateCharacter();
    }

    public void SetDoubleJump(bool canDoubleJump)
    {
        doubleJump = canDoubleJump;
    }

    public bool GetDoubleJump()
    {
        return doubleJump;
    }
    
    public bool IsDoubleJumped()
    {
        return doubleJumped;
    }
    
    public float GetJumpPower()
    {
        return jumpPower;
    }
    /// <summary>
    /// Only an active human player reports the result, and never in bonus mode; a userScore of 1
    /// counts as a win and any other value as a loss.
    /// </summary>
    private void OnGameFinished(GameManager.GameMode gameMode,int userScore)
    {
        if(!isPlayerActive)
            return;
        if (isAIPlayer)
            return;
        if (!isAIPlayer)
        {
            if (!GameManager.Instance.IsInBonusMode())
            {
                AILevels.Instance().RaceFinished(userScore);
                if(userScore==1)
                    AnalyticsManager.instance.GameWinEvent(GameManager.Instance.GetCurrentLevelID());
                else
                    AnalyticsManager.instance.GameLoseEvent(GameManager.Instance.GetCurrentLevelID());
            }
        }
    }

    /// <summary>
    /// Resets the player and freezes it at the level start. Detection is set to Discrete before the
    /// body turns kinematic, so the body is never kinematic while in Continuous mode. The model
    /// first faces the start direction, but the later euler assignment decides the idle facing, a
    /// 90 degree turn about the y axis.
    /// </summary>
    private void OnLevelCreated(Level currentLevel)
    {
        if(!isPlayerActive)
            return;
        ResetPlayer();
        rigid.collisionDetectionMode = CollisionDetectionMode.Discrete;
        rigid.isKinematic = true;
        moveDirection = currentLevel.startDirection;
        currentAnim.transform.forward = moveDirection;
        playerState = PlayerState.OnGround;
        currentAnim.Play("Idle",0,0);
        currentAnim.transform.eulerAngles = Vector3.up * 90;
    }

    /// <summary>
    /// Reverses the freeze from OnLevelCreated in the opposite order: the body turns non-kinematic
    /// before Continuous detection is switched on. The colour is looked up again because the
    /// texture may have changed since the level was built.
    /// </summary>
    private void OnGameStarted(Level currentLevel)
    {
        if(!isPlayerActive)
            return;
        rigid.isKinematic = false;
        rigid.collisionDetectionMode = CollisionDetectionMode.Continuous;
        isGamePlaying = true;
        currentAnim.SetTrigger("Start");
        if (moveDirection != currentLevel.startDirection)
        {
            moveDirection = currentLevel.startDirection;
        }
        playerColor = AiSkinManager.instance.materialColorPair.GetColorOfTexture(playerMaterial.mainTexture);
    }
    

    public void SetAIHardness(int value)
    {
        if (aiPlayer != null)
        {
            aiPlayer.SetAIHardnessLevel(value);
        }
        else
        {
            Debug.LogWarning("ai player script is null");
        }
    }

    /// <summary>
    /// Per-frame input, state and animation update while playing. Human taps count only when the
    /// press is at or above Values.BannerHeight, and Unity measures mouse y from the bottom of the
    /// screen. State is updated before the AI's own update runs, so the AI reads the new
    /// playerState.
    /// </summary>
    private void Update()
    {
        if (!isGamePlaying)
            return;
        if (Input.GetMouseButtonDown(0)&&!isAIPlayer&&Input.mousePosition.y>=Values.BannerHeight)
            Jump();
        stateManager.UpdatePlayerState();
        if (isAIPlayer)
        {
            aiPlayer.MyUpdate();
        }
        // Animation speed follows horizontal speed: with moveSpeed 10 and x velocity -5 the
        // multiplier is 0.5, and a zero x velocity gives 1, so a stopped player still animates at
        // normal rate.
        float multiplier = Mathf.Abs((rigid.velocity.x == 0 ? moveSpeed : rigid.velocity.x) / moveSpeed);
        currentAnim.SetFloat("SpeedMultiplier", multiplier);

        bool isOnStep = playerState == PlayerState.OnGround && Mathf.Abs(rigid.velocity.x) > 0;
        activeCharacter.SetStepState(isOnStep);
        // The false is overwritten on the next two lines, so the model's slide state always ends
        // up equal to the animator's isSliding bool.
        activeCharacter.SetSlideState(false);
        bool isSliding = currentAnim.GetBool("isSliding");
        activeCharacter.SetSlideState(isSliding);
        if (GetForwardConditions())
        {
            currentAnim.transform.forward = moveDirection;
        }
        currentAnim.SetFloat("YVelocity", rigid.velocity.y);
        activeCharacter.SetIconsDirection(Vector3.right);
    }

    /// <summary>
    /// Runs while playing. With move force disabled, only disabledGravity is applied and nothing
    /// steers. In the ground, air and climbing states, gravity is added and x velocity eases toward
    /// the target. On a zipline or ladder, velocity is set outright with no gravity.
    /// </summary>
    void FixedUpdate()
    {
        if(!isGamePlaying)
            return;
        if (moveForceDisabled)
        {
            rigid.AddForce(Vector3.down*disabledGravity);
            return;
        }
        if (GetGravityConditions())
        {
            rigid.AddForce(Vector3.down*GetGravity());
            Vector3 currentVel = rigid.velocity;
            Vector3 towardsVel = moveDirection * moveSpeed * speedMultiplier;
            // Inside FixedUpdate Unity's Time.deltaTime gives the fixed step, so at 0.02 s the
            // factor is 0.066: from 0 toward a target of 10 the x velocity becomes 0.66 after one
            // step.
            float interpolatedX = Mathf.Lerp(currentVel.x, towardsVel.x, Time.deltaTime * 3.3f);

            // Z velocity is cleared on each step, which keeps the runner moving in the x-y plane.
            Vector3 finalVel = new Vector3(interpolatedX, currentVel.y, 0);
            rigid.velocity = finalVel;
        }

        if (playerState == PlayerState.OnZipline || playerState == PlayerState.OnLadder)
        {
            // The whole direction vector is used, including any y part, so the set direction alone
            // decides the climb or slide path.
            Vector3 towardsVel = moveDirection * moveSpeed * speedMultiplier;
            rigid.velocity=towardsVel;
        } 
    }
    

    /// <summary>
    /// Same steering as FixedUpdate, stepped with the given timeStep instead of the frame step. It
    /// uses plain gravity, not GetGravity, and it has no zipline or ladder branch. It also clears
    /// moveForceDisabled itself once the state is no longer OnAir, in place of the WaitGround
    /// coroutine.
    /// </summary>
    public void SimulatePhysics(float timeStep)
    {
        if (moveForceDisabled)
        {
            rigid.AddForce(Vector3.down*disabledGravity);
            if (playerState != PlayerState.OnAir)
            {
                moveForceDisabled = false;
            }
            return;
        }
        if (GetGravityConditions())
        {
            rigid.AddForce(Vector3.down*gravity);
            Vector3 currentVel = rigid.velocity;
            Vector3 towardsVel = moveDirection * moveSpeed * speedMultiplier;
            float interpolatedX = Mathf.Lerp(currentVel.x, towardsVel.x, timeStep * 3.3f);

            Vector3 finalVel = new Vector3(interpolatedX, currentVel.y, 0);
            rigid.velocity = finalVel;
        }
    }

    /// <summary>
    /// Order matters: y velocity is cleared first so the impulse gives the same rise whatever the
    /// fall speed, and CheckStopped may then zero velocity against a wall ahead. An impulse changes
    /// velocity by force over mass, so jumpPower 8 on a mass of 1 gives an upward speed of 8.
    /// </summary>
    public void SimulateJump()
    {
        ResetYVelocity();
        CheckStopped();
        rigid.AddForce(Vector3.up*jumpPower,ForceMode.Impulse);
        UpdateLastJumpTime();
    }

    public void SimulateSecondJump()
    {
        ResetYVelocity();
        CheckStopped();
        // With jumpPower 8 and doubleJumpPower 0.8 the second jump gets an impulse of 6.4.
        rigid.AddForce(Vector3.up*(jumpPower*doubleJumpPower),ForceMode.Impulse);
        UpdateLastJumpTime();
    }
    
    public void TrampolineSimulate(Vector3 jumpDirection)
    {
        // Only y velocity is cleared here, so the trampoline impulse adds to the current
        // horizontal speed, and the jump time is set directly without the area-force delay.
        rigid.velocity=new Vector3(rigid.velocity.x,0,rigid.velocity.z);
        rigid.AddForce(jumpDirection,ForceMode.Impulse);
        lastJumpTime = Time.time;
    }


    public void AddSimulationForce(Vector3 force,ForceMode mode)
    {
         rigid.AddForce(force,mode);
    }

    /// <summary>
    /// Unlike DisableMoveForce this starts no coroutine; SimulatePhysics clears the flag when the
    /// player leaves the air.
    /// </summary>
    public void DisableMoveForceSimulate(float gravity)
    {
        moveForceDisabled = true;
    
        disabledGravity = gravity;
    }
    
    public void DisableMoveForceSimulate()
    {
        moveForceDisabled = true;
    
        disabledGravity = gravity;
    }
    /// <summary>
    /// Horizontal speed becomes the base speed without speedMultiplier, and y is cleared.
    /// </summary>
    public void SimulationStartVel()
    {
        rigid.velocity=new Vector3(moveDirection.x*moveSpeed,0,rigid.velocity.z);
    }

    public void ResetDisabledForces()
    {
        moveForceDisabled = false;
    }

    /// <summary>
    /// All velocity is cleared first, so the swing release speed comes from the impulse alone.
    /// </summary>
    public void SwingJumpSimulate(Vector3 force)
    {
        ResetVelocity();
        AddSimulationForce(force,ForceMode.Impulse);
        UpdateLastJumpTime();
    }


    /// <summary>
    /// The depth is the transform's world z plus zOffset, written as the local z of both the model
    /// and the death effect.
    /// </summary>
    public void UpdatePlayerPosition()
    {
        float zAxis = (transform.position+ Vector3.forward * zOffset).z;
        currentAnim.transform.localPosition = new Vector3(currentAnim.transform.localPosition.x,currentAnim.transform.localPosition.y,zAxis);
        dieFx.transform.localPosition = new Vector3(dieFx.transform.localPosition.x,dieFx.transform.localPosition.y,zAxis);
       
    }

    public void CheckStopped()
    {
        // Subtracting the down vector moves the origin up, to half the collider height above the
        // transform position.
        Vector3 rayOrigin = transform.position - Vector3.down * coll.height * 0.5f;
        // With a scale of 1 the ray reaches 0.6 along the move direction.
        float rayDist = transform.localScale.x/2f + 0.1f;
        if (Physics.Raycast(rayOrigin, moveDirection, rayDist, groundLayerMask)&&playerState==PlayerState.OnGround)
        {
            print("stopeed");
            rigid.velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Zipline riders never jump. In the air a jump is allowed only if double jump is enabled and
    /// not yet used. Every other state, ladders included, allows it.
    /// </summary>
    public bool CanJump()
    {
        if (playerState == PlayerState.OnZipline)
        {
            return false;
        }

        if ((playerState==PlayerState.OnAir && !doubleJump))
        {
            return false;
        }

        if (playerState==PlayerState.OnAir && doubleJump && doubleJumped)
        {
            return false;
        }

        return true;
    }

    public bool Jump()
    {   
        return jumpManager.Jump();
    }
    
    public void TrampolineJump(Vector3 jumpDirection)
    {
        if(!isGamePlaying)
            return;
        currentAnim.Play("Jump Start",0,0);
        rigid.velocity=new Vector3(rigid.velocity.x,0,rigid.velocity.z);
        rigid.AddForce(jumpDirection,ForceMode.Impulse);
        lastJumpTime = Time.time;
    }

    public void AddForce(Vector3 forceDirection, ForceMode mode)
    {
        if(!isGamePlaying)
            return;
        rigid.AddForce(forceDirection,mode);
    }
    
    
    /// <summary>
    /// Softens landing-type contacts: once airborne for more than 0.2 s after the last jump, y
    /// velocity is cut to 40 percent, for example -10 becomes -4.
    /// </summary>
    public void CheckFirstTouch()
    {
        if ((playerState == PlayerState.OnAir)&&(Time.time-lastJumpTime>0.2f))
        {
            rigid.velocity = new Vector3(rigid.velocity.x,rigid.velocity.y*.4f,rigid.velocity.z);
        }
    }

    /// <summary>
    /// ResetPlayer stops all coroutines, so DisableFX is started after it to survive; the effect is
    /// hidden again after 2 s.
    /// </summary>
    public void Die()
    {
        ResetPlayer();
        currentAnim.gameObject.SetActive(false);
        dieFx.gameObject.SetActive(true);
        StartCoroutine(DisableFX());
        dieFx.Play();
    }

    IEnumerator DisableFX()
    {
        yield return new WaitForSeconds(2f);
        dieFx.gameObject.SetActive(false);
    }
    /// <summary>
    /// Returns the runner to its start-of-level state. ResetAreaForce runs before speedMultiplier
    /// is forced to 1, because it is also the only step here that divides the area factor back out
    /// of jumpPower.
    /// </summary>
    void ResetPlayer()
    {
        StopAllCoroutines();
        ResetAnimation();
        DisableRankMarks();
        rigid.velocity = Vector3.zero;
        transform.eulerAngles = Vector3.zero;
        currentAnim.transform.eulerAngles=new Vector3(0,currentAnim.transform.eulerAngles.y,0);
        playerState = PlayerState.OnGround;
        ResetAreaForce();
        activeCharacter.SetStepState(false);
        activeCharacter.SetSlideState(false);
        dieFx.gameObject.SetActive(false);
        UpdatePlayerPosition();
        speedMultiplier = 1;
        currentCoinCout = 0;
        currentLapCount = 0;
        isGamePlaying = false;
        moveForceDisabled = false;
        doubleJumped = false;
        wallDirectionUpdate = false;
        canInteraction = true;
    }
    /// <summary>
    /// While climbing down, gravity grows linearly from climbGravity: with climbGravity 10, half a
    /// second after UpdateClimbTime it is 10 + 0.5 * 20 = 20. Every other state uses the constant
    /// gravity.
    /// </summary>
    float GetGravity()
    {
        if (playerState == PlayerState.ClimbingDown)
        {
            return (climbGravity + (Time.time - climbTime) * climbGravity*2);
        }
        else
        {
            return gravity;
        }
    }

    public void SetInteractionState(bool state)
    {
        canInteraction = state;
    }

    public bool GetInteractionState()
    {
        return canInteraction;
    }
    public void ResetVelocity()
    {
        rigid.velocity = Vector3.zero;
    }

    public void UpdateClimbTime()
    {
        climbTime = Time.time;
    }

    public int GetLapCount()
    {
        return currentLapCount;
    }

    public bool IsPlayerAlive()
    {
        return isGamePlaying;
    }

    public bool GetWallDirectionState()
    {
        return wallDirectionUpdate;
    }
    public Vector3 GetMoveDirection()
    {
        return moveDirection;
    }
   
    public void SetMoveDirection(Vector3 newDirection)
    {
        moveDirection = newDirection;
    }

    public void UpdateRotation()
    {
        currentAnim.transform.forward = moveDirection;
    }

    public void UpdateRotation(Vector3 newDirection)
    {
        currentAnim.transform.forward = newDirection;
    }
    
    public void ReverseMoveDirection()
    {
        moveDirection *= -1;
    }

    public void SetAnimBool(string animName, bool animState)
    {
        currentAnim.SetBool(animName,animState);
    }
    public void SetAnimInt(string animName, int animState)
    {
        currentAnim.SetInteger(animName,animState);
    }
    public void SetAnimFloat(string animName,float animState)
    {
        currentAnim.SetFloat(animName,animState);
    }

    public void SetAnimPlay(string name, int layer, float time)
    {
        currentAnim.Play(name, layer, time);
    }
    
    public bool GetAnimBool(string animName)
    {
        return currentAnim.GetBool(animName);
    }

    public Rigidbody GetRigidbody()
    {
        return rigid;
    }
    public float GetLastJumpTime()
    {
        return lastJumpTime;
    }

    /// <summary>
    /// An active area force is removed first so its factor comes out before the change. With an
    /// area factor of 1.5, the multiplier returns to 1 and is then multiplied by the new factor.
    /// </summary>
    public void UpdateSpeedMultiplier(float multiplier)
    {
        if (areaForceApplyed)
        {
            Debug.LogError("Errorrr");
            ResetAreaForce();
        }
        speedMultiplier *= multiplier;
    }
    /// <summary>
    /// Same removal as above, so the area factor is not later divided out of a value it never
    /// multiplied.
    /// </summary>
    public void SetSpeedMultiplier(float multiplier)
    {
        if (areaForceApplyed)
        {
            Debug.LogError("Errorrr");
            ResetAreaForce();
        }
        speedMultiplier = multiplier;
    }
    public void UpdateState(PlayerState newState)
    {
        playerState = newState;
    }
    public PlayerState GetState()
    {
        return playerState;
    }

    public float GetMoveSpeed()
    {
        return moveSpeed;
    }

    public float GetSpeedMultiplier()
    {
        return speedMultiplier;
    }

    /// <summary>
    /// Becomes true once more than 0.1 s has passed since the last jump time.
    /// </summary>
    public bool IsJumped()
    {
        return Time.time - lastJumpTime > .1f;
    }

    /// <summary>
    /// Under an area force the stored time is one second ahead, so IsJumped stays false for about
    /// 1.1 s and the CheckFirstTouch window grows to about 1.2 s.
    /// </summary>
    public void UpdateLastJumpTime()
    {
        float jumpTime = Time.time;
        if (areaForceApplyed)
            jumpTime++;
        lastJumpTime = jumpTime;
    }
    public bool IsJumpedStunActive()
    {
        return jumpStun;
    }
    public void SetStartDirection(Vector3 direction)
    {
        currentAnim.transform.forward = direction;
        moveDirection = direction;
    }

    public void SetDoubleJumpState(bool newState)
    {
        doubleJumped = newState;
    }

    public float GetDoubleJumpPower()
    {
        return doubleJumpPower;
    }

    public void PlayAnim(string name, int layer, float time)
    {
        currentAnim.Play(name, layer, time);
    }

    public void SetAnimRotation(Vector3 euler)
    {
        currentAnim.transform.localEulerAngles = euler;
    }

    public void SetLastPlatform(PlatformBase usedPlaftorm)
    {
        lastPlatform = usedPlaftorm;
    }
    public void ResetLastPlatform()
    {
        lastPlatform = null;
    }

    public PlatformBase GetLastPlatform()
    {
        return lastPlatform;
    }

    /// <summary>
    /// X velocity becomes the base speed along moveDirection, without speedMultiplier, and y is
    /// zeroed before a jump impulse.
    /// </summary>
    public void ResetYVelocity()
    {
        rigid.velocity = new Vector3(moveSpeed*moveDirection.x, 0, rigid.velocity.z);
    }
    /// <summary>
    /// Applies at most one area force. It marks the double jump as used, so no second jump is
    /// possible, and multiplies speed and jump power by the given factors, which are stored for
    /// ResetAreaForce. With speedMultiplier 1 and a factor of 1.5 speed becomes 1.5, and the reset
    /// brings it back to 1.
    /// </summary>
    public void ApplyAreaForce(float multiplier, float jumpMultiplier, bool wallDirectionUpdate)
    {
        if (areaForceApplyed)
        {
            return;
        }
        currentAnim.SetFloat("JumpType",1);
        SetDoubleJumpState(true);
        speedMultiplier *= multiplier;
        jumpPower *= jumpMultiplier;
        areaSpeedMultiplier = multiplier;
        areaJumpMultiplier = jumpMultiplier;
        areaForceApplyed = true;
        this.wallDirectionUpdate = wallDirectionUpdate;
    }
    
    public void ResetAreaForce()
    {
        if (!areaForceApplyed)
        {
            return;
        }
        currentAnim.SetFloat("JumpType",0);
        speedMultiplier /= areaSpeedMultiplier;
        jumpPower /= areaJumpMultiplier;
        areaForceApplyed = false;
        wallDirectionUpdate = false;
    }

    public bool IsAreaForceApplyed()
    {
        return areaForceApplyed;
    }

    /// <summary>
    /// Makes the player react to game events and shows its model; the character is chosen
    /// separately by UpdateCharacter.
    /// </summary>
    public void SetActivePlayer()
    {
        isPlayerActive = true;
        currentAnim.gameObject.SetActive(true);
    }

    public void DeActivePlayer()
    {
        isPlayerActive = false;
        isGamePlaying = false;
        activeCharacter.SetDisableCharacter();
    }

    /// <summary>
    /// The lap is counted and the static event raised even when the player is no longer playing;
    /// only the teleport to the next start waits for isGamePlaying.
    /// </summary>
    public void OnLapFinished(LevelFinish levelFinish)
    {
        currentLapCount++;
        LapFinishedEvent(this);
        if (!isAIPlayer)
        {
            if (GameManager.Instance.gameMode == GameManager.GameMode.fixedLap||FirebaseController.ShowLapOnBR)
            {
                UiManagerNew.Instance.SetLapCount(currentLapCount, GameManager.Instance.lapCount);
            }
        }

        if (!isGamePlaying) return;
        if (levelFinish.IsTeleportFinish())
        {
            transform.position = levelFinish.GetTeleportPosition();
            moveDirection = levelFinish.GetTeleportDirection();
        }
    }

    /// <summary>
    /// Both outcomes reset the player. The winner also hides the elimination notice, plays the
    /// dance chosen in the store and turns 180 degrees about the y axis.
    /// </summary>
    public void FinishRace(bool winState)
    {
        if (winState)
        {
            UiManagerNew.Instance.gamePlayUi.eliminateGo.SetActive(false);
            ResetPlayer();
            int danceType = StoreManager.Instance.AnimationInUse();
            currentAnim.SetFloat("DanceType",danceType);
            currentAnim.SetTrigger("Dance");
            currentAnim.transform.eulerAngles = Vector3.up * 180;
        }
        else
        {
            
            ResetPlayer();
        }
    }

    public void FinishGame(bool isWinPlayer)
    {
        StartCoroutine(WaitFinished(isWinPlayer));
    }

    /// <summary>
    /// Waits until grounded plus a random 0.1 to 0.3 s. For 0.2 to 0.5 s it then scales velocity by
    /// 0.95 each frame, so 10 frames leave about 60 percent, and stops early once velocity no
    /// longer points along moveDirection. After the reset a loser plays one of two cry animations.
    /// </summary>
    IEnumerator WaitFinished(bool isWinPlayer)
    {
        yield return new WaitUntil(() => playerState == PlayerState.OnGround);
        
        float randomTime = UnityEngine.Random.Range(.1f, .3f);
        yield return new WaitForSeconds(randomTime);

        float stopTime = UnityEngine.Random.Range(.2f, .5f);
        float dot = Vector3.Dot(moveDirection.normalized, rigid.velocity.normalized);
        while (stopTime>0&&dot>0)
        {
            rigid.velocity *= .95f;
            dot = Vector3.Dot(moveDirection.normalized, rigid.velocity.normalized);
            stopTime -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        ResetPlayer();
        if(!isWinPlayer)
        {
            // The integer overload of Random.Range excludes its maximum, so the index is 0 or 1.
            int randomCryIndex = UnityEngine.Random.Range(0, 2);
            currentAnim.SetFloat("CryType", randomCryIndex);
            currentAnim.SetTrigger("Cry");
        }
    }

    /// <summary>
    /// Camera offset direction: 1.5 times further ahead on a pole, reversed while climbing,
    /// otherwise the move direction.
    /// </summary>
    public Vector3 GetCamDirection()
    {
        if (playerState == PlayerState.OnPole)
        {
            return moveDirection * 1.5f;
        }

        if (playerState == PlayerState.ClimbingDown||playerState==PlayerState.ClimbingUp)
        {
            return -moveDirection;
        }
        return moveDirection;
    }
    public void SetPlayer(string playerNameString)
    {
        playerName = playerNameString;
        nameField.text = playerNameString;
    }
    public void UpdateCointCount()
    {
        currentCoinCout++;
    }

    public int GetPlayerCoinCount()
    {
        return currentCoinCout;
    }

    public int GetPlayerRank()
    {
        return playerRank;
    }

    public void SetPlayerRank(int rank)
    {
        playerRank = rank;
    }

    /// <summary>
    /// The settings manager's option is used when one exists, otherwise the FirebaseController
    /// flag; bonus mode always hides the indicator.
    /// </summary>
    bool ShowIndicator()
    {
        if (SettingsManager.instance != null)
        {
            return SettingsManager.instance.showIndicator && !GameManager.Instance.IsInBonusMode();
        }
        else
        {
            return FirebaseController.IndicatorOn && !GameManager.Instance.IsInBonusMode();
        }
    }
    /// <summary>
    /// The rank is stored only during play. In battle royale the last live rank gets a skull and may
    /// trigger the elimination notice; that notice ignores the indicator setting.
    /// </summary>
    public void UpdateRank(int rank)
    {
        if (!isGamePlaying)
            return;
        GameManager.GameMode currentGameMode = GameManager.Instance.GetCurrentGameMode();
        playerRank = rank;
        if (currentGameMode == GameManager.GameMode.fixedLap)
        {
            if (rank == 1&&ShowIndicator())
            {
                SetCrown();
            }
            else
            {
                DisableRankMarks();
            }
        }
        // The crown check comes first, so with one live player rank 1 shows a crown, yet it still
        // equals the live count and can raise the elimination notice below. With 4 live players,
        // rank 4 gets the skull.
        if (currentGameMode == GameManager.GameMode.battleRoyale)
        {
            if (rank == 1&&ShowIndicator())
            {
                SetCrown();
            }
            else if(rank==GameManager.Instance.GetLivePlayerCount()&&ShowIndicator())
            {
                SetSkull();
            }
            else
            {
                DisableRankMarks();
            }
            
            if (rank == GameManager.Instance.GetLivePlayerCount())
            {
                if (SettingsManager.instance != null)
                {
                    if(SettingsManager.instance.showEliminatePlayer)
                        UiManagerNew.Instance.SetEliminatePlayer(playerID,playerName,playerColor);
                }
                else
                {
                    if(FirebaseController.ShowEliminatePlayer)
                        UiManagerNew.Instance.SetEliminatePlayer(playerID,playerName,playerColor);
                }
            }
        }
    }
    /// <summary>
    /// These helpers each set the crown, skull and rank marks together, so at most one of them is
    /// visible on the model at a time.
    /// </summary>
    void SetCrown()
    {
        activeCharacter.SetCrownState(true);
        activeCharacter.SetSkullState(false);
        activeCharacter.SetRankState(false);
    }
    void SetSkull()
    {
        activeCharacter.SetCrownState(false);
        activeCharacter.SetSkullState(true);
        activeCharacter.SetRankState(false);
    }
    void SetRank(int rank)
    {
        activeCharacter.SetCrownState(false);
        activeCharacter.SetSkullState(false);
        activeCharacter.SetRankState(true);
        activeCharacter.UpdateRank(rank);
    }
    private void DisableRankMarks()
    {
        activeCharacter.SetCrownState(false);
        activeCharacter.SetSkullState(false);
        activeCharacter.SetRankState(false);
    }
    /// <summary>
    /// WaitGround clears the flag again once the player is out of the air, for the real-time path.
    /// </summary>
    public void DisableMoveForce(float gravity)
    {
        moveForceDisabled = true;
    
        disabledGravity = gravity;
        
        StartCoroutine(WaitGround());
    }
    
    /// <summary>
    /// Uses the normal gravity value as the disabled gravity.
    /// </summary>
    public void DisableMoveForce()
    {
        moveForceDisabled = true;
    
        disabledGravity = gravity;
        
        StartCoroutine(WaitGround());
    }

    
    
    IEnumerator WaitGround()
    {
        yield return new WaitUntil(()=>playerState!=PlayerState.OnAir);
        moveForceDisabled = false;
    }

    /// <summary>
    /// Puts the model at one fifth of zOffset in local z, not at the full offset
    /// UpdatePlayerPosition uses.
    /// </summary>
    public void ResetAnimOffset()
    {
        currentAnim.transform.localPosition = new Vector3(currentAnim.transform.localPosition.x,currentAnim.transform.localPosition.y,zOffset*.2f);
    }

    public float GetPlayerOffset()
    {
        return zOffset;
    }

    public string GetPlayerName()
    {
        return playerName;
    }
    
    public int GetActiveCharacterId()
    {
        return activeCharacterId;
    }

    public bool PlayerIsActive()
    {
        return isPlayerActive;
    }

    /// <summary>
    /// Unsubscribes from the static GameManager events so a destroyed controller receives no more
    /// callbacks.
    /// </summary>
    private void OnDestroy()
    {
        GameManager.StartSearchingEvent -= OnSearchStarted;
        GameManager.GameStartedEvent -= OnGameStarted;
        GameManager.GameFinishedEvent -= OnGameFinished;
        GameManager.LevelCreatedEvent -= OnLevelCreated;
    }

    /// <summary>
    /// Ground, air and both climbing states get gravity and horizontal steering; other states such
    /// as zipline or pole do not.
    /// </summary>
    bool GetGravityConditions()
    {
        return playerState == PlayerState.OnGround || playerState == PlayerState.OnAir || playerState == PlayerState.ClimbingDown || playerState == PlayerState.ClimbingUp;
    }
   
    bool GetForwardConditions()
    {
        return playerState == PlayerState.ClimbingDown || playerState == PlayerState.ClimbingUp || playerState == PlayerState.OnAir || playerState == PlayerState.OnGround;
    }

    /// <summary>
    /// Clears every state bool the animator uses and fires Finish, so the next level starts from a
    /// neutral animation state.
    /// </summary>
    void ResetAnimation()
    {
        currentAnim.SetFloat("JumpType",0);
        currentAnim.SetBool("OnGround",false);
        currentAnim.SetBool("OnWall",false);
        currentAnim.SetBool("isJumped",false);
        currentAnim.SetBool("OnZipline",false);
        currentAnim.SetBool("isSliding",false);
        currentAnim.SetBool("OnPole",false);
        currentAnim.SetBool("OnLadder",false);
        currentAnim.SetBool("OnRope",false);
        currentAnim.SetBool("OnSwing",false);
        currentAnim.SetBool("isFlipPlatform",false);
        currentAnim.SetTrigger("Finish");
    }

    public List<Vector3> path = new List<Vector3>();
    /// <summary>
    /// Keeps the caller's list itself, not a copy, so later changes to that list show up in the
    /// gizmos.
    /// </summary>
    public void UpdatePlayerPath(List<Vector3> path)
    {
        this.path = path;
    }

    void OnDrawGizmos()
    {
        if (!isGamePlaying)
            return;
        // Draws a sphere at each point except the last and a line to the next one; a path with
        // fewer than two points draws nothing.
        for (int i = 0; i < path.Count-1; i++)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(path[i],.5f);
            Gizmos.color = Color.red;
            Gizmos.DrawLine(path[i],path[i+1]);
        } 
    }

}
