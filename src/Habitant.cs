/*
 * Moves a citizen at a building through a cycle: it appears, shows a need, is served and leaves,
 * with animations, sprite fades and a speech bubble widget to match. SetupHabitant, or StartLoopAt
 * for a saved state, starts the DesireLoop coroutine. Each frame, DesireLoop branches on
 * habitantState to a one-time Setup step, then a Run coroutine. ChangeHabitantState clears the
 * setup flags so the next pass sets up the new state. Clicks switch the bubble between big and
 * small. FulfillNeed takes a matching technology, pays out a cost difference and starts the
 * goodbye. State and need are copied into the parent building's backend record.
 */
using UnityEngine;
using System;
using DarkTonic.MasterAudio;
using System.Collections.Generic;

public class Habitant : EnvironmentObject_clickable
{
    protected DesireLoopStep _desireLoopStep;

    protected enum DesireLoopStep
    {
        Wait,
        Move
    }

    /// <summary>
    /// Raised on each click that gets past the tutorial checks, carrying the state from before the
    /// click changes it.
    /// </summary>
    public Action<HabitantState> clickedHabitant;

    public Habitant_Speechbubble habitantSpeechBubble;

    public GameObject puppet;

    protected Building _parentBuilding;
    public Building parentBuilding
    {
        get { return _parentBuilding; } 
        set { _parentBuilding = value; }
    }
    private Animator _animator;
    private Animator animator
    {
        get
        {
            if (_animator == null)
            {
                _animator = GetComponentInChildren<Animator>();
            }
            return _animator;
        }
        set { _animator = value; }
    }
    private int helloMainState;
    private int goodbyeMainState;

    private int idleIndex;
    private int helloIndex;
    private int goodbyeIndex;

    protected HabitantState _habitantState = HabitantState.NoDesire;
    /// <summary>
    /// The setter also writes the state into the parent building's backend record, when there is
    /// one.
    /// </summary>
    public HabitantState habitantState
    {
        get { return _habitantState; }
        set 
        {
            if (buildingHistory != null)
            {
                buildingHistory.habitantState = value;
            }
            _habitantState = value; 
        }
    }

    public float waitTime = 2f;
   
    public float desireTimeout = 10f;

    /// <summary>
    /// The need fulfilled last, passed to GetRandomUnfinishedTechnology when the next need is
    /// picked.
    /// </summary>
    private BaseTechnologyCategory lastNeedTech = BaseTechnologyCategory.None;
    protected BaseTechnologyCategory _needTechnology = BaseTechnologyCategory.None;
    /// <summary>
    /// Copied into the backend record like habitantState; None means there is no current need.
    /// </summary>
    protected BaseTechnologyCategory needTechnology
    {
        get { return _needTechnology; }
        set 
        {
            if (buildingHistory != null)
            {
                buildingHistory.habitantDesire = value;
            }
            _needTechnology = value; 
        }
    }

    /// <summary>
    /// Keeps repeated SetupHabitant calls from subscribing the click handler more than once.
    /// </summary>
    private bool subscribedToClickable = false;

    public SpeechBubbleWidget _speechBubbleWidget { get; set; }

    /// <summary>
    /// Per-state flags: false means DesireLoop must still run that state's Setup method, true means
    /// its Run coroutine comes next.
    /// </summary>
    private bool setupNoDesire = false;
    private bool setupUnknownDesire = false;
    private bool setupDesireBig = false;
    private bool setupDesireSmall = false;
    private bool setupFadingOut = false;
    /// <summary>
    /// Set by ResetNeedLoop so that later calls return at once, including the call Update makes
    /// every frame after full upgrade. SetupHabitant clears it.
    /// </summary>
    private bool resetted = false;

    private Building_Backend buildingHistory
    {
        get
        {
            if (parentBuilding != null)
            {
                return parentBuilding.buildingHistory;
            }
            return null;
        }
    }

    /// <summary>
    /// Hashes the animator state and parameter names once, so Play and SetInteger can use integer
    /// ids.
    /// </summary>
    void Awake()
    {
        helloMainState = Animator.StringToHash("HELLO.Hello_Main");
        goodbyeMainState = Animator.StringToHash("GOODBYE.Goodbye_Main");
        idleIndex = Animator.StringToHash("IdleIndex");
        helloIndex = Animator.StringToHash("HelloIndex");
        goodbyeIndex = Animator.StringToHash("GoodbyeIndex");
    }

    void Update()
    {
        UpdatePosition();
        // Fresh indexes are written every frame. Integer Random.Range excludes its upper bound, so
        // idle gets 1 to 7 and hello and goodbye get 1 to 3.
        RandomizeAnimIndexes();

        // After full upgrade the habitant is hidden at once and its coroutines stop; the resetted
        // guard keeps this from happening again each frame.
        if (parentBuilding.buildingHistory.isFullUpgraded)
        {
            ResetNeedLoop(true);
        }
    }

    void RandomizeAnimIndexes()
    {
        animator.SetInteger(idleIndex, UnityEngine.Random.Range(1, 8));
        animator.SetInteger(helloIndex, UnityEngine.Random.Range(1, 4));
        animator.SetInteger(goodbyeIndex, UnityEngine.Random.Range(1, 4));
    }

    public void SetupHabitant(Building_Data data, Building parentBuilding)
    {
        // The parent must be assigned first, because UpdateGraphicalAppearance reads its building
        // data to pick era sprites. The speech bubble widget must already be set, because
        // positioning uses it.
        this.parentBuilding = parentBuilding;
        UpdateGraphicalAppearance(data.habitantSprite, data.habitantOffset, data.direction);
        if (!subscribedToClickable)
        {
            SubscribeToClickable();
            subscribedToClickable = true;
        }
        // Starts with the object state off; RunNoDesire switches it back on when the habitant
        // appears.
        SetEnvironmentObjectState(false);
        resetted = false;
        ChangeHabitantState(HabitantState.NoDesire);
        StartCoroutine(DesireLoop());
    }

    /// <summary>
    /// Restarts the loop from a saved state and need. A saved FadingOut becomes NoDesire, so the
    /// habitant comes back through the hello sequence instead of replaying its goodbye. The state
    /// is assigned directly, not through ChangeHabitantState; DesireLoop clears the setup flags
    /// itself when it starts.
    /// </summary>
    public void StartLoopAt(HabitantState state, BaseTechnologyCategory need)
    {
        StopAllCoroutines();
        if (state == HabitantState.FadingOut)
        {
            state = HabitantState.NoDesire;
        }
        habitantState = state;
        needTechnology = need;
        _speechBubbleWidget.SetSpeechBubbleState(state);
        _speechBubbleWidget.SetBaseDesireType(need);
        StartCoroutine(DesireLoop());
    }

    private System.Collections.IEnumerator DesireLoop()
    {
        // setupFadingOut is not reset here or in ChangeHabitantState; RunFadingOut clears it when
        // it finishes.
        setupNoDesire = setupUnknownDesire = setupDesireBig = setupDesireSmall = false;
        while (true)
        {
            // Each state takes two passes. The first runs its Setup method, which sets the flag.
            // The next starts its Run coroutine and waits for it to end. A state change clears the
            // flags, so the following pass sets up whatever state is current.
            switch (habitantState)
            {
                case HabitantState.NoDesire:
                    if (!setupNoDesire)
                    {
                        SetupNoDesire();
                    }
                    else
                    {
                        yield return StartCoroutine(RunNoDesire());
                    }
                    break;
                case HabitantState.UnknownDesire:
                    if (!setupUnknownDesire)
                    {
                        SetupUnknownDesire();
                    }
                    else
                    {
                        yield return StartCoroutine(RunUnknownDesire());
                    }
                    break;
                case HabitantState.KnownDesire_Big:
                    if (!setupDesireBig)
                    {
                        SetupDesireBig();
                    }
                    else
                    {
                        yield return StartCoroutine(RunDesireBig());
                    }
                    break;
                case HabitantState.KnownDesire_Small:
                    if (!setupDesireSmall)
                    {
                        SetupDesireSmall();
                    }
                    else
                    {
                        yield return StartCoroutine(RunDesireSmall());
                    }
                    break;
                case HabitantState.FadingOut:
                    if (!setupFadingOut)
                    {
                        SetupFadingOut();
                    }
                    else
                    {
                        yield return StartCoroutine(RunFadingOut());
                    }
                    break;
            }
            // Yields one frame after every pass, so a Setup step and the Run that follows start on
            // separate frames.
            yield return 0;
        }
    }

    private void SetupNoDesire()
    {
        setupNoDesire = true;
    }

    private System.Collections.IEnumerator RunNoDesire()
    {
        // Random delay of waitTime plus 0 to 10 seconds; with the default waitTime that is 2 to 12
        // seconds. The delay is dropped in the editor and during tutorial step 1.
        float wait = waitTime + UnityEngine.Random.Range(0, 10f);
        
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor || (TutorialController.instance.tutorialIsRunning && TutorialController.instance.tutorialIndex == 1))
        {
            wait = 0f;
        }
        yield return new WaitForSeconds(wait);

        // While tutorial step 1 runs, the habitant stays hidden until the step ends.
        while (TutorialController.instance.tutorialIsRunning && TutorialController.instance.tutorialIndex == 1)
        {
            yield return 0;
        }

        // Appears: the object state goes on, the sprites fade in over one second and the hello
        // animation plays. One second later the bubble switches to the unknown desire.
        SetEnvironmentObjectState(true);
        FadeAllIn(1f, Color.white, gameObject, null);
        animator.Play(helloMainState);

        yield return new WaitForSeconds(1f);

        ChangeHabitantState(HabitantState.UnknownDesire);
        setupNoDesire = false;
    }

    private void SetupUnknownDesire()
    {
        // A zero-time fade makes the sprites fully visible at once, including when StartLoopAt
        // resumes a saved state.
        FadeAllIn(0f, Color.white, gameObject, null);
        // The need is chosen here, before any click reveals it; GetBuildingNeed also passes it to
        // the widget.
        needTechnology = GetBuildingNeed();
        SetEnvironmentObjectState(true);
        setupUnknownDesire = true;
    }

    private System.Collections.IEnumerator RunUnknownDesire()
    {
        // Waits until a click in ClickedObject moves the state on to a known desire.
        while (habitantState == HabitantState.UnknownDesire)
        {
            yield return 0;
        }

        setupUnknownDesire = false;
    }

    private void SetupDesireBig()
    {
        SetEnvironmentObjectState(true);
        FadeAllIn(0f, Color.white, gameObject, null);

        setupDesireBig = true;
    }

    private System.Collections.IEnumerator RunDesireBig()
    {
        // Polls every frame until desireTimeout seconds pass: started at Time.time 5 with the
        // default 10, it ends at 15. A click or FulfillNeed calls ChangeHabitantState, which
        // clears setupDesireBig, so the loop exits early. On timeout the flag is cleared, so
        // SetupDesireBig runs again and the timer restarts in the same state.
        float timeout = Time.time + desireTimeout;
        while (Time.time < timeout)
        {
            yield return 0;
            if (!setupDesireBig)
                yield break;
        }
        DidNotFullFillNeed();
        setupDesireBig = false;
    }

    private void SetupDesireSmall()
    {
        SetEnvironmentObjectState(true);
        FadeAllIn(0f, Color.white, gameObject, null);

        setupDesireSmall = true;
    }

    private System.Collections.IEnumerator RunDesireSmall()
    {
        // Uses the same timeout and early-exit rule as RunDesireBig, here for the small bubble.
        float timeout = Time.time + desireTimeout;
        while (Time.time < timeout)
        {
            yield return 0;
            if (!setupDesireSmall)
                yield break;
        }
        DidNotFullFillNeed();
        setupDesireSmall = false;
    }

    private void SetupFadingOut()
    {
        setupFadingOut = true;
    }

    private System.Collections.IEnumerator RunFadingOut()
    {
        animator.Play(goodbyeMainState);
        // The fade-out is instant when the building is fully upgraded and takes two seconds
        // otherwise; it starts after a two-second wait.
        float fadeTime = parentBuilding.buildingHistory.isFullUpgraded ? 0f : 2f;

        _speechBubbleWidget.SetSpeechBubbleState(HabitantState.NoDesire);

        yield return new WaitForSeconds(2f);

        FadeAllOut(fadeTime, Color.white, gameObject, null);

        yield return new WaitForSeconds(2f);

        // Afterwards the habitant goes back to NoDesire and waits for its next appearance. After
        // full upgrade it does not; Update calls ResetNeedLoop(true), which stops all coroutines.
        if (!parentBuilding.buildingHistory.isFullUpgraded)
        {
            ChangeHabitantState(HabitantState.NoDesire);
        }

        setupFadingOut = false;
    }

    public void ResetNeedLoop()
    {
        ResetNeedLoop(false);
    }

    /// <summary>
    /// Hides the habitant and both bubbles and stops every coroutine, including DesireLoop. It
    /// fades out over one second, or at once when instant is true.
    /// </summary>
    public void ResetNeedLoop(bool instant)
    {
        if (resetted)
            return;

        SetEnvironmentObjectState(false);
        habitantSpeechBubble.SetSpeechBubbleState(HabitantState.FadingOut);
        _speechBubbleWidget.HideSpeechBubble();
        StopAllCoroutines();
        FadeAllOut(instant ? 0f : 1f, Color.white, gameObject, null);
        animator.Play(goodbyeMainState);
        resetted = true;
    }

    /// <summary>
    /// Must be called before SetupHabitant and before the first Update, since both position this
    /// widget. Clicks on the widget are sent into ClickedObject.
    /// </summary>
    public void SetupSpeechBubbleWidget(SpeechBubbleWidget widget)
    {
        _speechBubbleWidget = widget;
        _speechBubbleWidget.pressedSpeechBubble += ClickedSpeechBubble;
    }

    /// <summary>
    /// Fades each active SpriteRenderer under go with the same time, colour and callback.
    /// </summary>
    private void FadeAllIn(float time, Color color, GameObject go, Action callback)
    {
        SpriteRenderer[] renderers = go.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer sr in renderers)
        {
            FadeSpriteIn(time, color, sr, callback);
        }
    }

    private void FadeAllOut(float time, Color color, GameObject go, Action callback)
    {
        SpriteRenderer[] renderers = go.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer sr in renderers)
        {
            FadeSpriteOut(time, color, sr, callback);
        }
    }

    public void UpdateGraphicalAppearance(Building_Data data)
    {
        UpdateGraphicalAppearance(data.habitantSprite, data.habitantOffset, data.direction);
    }

    public void UpdateGraphicalAppearance(Sprite sprite, Vector2 offset, HouseFrontDirection direction)
    {
        SetSprite(sprite);
        AssignEraSprites();

        // z is set to -1, and a left-facing house turns the habitant 180 degrees about Y to mirror
        // it.
        transform.localPosition = new Vector3(offset.x, offset.y, -1f);
        transform.eulerAngles = new Vector3(0f, direction == HouseFrontDirection.Left ? 180 : 0, 0f);


        BoxCollider2D habitantCollider = GetComponent<BoxCollider2D>();
        // The widget sits at the top-right corner of the BoxCollider2D, converted from main-camera
        // world space to the UI camera's.
        Vector2 topRight = new Vector2(habitantCollider.bounds.max.x, habitantCollider.bounds.max.y);
        _speechBubbleWidget.SetPosition(MainCamera.instance.WorldPositionFromCameraToCamera(UICamera.mainCamera, topRight));
    }

    /// <summary>
    /// Called every frame from Update, so the bubble follows the habitant's collider.
    /// </summary>
    public void UpdatePosition()
    {
        BoxCollider2D habitantCollider = GetComponent<BoxCollider2D>();

        Vector2 topRight = new Vector2(habitantCollider.bounds.max.x, habitantCollider.bounds.max.y);
        _speechBubbleWidget.SetPosition(MainCamera.instance.WorldPositionFromCameraToCamera(UICamera.mainCamera, topRight));
    }

    protected BaseTechnologyCategory GetBuildingNeed()
    {
        // Passes the previous need to the backend picker and shows the result on the widget.
        BaseTechnologyCategory need = buildingHistory.GetRandomUnfinishedTechnology(lastNeedTech);
        _speechBubbleWidget.SetBaseDesireType(need);
        return need;
    }

    protected void ClickedSpeechBubble()
    {
        // A click on the speech bubble counts as a click on the habitant, with a null input
        // container.
        ClickedObject(null);
    }

    /// <summary>
    /// Tutorial step 1 ignores clicks. Step 2 advances the tutorial, then handles the click as
    /// usual. UnknownDesire and KnownDesire_Small go to KnownDesire_Big, and KnownDesire_Big goes
    /// to KnownDesire_Small. NoDesire and FadingOut change nothing.
    /// </summary>
    protected override void ClickedObject(InputContainer ic)
    {
        if (TutorialController.instance.tutorialIndex == 1)
        {
            return;
        }

        if (TutorialController.instance.tutorialIndex == 2)
        {
            TutorialController.instance.MoveToNextTutorialSimple();
        }

        if (clickedHabitant != null)
            clickedHabitant(habitantState);
        switch (habitantState)
        {
            case HabitantState.NoDesire:
                break;
            case HabitantState.UnknownDesire:
                ChangeHabitantState(HabitantState.KnownDesire_Big);
                break;
            case HabitantState.KnownDesire_Small:
                ChangeHabitantState(HabitantState.KnownDesire_Big);
                break;
            case HabitantState.KnownDesire_Big:
                ChangeHabitantState(HabitantState.KnownDesire_Small);
                break;
            case HabitantState.FadingOut:
                break;
        }

    }

    protected void ChangeHabitantState(HabitantState state)
    {
        // Clearing the flags makes DesireLoop run the new state's Setup, and a polling Run
        // coroutine exits at its next check.
        setupNoDesire = setupUnknownDesire = setupDesireBig = setupDesireSmall = false;

        habitantState = state;
        _speechBubbleWidget.SetSpeechBubbleState(state);
    }

    protected void MoveDesireLoopStep()
    {
        _desireLoopStep = DesireLoopStep.Move;
    }

    public bool FulfillNeed(BaseTechnology baseTechnology)
    {
        // Returns true only when the technology's baseType matches the current need and the
        // habitant is not fading out. Null or any other input changes nothing and returns false.
        if (baseTechnology != null && baseTechnology.baseType == needTechnology)
        {
            if (habitantState != HabitantState.FadingOut)
            {
                // Tutorial step 24 moves on when a need is fulfilled.
                if (TutorialController.instance.tutorialIsRunning && TutorialController.instance.tutorialIndex == 24)
                {
                    TutorialController.instance.MoveToNextTutorialSimple();
                }

                ChangeHabitantState(HabitantState.FadingOut);

                parentBuilding.AddBaseTechnologyToBuilding(new BaseTechnology(baseTechnology));

                int spentHedrons = baseTechnology.totalCost;
                int totalCost = TechnologyController.instance.GetBaseTechnologyFromMaterialType(baseTechnology.type).totalCost;
                // Refund is the catalog cost of the technology's material type minus this
                // instance's cost. A catalog cost of 100 and a spent 80 add 20 to funds; equal
                // costs give 0, and a dearer instance gives a negative amount.
                int hedronsRefund = totalCost - spentHedrons;
                ProgressionController.@get.ChangeFunds(hedronsRefund);
                City_GameController.instance.cityGUI.ShowFundsFeedback(hedronsRefund);

                // Keeps the fulfilled need for the next GetBuildingNeed call, then clears the
                // current one.
                lastNeedTech = needTechnology;
                needTechnology = BaseTechnologyCategory.None;

                GameObject particle = null;
                // Positive sustainability spawns the good particle, negative the bad one, zero
                // neither, and the money particle always spawns. Both are turned -90 degrees about
                // X, and the sustainability particle is raised by citizenParticlesOffset.
                if (baseTechnology.sustainabilityModifier > 0)
                {
                    particle = parentBuilding.goodSustainabilityGrantedParticle;
                }
                else if (baseTechnology.sustainabilityModifier < 0)
                {
                    particle = parentBuilding.badSustainabilityGrantedParticle;
                }
                if (particle != null)
                {
                    Vector3 pos = transform.position + (Vector3.up * parentBuilding.citizenParticlesOffset);
                    Instantiate(particle, pos, Quaternion.Euler(-90f, 0f, 0f));
                }
                Instantiate(parentBuilding.moneyParticles, transform.position, Quaternion.Euler(-90f, 0f, 0f));

                return true;
            }
        }
        return false;
    }

    protected void DidNotFullFillNeed()
    {

    }

    private void AssignEraSprites()
    {
        // Gets the citizen look for the building's era and type, then swaps sprites on child
        // renderers whose object names contain each body part's name. Null data or a null part
        // keeps the current sprites. Matching is by substring, so every renderer whose name
        // contains "head" changes.
        CitizenData data = CitizensController.@get.GetCitizenData(parentBuilding.buildingData.era, parentBuilding.buildingHistory.buildingType);

        SpriteRenderer[] renderers = gameObject.GetComponentsInChildren<SpriteRenderer>();

        if (data != null)
        {
            if (data.torso != null)
            {
                foreach (SpriteRenderer sr in renderers)
                {
                    if (sr.gameObject.name.Contains("torso"))
                    {
                        sr.sprite = data.torso;
                    }
                }
            }

            if (data.head != null)
            {
                foreach (SpriteRenderer sr in renderers)
                {
                    if (sr.gameObject.name.Contains("head"))
                    {
                        sr.sprite = data.head;
                    }
                }
            }

            if (data.frontUpperArm != null)
            {
                foreach (SpriteRenderer sr in renderers)
                {
                    if (sr.gameObject.name.Contains("front_upper_arm"))
                    {
                        sr.sprite = data.frontUpperArm;
                    }
                }
            }

            if (data.frontLowerArm != null)
            {
                foreach (SpriteRenderer sr in renderers)
                {
                    if (sr.gameObject.name.Contains("front_lower_arm"))
                    {
                        sr.sprite = data.frontLowerArm;
                    }
                }
            }

            if (data.frontHand != null)
            {
                foreach (SpriteRenderer sr in renderers)
                {
                    if (sr.gameObject.name.Contains("front_hand"))
                    {
                        sr.sprite = data.frontHand;
                    }
                }
            }

            if (data.frontLowerLeg != null)
            {
                foreach (SpriteRenderer sr in renderers)
                {
                    if (sr.gameObject.name.Contains("front_lower_leg"))
                    {
                        sr.sprite = data.frontLowerLeg;
                    }
                }
            }

            if (data.frontUpperLeg != null)
            {
                foreach (SpriteRenderer sr in renderers)
                {
                    if (sr.gameObject.name.Contains("front_upper_leg"))
                    {
                        sr.sprite = data.frontUpperLeg;
                    }
                }
            }

            if (data.frontFoot != null)
            {
                foreach (SpriteRenderer sr in renderers)
                {
                    if (sr.gameObject.name.Contains("front_foot"))
                    {
                        sr.sprite = data.frontFoot;
                    }
                }
            }

            if (data.butt != null)
            {
                foreach (SpriteRenderer sr in renderers)
                {
                    if (sr.gameObject.name.Contains("butt"))
                    {
                        sr.sprite = data.butt;
                    }
                }
            }

            if (data.backHand != null)
            {
                foreach (SpriteRenderer sr in renderers)
                {
                    if (sr.gameObject.name.Contains("back_hand"))
                    {
                        sr.sprite = data.backHand;
                    }
                }
            }

            if (data.backUpperArm != null)
            {
                foreach (SpriteRenderer sr in renderers)
                {
                    if (sr.gameObject.name.Contains("back_upper_arm"))
                    {
                        sr.sprite = data.backUpperArm;
                    }
                }
            }

            if (data.backLowerArm != null)
            {
                foreach (SpriteRenderer sr in renderers)
                {
                    if (sr.gameObject.name.Contains("back_lower_arm"))
                    {
                        sr.sprite = data.backLowerArm;
                    }
                }
            }

            if (data.backFoot != null)
            {
                foreach (SpriteRenderer sr in renderers)
                {
                    if (sr.gameObject.name.Contains("back_foot"))
                    {
                        sr.sprite = data.backFoot;
                    }
                }
            }

            if (data.backLowerLeg != null)
            {
                foreach (SpriteRenderer sr in renderers)
                {
                    if (sr.gameObject.name.Contains("back_lower_leg"))
                    {
                        sr.sprite = data.backLowerLeg;
                    }
                }
            }

            if (data.backUpperLeg != null)
            {
                foreach (SpriteRenderer sr in renderers)
                {
                    if (sr.gameObject.name.Contains("back_upper_leg"))
                    {
                        sr.sprite = data.backUpperLeg;
                    }
                }
            }
        }
    }
}
