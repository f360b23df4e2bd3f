/*
 * Shows and rebinds one input action through Rewired's InputMapper. Submitting the row finds the
 * ActionElementMap bound to actionId for this row's controller type and builds an
 * InputMapper.Context to replace it. It then limits which elements may be polled and starts
 * listening while TickHighlight pulses the row image. When Rewired reports a mapping,
 * OnInputMapped writes the new element id, mirroring movement axes to the paired rows, checks
 * conflicts and saves the maps; listening turns off after a short wait. The static listeningKey
 * holds the row that is listening, so the static StopListening can release it from anywhere, and
 * UpdateValueTextComp redraws text, colour or button sprite from the cached map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class KeyBindingOption : GenericOption, ISelectHandler, IPointerEnterHandler, ISubmitHandler, IMoveHandler, IPointerExitHandler, IDeselectHandler, ICancelHandler
{

    //=================================================================
    //									VARIABLES
    //=================================================================
    private InputMapper.Context keyToChange;
    private static readonly Guid _guid_handheld = new Guid("1fbdd13b-0795-4173-8a95-a2a75de9d204");
    private static readonly Guid _guid_joyConDual = new Guid("521b808c-0248-4526-bc10-f1d16ee76bf1");
    private static readonly Guid _guid_joyConLeft = new Guid("3eb01142-da0e-4a86-8ae8-a15c2b1f2a04");
    private static readonly Guid _guid_joyConRight = new Guid("605dc720-1b38-473d-a459-67d5857aa6ea");
    private static readonly Guid _guid_proController = new Guid("7bf3154b-9db8-4d52-950f-cd0eed8a5819");
    /// <summary>
    /// Cached binding found by GetMyActionElementMap, or null until one matches;
    /// SetMyActionElementMap writes new element ids directly into this object, and the display code
    /// reads its id and name.
    /// </summary>
    private ActionElementMap myActionElementMap;
    public UpdateValueGeneric myValue;
    [Header("DEBUG")]
    [SerializeField] private bool listening;
    /// <summary>
    /// When false and SchemeOption.isSwitchSingleJoy is set, missing bindings are drawn in the
    /// disabled colour instead of the error colour.
    /// </summary>
    public bool enabledOnOneHand = true;
    /// <summary>
    /// For non-joystick rows, chooses which of the action's maps this row shows, by matching
    /// ActionElementMap.axisContribution.
    /// </summary>
    [SerializeField] private Pole myAxisContribution;
    /// <summary>
    /// Passed as actionRange in the InputMapper.Context built by ChangeValueFunc.
    /// </summary>
    [SerializeField] private AxisRange myAxisRange;
    /// <summary>
    /// Ids 0 to 3 are treated as movement actions throughout this class: joystick rows bind them to
    /// axes, and other actions bind to buttons.
    /// </summary>
    [SerializeField] private int actionId;
    public ControllerType myControllerType;
    public KeyBindingOption complementaryAxis;	//	intended for splitted Joy-Con joysticks
    /// <summary>
    /// Row for the other stick; AutoassignJoysticks sets its element id alongside this row's own
    /// id.
    /// </summary>
    public KeyBindingOption oppositeJoy;
    /// <summary>
    /// Eases the alpha fades in TickHighlight.
    /// </summary>
    private AnimationCurve tickCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    /// <summary>
    /// Seconds TickHighlight waits before each fade starts; it also offsets the curve input.
    /// </summary>
    [SerializeField] private const float tickTime = 0.1f;
    /// <summary>
    /// The single row currently listening, or null; the static StopListening and ForceStopListening
    /// act through it.
    /// </summary>
    public static KeyBindingOption listeningKey;
    /// <summary>
    /// When assigned, the row shows a controller button sprite and an empty value text.
    /// </summary>
    [SerializeField] private Image valueImage;
    /// <summary>
    /// Raised after a new binding is stored; every enabled row subscribes in OnEnable and redraws.
    /// </summary>
    public static event Action ControllerChanged;




    //=================================================================
    //									PUBLIC
    //=================================================================	
    private void Awake()
    {
        ChangeMyTextsColor( OnSelectPointerClear.defaultTextColor );
        if (gameObject.activeInHierarchy) UpdateValueTextComp();
        base.Awake();
    }


    public override void ReloadValues() {
        // not ussed
    }




    /// <summary>
    /// Unity calls this parameterless version, which forwards to the overload below without
    /// reloading values.
    /// </summary>
    private void OnEnable()
    {
        OnEnable( false );
    }




    /// <summary>
    /// Subscribes three refresh handlers that OnDisable removes, then redraws. When selected is
    /// still true, the row takes the EventSystem selection back.
    /// </summary>
    private void OnEnable( bool reloadValues = false )
    {
        base.OnEnable( reloadValues );

        ReloadValues();



        if (selected) {
            EventSystem.current.SetSelectedGameObject( gameObject );
            ChangeMyTextsColor( OnSelectPointerClear.highlightedTextColor );
        }

        // These handlers are added on each enable and removed again in OnDisable.
        ControllerChanged += OnControllerChanged;
        man.platformManager.OnControllerTypeChanged += OnControllerTypeChanged;
        SchemeOption.OnSchemeChanged += UpdateValueTextComp;



        UpdateValueTextComp();
    }




    private void OnControllerChanged() {
        UpdateValueTextComp();
    }


    /// <summary>
    /// If the value widget held focus when the controller type changed, focus moves to the scheme
    /// option's main value before the row redraws.
    /// </summary>
    private void OnControllerTypeChanged() {
        if (EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.Equals( myValue.gameObject )) {
            man.controlsManager.schemeOption.mainValue.Select();
        }
        UpdateValueTextComp();
    }




    private void ChangeMyTextsColor( Color newColor )
    {
        optionTextComp.color = newColor;
        SetValueTextColor( newColor );
    }




    /// <summary>
    /// Removes every listener this object registered with the default InputMapper, including
    /// OnInputMapped added by AddMappingListeners.
    /// </summary>
    private void RemoveListeners() {
        Rewired.InputMapper.Default.RemoveEventListeners( this );
    }


    /// <summary>
    /// Receives the element id that was just bound to another row. A row that is not listening and
    /// held the same id re-reads its map and calls SetMyActionElementMap with its default of -1.
    /// Example: row A is bound to element 7 and row B takes 7, so A's id becomes -1 and A redraws
    /// as unassigned.
    /// </summary>
    public void CheckConflict( int elementId ) {
        if (!listening && GetElementID() == elementId) {
            GetMyActionElementMap();
            SetMyActionElementMap();
            UpdateValueTextComp();
        }
    }


    /// <summary>
    /// Returns -1 when no map is cached, the same value that marks an unassigned element.
    /// </summary>
    public int GetElementID() {
        if (myActionElementMap != null) return myActionElementMap.elementIdentifierId;
        else return -1;
    }




    /// <summary>
    /// Redraws the value when a mapping session starts.
    /// </summary>
    private void StartedEvent( InputMapper.StartedEventData obj ) {
        UpdateValueTextComp();
    }




    /// <summary>
    /// Does nothing on inactive objects. Otherwise it refreshes the cached map and picks one of
    /// four display paths: sprite rows, single Joy-Con, custom-scheme text, or fixed-scheme text.
    /// In the custom scheme, a negative id or the name "None" draws the error colour, a selected
    /// row draws the highlight colour, and other rows draw the default colour.
    /// </summary>
    public override void UpdateValueTextComp()
    {
        if (gameObject.activeSelf && gameObject.activeInHierarchy)
        {
            GetMyActionElementMap();

            // if we have valueImage, it means this option will display a controller Button
            if (valueImage != null) {
                // Sprite rows clear their text so only the image shows; the text colour is still
                // set below.
                SetValueText( string.Empty );
                if (myActionElementMap == null) {
                    SetValueImage( null );
                } else {
                    // Only the custom scheme can hold unassigned elements, so fixed schemes always
                    // draw the highlight colour.
                    if (SchemeOption._IsCustomScheme()) {
                        if (myActionElementMap.elementIdentifierId < 0) {
                            SetValueTextColor( OnSelectPointerClear.errorColor );
                        } else if (selected) {
                            SetValueTextColor( OnSelectPointerClear.highlightedTextColor );
                        } else {
                            SetValueTextColor( OnSelectPointerClear.defaultTextColor );
                        }
                    } else {
                        SetValueTextColor( OnSelectPointerClear.highlightedTextColor );
                    }
                    SetValueImage( man.platformButtonsManager.GetSpriteForActionElem( myActionElementMap.elementIdentifierId, false ) );
                }
            }

            //	single Joy-Con: we pick the right image (or none)
            else if (man.platformManager.IsSingleJoycon()) {
                // Movement ids 0 and 1 show the sprite of their element, while 2 and 3 show no
                // image.
                if (actionId == 0 || actionId == 1) {
                    SetValueImage( myActionElementMap != null ? man.platformButtonsManager.GetSpriteForActionElem( myActionElementMap.elementIdentifierId, false ) : null );
                } else if (actionId == 2 || actionId == 3) {
                    SetValueImage( null );
                } else if (man.platformManager.myPlatformControl != null) {
                    Controller controller = man.platformManager.GetController();
                    if (controller != null) {
                        if (myActionElementMap.elementIdentifierId > -1 && myActionElementMap.elementIdentifierId < controller.ElementIdentifiers.Count) {
                            var elem = controller.GetElementIdentifierById( myActionElementMap.elementIdentifierId );
                        } else {
                            SetValueText( string.Empty );
                            if (!enabledOnOneHand && SchemeOption.isSwitchSingleJoy) {
                                SetValueTextColor( OnSelectPointerClear.disabledTextColor );
                            } else {
                                SetValueTextColor( OnSelectPointerClear.errorColor );
                            }
                        }
                    }
                }
            }

            //	not image and it's custom scheme
            else if (SchemeOption._IsCustomScheme() ) {
                // The controller used in the last frame, not myControllerType, decides between the
                // joystick and keyboard/mouse display.
                if (ControlsManager.lastFrameController.type.Equals( ControllerType.Joystick ))
                {
                    //	MOVEMENT AXIS (always adopt default button scheme)
                    if (actionId == 0 || actionId == 1 || actionId == 2 || actionId == 3) {

                        if (myActionElementMap == null) {
                            SetValueText( string.Empty );
                        }

                        //	check if asigned
                        else if (myActionElementMap.elementIdentifierId >= 0 && !myActionElementMap.elementIdentifierName.Equals( "None" )) {
                            if (selected) {
                                SetValueTextColor( OnSelectPointerClear.highlightedTextColor );
                            } else {
                                SetValueTextColor( OnSelectPointerClear.defaultTextColor );
                            }
                        }

                        //	not asigned, show error instead
                        else SetValueTextColor( OnSelectPointerClear.errorColor );
                    }

                    //	BUTTONS > show name
                    else {
                        // GetElementID returns -1 for a null map, so the || stops before
                        // elementIdentifierName is read.
                        if (GetElementID() < 0 || myActionElementMap.elementIdentifierName.Equals( "None" )) {
                            SetValueText( string.Empty );
                            SetValueTextColor( OnSelectPointerClear.errorColor );
                        } else {
                            if (selected) {
                                SetValueTextColor( OnSelectPointerClear.highlightedTextColor );
                            } else {
                                SetValueTextColor( OnSelectPointerClear.defaultTextColor );
                            }
                            SetValueText( myActionElementMap.elementIdentifierName );
                        }
                    }
                }

                //	KEYBOARD OR MOUSE > show name
                else {
                    if (GetElementID() < 0 || myActionElementMap.elementIdentifierName.Equals( "None" )) {
                        SetValueText( string.Empty );
                        SetValueTextColor( OnSelectPointerClear.errorColor );

                    } else {
                        if (selected) {
                            SetValueTextColor( OnSelectPointerClear.highlightedTextColor );
                        } else {
                            SetValueTextColor( OnSelectPointerClear.defaultTextColor );
                        }
                        SetValueText( myActionElementMap.elementIdentifierName );
                    }
                }
            }

            //	not image, not custom scheme > use classic scheme
            else {
                // The fixed scheme fetches the map only if none is cached; if it is still null,
                // nothing is drawn.
                if (myActionElementMap == null) GetMyActionElementMap();
                if (myActionElementMap != null) {
                    SetValueText( myActionElementMap.elementIdentifierName );
                    SetValueTextColor( OnSelectPointerClear.highlightedTextColor );
                }
            }

        }
    }





    /// <summary>
    /// CALLED FROM REWIRED EVENT
    /// </summary>
    /// <param name="obj"></param>
    private void OnInputMapped( InputMapper.InputMappedEventData obj ) {
        // Rewired events arriving while this row is not listening are ignored.
        if (listening) {

            //	if new key assigned is an axis for a Joy, we assign the same axis also to the related Joy (Right/Left)
            if (myControllerType.Equals( ControllerType.Joystick )) {
                // Joystick movement actions go through AutoassignJoysticks with the element
                // Rewired just mapped, so the paired stick rows are set as well; joystick buttons
                // take the id directly.
                if (actionId == 0 || actionId == 1 || actionId == 2 || actionId == 3) {
                    AutoassignJoysticks( obj.actionElementMap.elementIdentifierId );
                } else {
                    SetMyActionElementMap( obj.actionElementMap.elementIdentifierId );
                }
            }
            //	not joystick means keyboard or joyconLeft or JoyconRight > set the id to the main variable
            else SetMyActionElementMap( obj.actionElementMap.elementIdentifierId );


            //	turn off listening after certain time (to not "choose" joystick axis just clicking triggers)
            StartCoroutine( waitAndTurnOffListen( Time.unscaledDeltaTime * 1f ) );

            man.optionsManager.CallInterfaceButtonsChanged();

            if (valueImage != null) {
                valueImage.enabled = true;
            }

            //	check for conflicts and update this option value when new button assigned
            man.controlsManager.CheckConflicts( obj.actionElementMap.elementIdentifierId );

            // Notifies every subscribed row and in-game display before this row redraws and the
            // maps are saved.
            CallOnControllerChangedEvent();

            UpdateValueTextComp();

            man.controlsManager.SaveControllerMaps( 0 );

            man.menuManager.PlayOKSound();
        }

    }


    /// <summary>
    /// calls the event "ControllerChanged" to refrest in game displays
    /// </summary>
    public void CallOnControllerChangedEvent() {
        //	to refrest in-game displays
        if (ControllerChanged != null) ControllerChanged();
    }





    /// <summary>
    /// sets the scpecific value for the custom control mapping values in an specific way
    /// </summary>
    private void AutoassignJoysticks( int myElementId = -1 ) {

        // Ids are only written when the platform's controller type is Joystick. Example: a mapped
        // element of 0 or 1 gives this row 1 and oppositeJoy 3; 2 or 3 gives this row 3 and
        // oppositeJoy 1. Any other element leaves both ids at -1.
        int leftID = -1;
        if (man.platformManager.GetControllerType().Equals( ControllerType.Joystick )) {
            int rightID = -1;
            if (myElementId.Equals( 0 ) || myElementId.Equals( 1 )) {
                leftID = 1;
                rightID = 3;
            } else if (myElementId.Equals( 2 ) || myElementId.Equals( 3 )) {
                leftID = 3;
                rightID = 1;
            }

            SetMyActionElementMap( leftID );

            // The opposite stick is left unchanged in single Joy-Con mode.
            if (!SchemeOption.isSwitchSingleJoy && oppositeJoy != null) {
                oppositeJoy.SetMyActionElementMap( rightID );
                oppositeJoy.UpdateValueTextComp();
                if (oppositeJoy.complementaryAxis != null)
                    oppositeJoy.complementaryAxis.SetMyActionElementMap( rightID - 1 );         //	left axis is always one element lower than right axis
            }

            //	also save axis for complementary axis (vertical Axis)
            if (complementaryAxis != null) {
                // The complementary row receives leftID - 1, so a leftID of 1 gives 0 and 3 gives
                // 2.
                complementaryAxis.GetMyActionElementMap();
                complementaryAxis.SetMyActionElementMap( leftID - 1 );                      //	left axis is always one element lower than right axis
            }
        }
    }



    /// <summary>
    /// stops listening when user cancels
    /// </summary>
    private void CanceledEvent( InputMapper.CanceledEventData obj ) {
        if (listening) {
            ForceStopListening();   // overcome reference errors
        }
    }




    /// <summary>
    /// sets this key to Listening, changing value of text when user clicks
    /// </summary>
    /// <param name="newState"></param>
    public void SetListening( bool newState )
    {
        // The flag is mirrored on platformManager, which Selected checks to ignore hover and
        // selection on every row while any row listens.
        listening = newState;
        man.platformManager.listening = newState;

        if (listening) {
            // Navigation is turned off so the input being captured does not also move the menu
            // selection.
            listeningKey = this;
            EventSystem.current.sendNavigationEvents = false;           // disables joystick navigation
            AddMappingListeners();
        } else {
            // Guarded because EventSystem.current can be null, for example while the scene unloads
            // during OnDisable.
            if (EventSystem.current != null)
                EventSystem.current.sendNavigationEvents = true;        // unblocks joystick navigation

            RemoveListeners();
            listeningKey = null;
        }
    }




    /// <summary>
    /// overcomes reference errors when user tries to interctu with UI while listening
    /// </summary>
    public static void StopListening() {
        // Static, so it releases whichever row is listening. It clears the flag directly instead
        // of calling SetListening(false), so it neither removes this row's Rewired listeners nor
        // stops the mapper; ForceStopListening adds the Stop call.
        if (listeningKey != null) {
            listeningKey.StopHighlightTick();
            // The second argument has no effect here, because this class's SetHighlighted override
            // recomputes the error state from hasElementId.
            listeningKey.SetHighlighted( man.preventNullUISelection.lastSelected.gameObject == listeningKey.myValue.gameObject, listeningKey.myActionElementMap.elementIdentifierId < 0 );
            listeningKey.listening = false;
            listeningKey.UpdateValueTextComp();
            listeningKey = null;
        }
        man.platformManager.listening = false;

        if (EventSystem.current != null)
            EventSystem.current.sendNavigationEvents = true;        // unblocks joystick navigation
        // Also runs when no row was listening, so the platform flag and navigation are reset
        // either way.
        listeningKey = null;
    }



    /// <summary>
    /// waits some time to avoid "weird" triggers (like double mouse click to open text + joystick axis activation)
    /// </summary>
    /// <param name="secs"></param>
    /// <returns></returns>
    private IEnumerator waitAndTurnOffListen( float secs ) {

        // Counts unscaled time so the wait still ends when Time.timeScale is zero. With secs equal
        // to one frame's delta, for example 0.016, the loop yields at least once before listening
        // ends.
        float t = 0;
        while (t < secs) {
            yield return null;
            t += Time.unscaledDeltaTime;
        }
        SetListening( false );
    }








    //=================================================================
    //									PROTECTED
    //=================================================================
    private void OnDisable()
    {
        // Unsubscribes the handlers added in OnEnable and removes the Rewired listeners. A running
        // mapper session is stopped before SetListening(false), because that check reads the
        // listening flag, which SetListening then clears.
        if (!enabledOnOneHand && SchemeOption.isSwitchSingleJoy) {
            SetValueTextColor( OnSelectPointerClear.disabledTextColor );
        } else {
            ChangeMyTextsColor( OnSelectPointerClear.highlightedTextColor );
        }
        ControllerChanged -= OnControllerChanged;
        man.platformManager.OnControllerTypeChanged -= OnControllerTypeChanged;
        SchemeOption.OnSchemeChanged -= UpdateValueTextComp;
        RemoveListeners();
        if (listening) Rewired.InputMapper.Default.Stop();
        SetListening( false );                  // remove eventual blocks for joystick mapping)
        base.OnDisable();                       //resets "selected" and Text colors
    }



    private void OnDestroy()
    {
        // StopListening is static, so destroying any row releases whichever row is listening, not
        // only this one.
        StopListening();
    }



    /// <summary>
    /// changes value from mouse click
    /// </summary>
    /// <param name="rightDirection"></param>
    public override void ChangeValue( bool rightDirection ) { }



    /// <summary>
    /// changes value from submit for selectabes without directions
    /// </summary>
    public override void ChangeValue() { if (listening) { } else ChangeValueFunc(); }



    /// <summary>
    /// changes the value of the button being set
    /// </summary>
    private void ChangeValueFunc() {
        if (listening) {
            SetListening( false );
            ForceStopListening();
        }
        if (!listening) {
            // The default mapper is cleared before each new session.
            Rewired.InputMapper.Default.Clear();
            // Rebinding only happens in the custom scheme, and only when a current map exists to
            // be replaced.
            if (man.controlsManager.schemeOption.IsCustomScheme()) {

                //	get old map to replace
                GetMyActionElementMap();

                if (myActionElementMap != null) {
                    //	set settings
                    keyToChange = new InputMapper.Context {
                        actionId = actionId,
                        controllerMap = myActionElementMap.controllerMap,
                        actionRange = myAxisRange,
                        actionElementMapToReplace = myActionElementMap
                    };

                    // The value text stays empty while the row waits for input.
                    SetValueText( string.Empty );
                    SetListening( true );

                    // Mouse motion on X and Y is ignored so moving the mouse cannot become a
                    // binding. Rewired's own conflict check is off; instead OnInputMapped passes
                    // the new id to controlsManager.CheckConflicts.
                    Rewired.InputMapper.Default.options.ignoreMouseXAxis = true;
                    Rewired.InputMapper.Default.options.ignoreMouseYAxis = true;
                    Rewired.InputMapper.Default.options.checkForConflicts = false;


                    // The mapper options are set here, before Start is called below.
                    SetupInputMapper();


                    // The sprite is hidden while listening; OnInputMapped enables it again.
                    if (valueImage != null) {
                        valueImage.enabled = false;
                    }



                    // The highlight pulse starts only if Rewired accepted the session.
                    if (Rewired.InputMapper.Default.Start( keyToChange )) {
                        StopCoroutine( TickHighlight() );
                        StartCoroutine( TickHighlight() );
                    }

                    man.menuManager.PlayOKSound();
                }
            }
        }
    }




    /// <summary>
    /// gets the current action element map (controller key/button related to action)
    /// </summary>
    private void GetMyActionElementMap() {
        // Queries every map holding actionId on the current controller and keeps the first one
        // whose controller type equals myControllerType. Joystick movement actions need an axis
        // element, other joystick actions need a button, and other controllers match on
        // axisContribution. If nothing matches, the previously cached map stays.
        List<ActionElementMap> elementMapsWithAction = new List<ActionElementMap>();
        man.inputManager.rewiredInput.controllers.maps.GetElementMapsWithAction( man.platformManager.GetController(), actionId, false, elementMapsWithAction );
        foreach (ActionElementMap aem in elementMapsWithAction) {
            if (myControllerType.Equals( aem.controllerMap.controller.type )) {


                // joystick: movement actions take an axis, the rest take a button
                if (myControllerType.Equals( ControllerType.Joystick )) {
                    if (actionId.Equals( 0 ) || actionId.Equals( 1 ) || actionId.Equals( 2 ) || actionId.Equals( 3 )) {
                        if (aem.elementType.Equals( ControllerElementType.Axis )) {
                            myActionElementMap = aem;
                            break;
                        }
                    } else {
                        if (aem.elementType.Equals( ControllerElementType.Button )) {
                            myActionElementMap = aem;
                            break;
                        }
                    }
                }

                //	not a joystick: if axis is the desired one: save actionElementMap to use when writting in the text
                else {
                    if (aem.axisContribution.Equals( myAxisContribution )) {
                        myActionElementMap = aem;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// changes the input element of the current value in rewired actionmap
    /// </summary>
    private void SetMyActionElementMap( int newElementId = -1 ) {
        // The default of -1 clears the element; the map is fetched first only when none is cached.
        if (myActionElementMap == null) GetMyActionElementMap();
        myActionElementMap.elementIdentifierId = newElementId;
    }



    /// <summary>
    /// ticking change for UI option when listening a new button
    /// </summary>
    /// <returns></returns>
    private IEnumerator TickHighlight()
    {
        // Example: past t = 0.1, alpha follows the curve at t*3 - 0.1, so at t = 0.2 the curve
        // gives 0.5 and a fade-out sets alpha 0.625. Once t exceeds 0.6, the next frame flips the
        // direction and resets t. The loop ends when listening turns false, then the row is
        // highlighted.
        bool highlighted = true;
        float t = 0;
        bool change = false;

        Color currentColor = OnSelectPointerClear.highlightedImageColor;

        while (listening)
        {
            if (t > tickTime)
            {
                if (!change)
                {
                    if (highlighted)
                        currentColor.a = Mathf.Lerp(1, 0.25f,
                            tickCurve.Evaluate(t * 3 - tickTime));
                    else
                        currentColor.a = Mathf.Lerp(0.25f, 1,
                            tickCurve.Evaluate(t * 3 - tickTime));
                    myImage.color = currentColor;
                    if (t - tickTime > 0.5f)
                    {
                        change = true;
                    }
                } else
                {
                    change = false;
                    highlighted = !highlighted;
                    t = 0;
                }
            }

            t += Time.unscaledDeltaTime;
            yield return null;
        }

        SetHighlighted( true );
    }

    private void StopHighlightTick() {
        // StopAllCoroutines also ends a pending waitAndTurnOffListen, not only TickHighlight.
        StopAllCoroutines();
        myImage.color = Color.clear;
    }



    /// <summary>
    /// modifies the rewied "inputMapper.options"
    /// </summary>
    private void SetupInputMapper()
    {
        
        // Uses the platform's current controller type, not myControllerType. Joystick movement
        // actions allow axes only, filtered by IsJoyAxisAllowed. A keyboard controller or any
        // non-movement action allows axes and buttons. Movement actions on any other controller
        // type allow buttons only. Modifier keys may be primary with no hold time in the last two
        // cases.
        ControllerType controllerType = man.platformManager.GetControllerType();

        //	joystick axis (or double buttons for switch single joystick)
        if (controllerType.Equals( ControllerType.Joystick ) && (actionId == 1 || actionId == 0 || actionId == 2 || actionId == 3)) {
            Rewired.InputMapper.Default.options.allowKeyboardModifierKeyAsPrimary = false;
            Rewired.InputMapper.Default.options.allowAxes = true;
            Rewired.InputMapper.Default.options.allowButtons = false;
            Rewired.InputMapper.Default.options.isElementAllowedCallback = IsJoyAxisAllowed;
        }
        //	keyboard
        else if (controllerType.Equals( ControllerType.Keyboard ) ||
            (actionId != 1 && actionId != 0 && actionId != 2 && actionId != 3)
            ) {
            Rewired.InputMapper.Default.options.allowKeyboardModifierKeyAsPrimary = true;
            Rewired.InputMapper.Default.options.allowAxes = true;
            Rewired.InputMapper.Default.options.allowButtons = true;
            Rewired.InputMapper.Default.options.isElementAllowedCallback = IsElementAllowed;
            Rewired.InputMapper.Default.options.holdDurationToMapKeyboardModifierKeyAsPrimary = 0f;
        }
        //	joycon
        else {
            Rewired.InputMapper.Default.options.allowKeyboardModifierKeyAsPrimary = true;
            Rewired.InputMapper.Default.options.allowAxes = false;
            Rewired.InputMapper.Default.options.allowButtons = true;
            Rewired.InputMapper.Default.options.isElementAllowedCallback = IsElementAllowed;
            Rewired.InputMapper.Default.options.holdDurationToMapKeyboardModifierKeyAsPrimary = 0f;
        }

    }



    /// <summary>
    /// restricts axis mapping for joystick when it's allowed analog triggers
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    private bool IsJoyAxisAllowed( ControllerPollingInfo info ) {
        //	forbidden: analog L2 & R2
        if ((info.controllerType.Equals( ControllerType.Joystick ) && info.elementIdentifierId == 4 || info.elementIdentifierId == 5)) {
            // Returning false makes the mapper reject this polled element and keep waiting.
            return false;
        }
        return true;
    }



    /// <summary>
    /// checks if an input is allowed to be configured in a certain button
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
	private bool IsElementAllowed( ControllerPollingInfo info ) {
        // The element starts as allowed, and each branch can only forbid it. On Switch, a single
        // Joy-Con forbids joystick elements 0 and 1; otherwise joystick 0 to 3, 10 and 11 and
        // keyboard 60 are forbidden. Other platforms forbid joystick 0 to 5, 12 and 13, joystick
        // 15 on PS4, and keyboard 60.
        bool elementAllowed = true;



        //=========================================================================
        //							DIFFERENT PLATFORMS
        //=========================================================================

        //						SWITCH IS DIFFERENT
        if (man.platformManager.buildPlatform.Equals( PlatformButtonsManager.PlatformType.SWITCH )) {

            if (man.platformManager.myPlatformControl.IsSingleJoyCon()) {
                if (info.controllerType.Equals( ControllerType.Joystick )) {
                    if (info.elementIdentifierId == 0 || info.elementIdentifierId == 1) {
                        elementAllowed = false;
                    }
                }
            } else {
                if (info.controllerType.Equals( ControllerType.Joystick ) &&
                    (info.elementIdentifierId == 0 || info.elementIdentifierId == 1 ||
                    info.elementIdentifierId == 2 || info.elementIdentifierId == 3 ||
                    info.elementIdentifierId == 10 || info.elementIdentifierId == 11)
                    ) {
                    elementAllowed = false;
                }
                //	DEBUG
                else if (info.controllerType.Equals( ControllerType.Keyboard ) && info.elementIdentifierId == 60) {
                    elementAllowed = false;
                }
            }
        }


        //=========================================================================
        //									OTHER PLATFORMS
        //=========================================================================
        else		// STEAM, OCULUS, others?
        {
            if (info.controllerType.Equals( ControllerType.Joystick ) &&
                (info.elementIdentifierId == 0 || info.elementIdentifierId == 1 ||
                info.elementIdentifierId == 2 || info.elementIdentifierId == 3 ||
                info.elementIdentifierId == 4 || info.elementIdentifierId == 5 ||
                info.elementIdentifierId == 13 || info.elementIdentifierId == 12)
                ) {
                elementAllowed = false;
            }

            else if (info.controllerType.Equals( ControllerType.Joystick ) && info.elementIdentifierId == 15 && man.platformManager.buildPlatform.Equals( PlatformButtonsManager.PlatformType.PS4 )) {
                elementAllowed = false;
            }

            else if (info.controllerType.Equals( ControllerType.Keyboard ) && info.elementIdentifierId == 60) {
                elementAllowed = false;
            }
        }



        return elementAllowed;
    }







    //=================================================================
    //									UIOPTION FUNCS
    //=================================================================

    public bool IsListening() {
        return listening;
    }




    /// <summary>
    /// set to false listening value from RewiredStaticController when Rewired.Stop()
    /// </summary>
    public static void ForceStopListening() {
        StopListening();
        Rewired.InputMapper.Default.Stop();
    }




    /// <summary>
    /// to make sure there are no more than one event
    /// </summary>
    public void AddMappingListeners()
    {
        // Removing the handler before adding it keeps a single subscription even when listening
        // starts repeatedly.
        Rewired.InputMapper.Default.InputMappedEvent -= this.OnInputMapped;
        Rewired.InputMapper.Default.InputMappedEvent += this.OnInputMapped;
    }






    // ******************** ON SELECT *************************
    void ISelectHandler.OnSelect( BaseEventData eventData )
    {
        Selected();
    }

    void IPointerEnterHandler.OnPointerEnter( PointerEventData eventData )
    {
        Selected();
    }

    public void Selected( bool setSelectedThis = true )
    {
        // Ignored outside the custom scheme and while any row listens. The text turns the error
        // colour when hasElementId finds no valid element; passing false skips SelectedThis.
        if (man.controlsManager.schemeOption.IsCustomScheme() && !man.platformManager.listening) {
            if (selectedOption != null) {
                selectedOption.selected = false;
                selectedOption = this;
            }
            selected = true;
            ChangeMyTextsColor( hasElementId() ? OnSelectPointerClear.highlightedTextColor : OnSelectPointerClear.errorColor );
            if (setSelectedThis) SelectedThis();
        }
    }




    // ******************** ON DESELECT  WITH cursor*************************
    void IPointerExitHandler.OnPointerExit( PointerEventData eventData )
    {
        DeselectThis();
    }

    public void DeselectThis() {
        // Nothing changes while listening, so the pulsing row keeps its state.
        if (!listening) {
            selected = false;
            if (isAssigned()) {
                if (man.controlsManager.schemeOption.IsCustomScheme()) {
                    ChangeMyTextsColor( OnSelectPointerClear.defaultTextColor );
                } else {
                    ChangeMyTextsColor( OnSelectPointerClear.highlightedTextColor );
                }
            } else if (!enabledOnOneHand && SchemeOption.isSwitchSingleJoy) {
                SetValueTextColor( OnSelectPointerClear.disabledTextColor );
            } else if (isAssigned()) {
                ChangeMyTextsColor( OnSelectPointerClear.errorColor );
            }
        }
    }

    public bool isAssigned() {
        return !SchemeOption._IsCustomScheme();
    }

    public bool hasElementId() {
        // Needs a cached map. Keyboard rows and non-movement actions count only ids above 0, while
        // movement actions 0 and 1 also accept 0. Example: a joystick row for action 0 bound to
        // element 0 counts as bound, but a keyboard row with id 0 does not.
        if (man.platformManager.GetControllerType().Equals( ControllerType.Keyboard )) {
            return myActionElementMap.elementIdentifierId > 0;
        } else {
            if (actionId == 0 || actionId == 1) {
                return myActionElementMap.elementIdentifierId >= 0;
            } else {
                return myActionElementMap.elementIdentifierId > 0;
            }
        }

    }



    // ******************** WHEN OPTION SUBMITTED *************************
    protected override void SubmitThis()
    {
        Selected();
        ChangeValue();
    }




    // ******************** ON MOVE *************************
    void IMoveHandler.OnMove( AxisEventData eventData )
    {
        // selected is cleared only if a neighbour exists in that direction, so pushing against the
        // edge of the menu keeps this row selected.
        var selectAnother = myselectable.FindSelectable( eventData.moveVector );
        if (selectAnother != null) selected = false;
        base.OnMove( eventData );
    }

    void IDeselectHandler.OnDeselect( BaseEventData eventData )
    {
        OnDeselect();
    }

    protected override void OnDeselect()
    {
        // Text rows only get the base handling; sprite rows also recolour their value text.
        if (valueImage == null) {
        } else {
            if (!enabledOnOneHand && SchemeOption.isSwitchSingleJoy) {
                SetValueTextColor( OnSelectPointerClear.disabledTextColor );
            } else {
                SetValueTextColor( OnSelectPointerClear.errorColor );
            }
        }
        base.OnDeselect();  // sucede also this

    }



    /// <summary>
    /// assign a new sprite
    /// </summary>
    /// <returns></returns>
    private void SetValueImage( Sprite buttonImage ) {
        // A null sprite hides the image and makes it transparent; a real sprite is tinted with the
        // highlight colour when the row is selected, otherwise white.
        if (valueImage != null) {
            if (buttonImage != null) {
                if (selected) valueImage.color = OnSelectPointerClear.highlightedTextColor;
                else valueImage.color = Color.white;
                valueImage.sprite = buttonImage;
                valueImage.enabled = true;
            }
            //	hide the image if assigned button doesn't exist
            else {
                valueImage.sprite = null;
                valueImage.color = Color.clear;
                valueImage.enabled = false;
            }
        }
    }






    /// <summary>
    /// key bindings have no arrows, so there are no limits to check
    /// </summary>
    protected override void CheckLimits() {
    }



    public override void SetHighlighted(bool highlight, bool errorColor = false) {
        // The caller's errorColor is discarded and replaced by whether the cached map has a valid
        // element.
        base.SetHighlighted( highlight, !hasElementId() );
    }
}
