/*
 * Translates keyboard, mouse and up to eight joysticks into game actions addressed by a controller
 * id, where 0 means keyboard and mouse and n > 0 means joystick n. For joysticks, the public
 * static getters map a logical JoystickButton or JoystickAxis to a real button number or Input
 * Manager axis. The mapping depends on a controller type guessed from the length of the joystick's
 * name. Triggers and the directional pad arrive as axes, so Update turns them each frame into
 * current and previous states, which GetJoystickButton compares to find presses and releases.
 * Update also records when each ability button went down, and the Cast methods use that time to
 * tell taps from holds. All this static state is created in Start, so the getters need a scene
 * instance that has started.
 */
using UnityEngine;


public class Input_NG : MonoBehaviour 
{
    /// <summary>
    /// Null asks the getters to detect the type from the controller id through GetJoystickType;
    /// Keyboard is what that detection returns for id 0, and the joystick lookups have no button or
    /// axis mapping for it.
    /// </summary>
    public enum ControllerType { Null, Keyboard, PS4, xBox }

    /// <summary>
    /// Keyboard bindings used when the controller id is 0; the movement keys build the left-stick
    /// vector and the two ability keys also feed the tap and hold timing.
    /// </summary>
    private static KeyCode kb_MoveForward     = KeyCode.W;
    private static KeyCode kb_MoveBackward    = KeyCode.S;
    private static KeyCode kb_MoveRight       = KeyCode.D;
    private static KeyCode kb_MoveLeft        = KeyCode.A;
    private static KeyCode kb_Jump            = KeyCode.Space;
    private static KeyCode kb_Dash            = KeyCode.LeftShift;
    private static KeyCode kb_RightAbility    = KeyCode.E;
    private static KeyCode kb_LeftAbility     = KeyCode.Q;
    private static KeyCode kb_Pause           = KeyCode.Escape;

    /// <summary>
    /// Joystick bindings as logical buttons; GetJoystickButton turns each into a concrete button
    /// per controller type, and on xBox the two triggers are read through the thresholded axis
    /// state instead of a button.
    /// </summary>
    private static JoystickButton j_Jump             = JoystickButton.RightTrigger;
    private static JoystickButton j_Dash             = JoystickButton.RightClick;
    private static JoystickButton j_Shoot            = JoystickButton.LeftTrigger;
    private static JoystickButton j_RightAbility     = JoystickButton.RightBumper;
    private static JoystickButton j_LeftAbility      = JoystickButton.LeftBumper;
    private static JoystickButton j_Pause            = JoystickButton.RightMenu;
    /// <summary>
    /// Has no initializer, so it holds the enum's zero value, RightPadDown, and Jump and JumpHeld
    /// also accept that button.
    /// </summary>
    private static JoystickButton j_JumpSecond;

    /// <summary>
    /// Previous and current frame trigger states, one slot per joystick with slot i for joystick id
    /// i + 1; GetJoystickButton compares the pair to detect a press or release edge.
    /// </summary>
    private static bool[] lastLeftTriggerInput;
    private static bool[] leftTriggerInput;
    private static bool[] lastRightTriggerInput;
    private static bool[] rightTriggerInput;
    /// <summary>
    /// Pad states have three values: true past +0.95, false past -0.95 and null in between, so one
    /// bool? per axis covers both directions and rest.
    /// </summary>
    private static bool?[] lastHPadInput;
    private static bool?[] hPadInput;
    private static bool?[] lastVPadInput;
    private static bool?[] vPadInput;

    /// <summary>
    /// Time.time of the last recorded press of each ability button, indexed by controller id with 0
    /// for the keyboard; negative infinity means no press recorded yet and positive infinity marks
    /// a press already used by a Cast method.
    /// </summary>
    private static float[] rightAbilityDownTime;
    private static float[] leftAbilityDownTime;

    /// <summary>
    /// Controller type per id, rebuilt every frame by TimeHeldHandler; slot 0 stays at the default
    /// Null because the keyboard is handled on its own.
    /// </summary>
    private ControllerType[] types;

	/// <summary>
	/// Creates the shared static state; the trigger and pad arrays get eight slots for joysticks 1
	/// to 8, while the down-time arrays get nine because slot 0 belongs to the keyboard.
	/// </summary>
	void Start () 
    {
        lastLeftTriggerInput = new bool[] { false, false, false, false, false, false, false, false };
        leftTriggerInput = new bool[] { false, false, false, false, false, false, false, false };
        lastRightTriggerInput = new bool[] { false, false, false, false, false, false, false, false };
        rightTriggerInput = new bool[] { false, false, false, false, false, false, false, false };
        lastHPadInput = new bool?[8];
        hPadInput = new bool?[8];
        lastVPadInput = new bool?[8];
        vPadInput = new bool?[8];

        // Negative infinity plus 0.1 is still negative infinity, so a held ability button with no
        // recorded press passes the hold check in the Cast methods at once.
        rightAbilityDownTime = new float[] {float.NegativeInfinity , float.NegativeInfinity , float.NegativeInfinity ,float.NegativeInfinity, float.NegativeInfinity , float.NegativeInfinity , float.NegativeInfinity , float.NegativeInfinity , float.NegativeInfinity };
        leftAbilityDownTime = new float[] { float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity };
	}

    #region Update
    /// <summary>
    /// Must run once per frame: each pass copies the current trigger and pad state into the
    /// last-state arrays, so a second pass in one frame would make last and current equal and lose
    /// the press or release edge.
    /// </summary>
    private void Update() 
    {
        ActualizeXboxTriggersInputs();
        TimeHeldHandler();
    }

    private void ActualizeXboxTriggersInputs() 
    {
        // Slot i holds joystick id i + 1, matching the id - 1 indexing in GetJoystickButton.
        for (int i = 0; i < Input.GetJoystickNames().Length; i++)
        {
            //Left Trigger
            lastLeftTriggerInput[i] = leftTriggerInput[i];
            // Triggers are always read with the xBox axis mapping, whatever the joystick's
            // detected type, and count as down only above 0.95.
            leftTriggerInput[i] = (GetJoystickAxis(JoystickAxis.leftTrigger, i + 1, ControllerType.xBox) > 0.95f) ? true : false;
            //Right Trigger
            lastRightTriggerInput[i] = rightTriggerInput[i];
            rightTriggerInput[i] = (GetJoystickAxis(JoystickAxis.rightTrigger, i + 1, ControllerType.xBox) > 0.95f) ? true : false;
            //Horizontal Pad
            lastHPadInput[i] = hPadInput[i];
            // The pad uses the detected type, so its axis names differ between PS4 and xBox.
            float input = GetJoystickAxis(JoystickAxis.padHorizontal, i + 1, GetJoystickType(i + 1));
            // Example: an axis value of 1 stores true, -1 stores false and 0.3 stores null.
            hPadInput[i] = (input > 0.95f)? true : (input < -0.95f)? false : (bool?)null;
            //Vertical Pad
            lastVPadInput[i] = vPadInput[i];
            input = GetJoystickAxis(JoystickAxis.padVertical, i + 1, GetJoystickType(i + 1));
            vPadInput[i] = (input > 0.95f)? true : (input < -0.95f)? false : (bool?)null;
        }  
    }

    private void TimeHeldHandler() 
    {
        string[] names = Input.GetJoystickNames();
        // One extra slot so indexes line up with controller ids: 0 is the keyboard and joystick n
        // sits at index n, read from names[n - 1].
        types = new ControllerType[names.Length + 1];
        for (int i = 1; i < types.Length; i++)
        {
            types[i] = GetJoystickType(names[i - 1]);
        }

        for (int i = 0; i < types.Length; i++)
        {
            switch (i)
            {
                case 0:

                    // GetKeyDown stamps the time only on the frame the key goes down, so holding
                    // the key does not move the stamp forward.
                    if (Input.GetKeyDown(kb_LeftAbility))
                    {
                        leftAbilityDownTime[i] = Time.time;
                    }
                    if (Input.GetKeyDown(kb_RightAbility))
                    {
                        rightAbilityDownTime[i] = Time.time;
                    }

                    break;
                default:

                    // inputMode 1 asks for a press on this frame only, so, as for the keyboard,
                    // only the press frame is stamped.
                    if (GetJoystickButton(j_LeftAbility, i, 1 , types[i]))
                    {
                        leftAbilityDownTime[i] = Time.time;
                    }
                    if (GetJoystickButton(j_RightAbility, i, 1 , types[i]))
                    {
                        rightAbilityDownTime[i] = Time.time;
                    }

                    break;
            }
        }
    }
    #endregion

    #region Input's Getters
    #region Vector2's Inputs Getters
    /// <summary>
    /// Gets the Right-Stick's vector.
    /// </summary>
    /// <param name="controllerId">
    /// The input to which you want to check.  0 = Mouse&Keyboard , x>0 = Joystick_x
    /// </param>
    public static Vector2 GetRightStickVector(int controllerId , ControllerType controllerType = ControllerType.Null)
    {
        Vector2 toReturn =  Vector2.zero;
        switch (controllerId)
        {
            case 0://Keyboard & Mouse

                toReturn.x = Input.GetAxis("Mouse X") * 2;
                toReturn.y = Input.GetAxis("Mouse Y") * 2;

                break;
            default:// 0 < controllerId

                // Joystick right-stick values are returned raw with no clamping, unlike the left
                // stick below.
                toReturn.x = GetJoystickAxis(JoystickAxis.rightStickHorizontal , controllerId , controllerType);
                toReturn.y = GetJoystickAxis(JoystickAxis.rightStickVertical   , controllerId , controllerType);

                break;
        }
        return toReturn;
    }
    /// <summary>
    /// Gets the Left-Stick's vector.
    /// </summary>
    /// <param name="controllerId">
    /// The input to which you want to check.  0 = Mouse&Keyboard , x>0 = Joystick_x
    /// </param>
    public static Vector2 GetLeftStickVector(int controllerId , ControllerType controllerType = ControllerType.Null)
    {
        Vector2 toReturn = Vector2.zero;
        // Any id other than 0, including a negative one, takes the joystick branch.
        switch (controllerId)
        {
            case 0://Keyboard & Mouse

                // Opposite keys cancel: holding A and D together gives x = 0.
                toReturn.x += (Input.GetKey(kb_MoveRight) ? 1 : 0);
                toReturn.x += (Input.GetKey(kb_MoveLeft ) ? -1 : 0);
                toReturn.y += (Input.GetKey(kb_MoveForward) ? 1 : 0);
                toReturn.y += (Input.GetKey(kb_MoveBackward) ? -1 : 0);

                // Example: W and D give (1, 1), normalized to about (0.707, 0.707) so diagonals
                // are no longer than straight moves; with no key or only cancelling keys the
                // vector is zero, and Vector2.Normalize leaves a zero vector at zero.
                toReturn.Normalize();

                break;
            default:// 0 < controllerId

                toReturn.x = GetJoystickAxis(JoystickAxis.leftStickHorizontal , controllerId , controllerType);
                toReturn.y = GetJoystickAxis(JoystickAxis.leftStickVertical , controllerId , controllerType);
                // Only vectors longer than 1 are scaled down, so a partial tilt such as (0.3, 0.4)
                // keeps its length of 0.5 while a corner reading such as (1, 1) is cut to unit
                // length.
                if (toReturn.sqrMagnitude > 1)
                {
                    toReturn.Normalize();
                }

                break;
        }
        return toReturn;
    }
    #endregion

    #region Bool's Inputs Getters
    /// <summary>
    /// Held variant: true on every frame the jump binding is down.
    /// </summary>
    public static bool JumpHeld(int controllerId , ControllerType controllerType = ControllerType.Null)
    {
        switch (controllerId)
        {
            case 0://Keyboard & Mouse
                return Input.GetKey(kb_Jump);
            default:// 0 < controllerId
                // Either the main jump button or j_JumpSecond counts.
                return (GetJoystickButton(j_Jump, controllerId, 0, controllerType) || GetJoystickButton(j_JumpSecond, controllerId, 0, controllerType));
        }
    }
    /// <summary>
    /// Jump fires on release, not on press: GetKeyUp for the keyboard and inputMode 2 for
    /// joysticks, so it is true only on the frame the button comes up.
    /// </summary>
    public static bool Jump(int controllerId , ControllerType controllerType = ControllerType.Null)
    {
        switch (controllerId)
        {
            case 0://Keyboard & Mouse
                return Input.GetKeyUp(kb_Jump);
            default:// 0 < controllerId
                return (GetJoystickButton(j_Jump, controllerId, 2, controllerType) || GetJoystickButton(j_JumpSecond, controllerId, 2, controllerType));
        }
    }
    /// <summary>
    /// True only on the frame the dash binding goes down.
    /// </summary>
    public static bool Dash(int controllerId , ControllerType controllerType = ControllerType.Null)
    {
        switch (controllerId)
        {
            case 0://Keyboard & Mouse
                return Input.GetKeyDown(kb_Dash);
            default:// 0 < controllerId
                return GetJoystickButton(j_Dash, controllerId, 1, controllerType);
        }
    }
    /// <summary>
    /// Held, not edge-triggered: true every frame the left mouse button or the shoot binding is
    /// down.
    /// </summary>
    public static bool Shoot(int controllerId , ControllerType controllerType = ControllerType.Null)
    {
        switch (controllerId)
        {
            case 0://Keyboard & Mouse
                return Input.GetMouseButton(0);
            default:// 0 < controllerId
                return GetJoystickButton(j_Shoot, controllerId, 0, controllerType);
        }
    }

    /// <summary>
    /// Fires once per press of the right ability: on release, or once after 0.1 s of holding,
    /// whichever comes first; it relies on TimeHeldHandler having stamped the press time in
    /// rightAbilityDownTime.
    /// </summary>
    public static bool CastRightAbility(int controllerId, ControllerType controllerType = ControllerType.Null) 
    {
		// Only the positive infinity stamp can be later than now; it means this press was already
		// used here or by CastUltimate, so nothing fires until TimeHeldHandler records the next
		// press.
		if (rightAbilityDownTime [controllerId] > Time.time) {
			return false;
		}
        switch (controllerId)
        {
            case 0://Keyboard & Mouse
                // A release fires here unless the hold branch already used this press.
                if (Input.GetKeyUp(kb_RightAbility))
                {
                    return true;
                }
                // Example: pressed at 5.00 s and still held at 5.12 s, 5.12 > 5.10 passes, so the
                // cast fires and the stamp becomes positive infinity, which also stops the later
                // release from firing a second time.
                if (Time.time > rightAbilityDownTime[controllerId] + 0.1f && Input.GetKey(kb_RightAbility)) 
                {
                    rightAbilityDownTime[controllerId] = float.PositiveInfinity;
                    return true;
                }
                break;
            default:// 0 < controllerId
                if (GetJoystickButton(j_RightAbility, controllerId, 2, controllerType)) 
                {
                    return true;
                }
                if (Time.time > rightAbilityDownTime[controllerId] + 0.1f && GetJoystickButton(j_RightAbility, controllerId, 0, controllerType)) 
                {
                    rightAbilityDownTime[controllerId] = float.PositiveInfinity;
                    return true;
                }
                break;
        }
        return false;
    }
    /// <summary>
    /// Mirror of CastRightAbility for the left ability, using leftAbilityDownTime and the same 0.1
    /// s threshold.
    /// </summary>
    public static bool CastLeftAbility(int controllerId, ControllerType controllerType = ControllerType.Null) 
    {
		if (leftAbilityDownTime [controllerId] > Time.time) {
			return false;
		}
        switch (controllerId)
        {
            case 0://Keyboard & Mouse
                if (Input.GetKeyUp(kb_LeftAbility))
                {
                    return true;
                }
                if (Time.time > leftAbilityDownTime[controllerId] + 0.1F && Input.GetKey(kb_LeftAbility)) 
                {
                    leftAbilityDownTime[controllerId] = float.PositiveInfinity;
                    return true;
                }
                break;
            default:// 0 < controllerId
                if (GetJoystickButton(j_LeftAbility, controllerId, 2, controllerType)) 
                {
                    return true;
                }
                if (Time.time > leftAbilityDownTime[controllerId] + 0.1f && GetJoystickButton(j_LeftAbility, controllerId, 0, controllerType)) 
                {
                    leftAbilityDownTime[controllerId] = float.PositiveInfinity;
                    return true;
                }
                break;
        }
        return false;
    }
    /// <summary>
    /// Fires when both ability buttons are held together and neither press has been used; it then
    /// stamps both with positive infinity, so neither single Cast method fires on their release or
    /// after the hold.
    /// </summary>
    public static bool CastUltimate(int controllerId, ControllerType controllerType = ControllerType.Null) 
    {
		// Either used press blocks the ultimate, so a single ability already cast by holding
		// cannot then be combined into an ultimate.
		if (rightAbilityDownTime [controllerId] > Time.time || leftAbilityDownTime [controllerId] > Time.time) {
			return false;
		}
        switch (controllerId)
        {
            case 0://Keyboard & Mouse

                // Unlike the single casts there is no 0.1 s wait: the first call made while both
                // keys are down fires.
                if (Input.GetKey(kb_LeftAbility) && Input.GetKey(kb_RightAbility))
                {
                    rightAbilityDownTime[controllerId] = float.PositiveInfinity;
                    leftAbilityDownTime[controllerId] = float.PositiveInfinity;
                    return true;
                }

                break;
            default:// 0 < controllerId

                if (GetJoystickButton(j_LeftAbility, controllerId, 0, controllerType) && GetJoystickButton(j_RightAbility, controllerId, 0, controllerType))
                {
                    rightAbilityDownTime[controllerId] = float.PositiveInfinity;
                    leftAbilityDownTime[controllerId] = float.PositiveInfinity;
                    return true;
                }

                break;
        }
        return false;
    }

    /// <summary>
    /// Held variants with no timing state; they neither read nor change the down-time stamps.
    /// </summary>
    public static bool RightAbilityHeld(int controllerId , ControllerType controllerType = ControllerType.Null)
    {
        switch (controllerId)
        {
            case 0://Keyboard & Mouse
                return Input.GetKey(kb_RightAbility);
            default:// 0 < controllerId
                return GetJoystickButton(j_RightAbility, controllerId, 0, controllerType);
        }
    }
    public static bool LeftAbilityHeld(int controllerId , ControllerType controllerType = ControllerType.Null)
    {
        switch (controllerId)
        {
            case 0://Keyboard & Mouse
                return Input.GetKey(kb_LeftAbility);
            default:// 0 < controllerId
                return GetJoystickButton(j_LeftAbility, controllerId, 0, controllerType);
        }
    }
    public static bool UltimateAbilityHeld(int controllerId , ControllerType controllerType = ControllerType.Null)
    {
        switch (controllerId)
        {
            case 0://Keyboard & Mouse
                return Input.GetKey(kb_LeftAbility) && Input.GetKey(kb_RightAbility);
            default:// 0 < controllerId
                return GetJoystickButton(j_LeftAbility, controllerId, 0, controllerType) && GetJoystickButton(j_RightAbility, controllerId, 0, controllerType);
        }
    }

    /// <summary>
    /// Edge-triggered: true only on the frame the pause binding goes down.
    /// </summary>
    public static bool Pause(int controllerId , ControllerType controllerType = ControllerType.Null)
    {
        switch (controllerId)
        {
            case 0://Keyboard & Mouse
                return Input.GetKeyDown(kb_Pause);
            default:// 0 < controllerId
                return GetJoystickButton(j_Pause, controllerId, 1, controllerType);
        }
    }
    #endregion
    #endregion

    /// <summary>
    /// Matches Input.GetKey, GetKeyDown and GetKeyUp, letting GetJoystickButton pick one of them by
    /// inputMode and reuse it for every button.
    /// </summary>
    private delegate bool GetKey(KeyCode key);
    private delegate bool GetMouseButton(int button);

    #region Joystick
    /// <summary>
    /// Guesses the controller type from the name length alone: 19 characters gives PS4 and any
    /// other length gives xBox.
    /// </summary>
    public static ControllerType GetJoystickType(string name) 
    {
        switch (name.Length) 
        {
            case 19:
                return ControllerType.PS4;
            case 33:
                return ControllerType.xBox;
            default:
                return ControllerType.xBox;
        }
    }

    /// <summary>
    /// Same length rule for a controller id; id 0 is the keyboard, and any other id reads names[id
    /// - 1], which throws IndexOutOfRangeException when fewer joysticks are connected.
    /// </summary>
    public static ControllerType GetJoystickType(int id) 
    {
        if (id == 0) 
        {
            return ControllerType.Keyboard;
        }
        string[] names = Input.GetJoystickNames();
        switch (names[id -  1].Length) 
        {
            case 19:
                return ControllerType.PS4;
            case 33:
                return ControllerType.xBox;
            default:
                return ControllerType.xBox;
        }
    }

    #region Input Manager

    #region Input Names

    /// <summary>
    /// Logical button names shared by all controllers; the numbers are only enum values, and the
    /// mapping to real joystick buttons per controller type lives in GetJoystickButton.
    /// </summary>
    private enum JoystickButton {
								 
		 RightPadDown	 = 0 ,
		 RightPadRight	 = 1 ,
		 RightPadUp		 = 2 ,
		 RightPadLeft    = 3 ,
						 
		 LeftPadDown	 = 4 ,
		 LeftPadRight	 = 5 ,
		 LeftPadUp		 = 6 ,
		 LeftPadLeft     = 7 ,
						 
		 RightTrigger	 = 8  ,
		 RightBumper     = 9  ,
		 RightMenu       = 10 ,
		 RightClick		 = 11 ,
						 
		 LeftClick       = 12 ,
		 LeftMenu	     = 13 ,
		 LeftBumper      = 14 ,
		 LeftTrigger	 = 15 ,

		 PS				 = 16 ,
		 Pad			 = 17 
    }

    // inputMode: 0 = held, 1 = pressed this frame, 2 = released this frame
    private static bool GetJoystickButton(JoystickButton button , int id , int inputMode = 1 , ControllerType type = ControllerType.Null)
    {
        // Returns the state of one logical button on joystick id, with inputMode choosing held,
        // pressed or released; mapped buttons are read as KeyCodes, while xBox triggers and all
        // pad directions come from the per-frame state arrays.
        const bool YES = true;
        GetKey GetKey;

        // Picks the matching Input method once; any inputMode other than 0 and 2 behaves as 1.
        switch (inputMode)
        {
            case 0:
                GetKey = Input.GetKey;
                break;
            case 2:
                GetKey = Input.GetKeyUp;
                break;
            default:
                GetKey = Input.GetKeyDown;
                break;
        }

        // Null means the caller left the type out, so it is detected from the joystick name.
        switch ((type == ControllerType.Null) ? GetJoystickType(id) : type) 
        {
            case ControllerType.PS4:
                switch (button)
                {
                    #region PS4
                    case JoystickButton.RightPadDown:
                        // The KeyCode name is built and parsed at run time: RightPadDown on
                        // joystick 2 becomes "Joystick2Button1", parsed to
                        // KeyCode.Joystick2Button1; Enum.Parse throws ArgumentException when the
                        // built name is not a KeyCode member, as for id 0.
                        return GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), "Joystick" + id + "Button1"));

                    case JoystickButton.RightPadRight:
                        return GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), "Joystick" + id + "Button2"));

                    case JoystickButton.RightPadUp:
                        return GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), "Joystick" + id + "Button3"));

                    case JoystickButton.RightPadLeft:
                        return GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), "Joystick" + id + "Button0"));

                    // On PS4 the triggers are plain buttons, so the KeyCode press and release
                    // detection applies to them directly.
                    case JoystickButton.RightTrigger:
                        return GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), "Joystick" + id + "Button7"));

                    case JoystickButton.RightBumper:
                        return GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), "Joystick" + id + "Button5"));

                    case JoystickButton.RightMenu:
                        return GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), "Joystick" + id + "Button9"));

                    case JoystickButton.RightClick:
                        return GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), "Joystick" + id + "Button11"));

                    case JoystickButton.LeftClick:
                        return GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), "Joystick" + id + "Button10"));

                    case JoystickButton.LeftMenu:
                        return GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), "Joystick" + id + "Button8"));

                    case JoystickButton.LeftBumper:
                        return GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), "Joystick" + id + "Button4"));

                    case JoystickButton.LeftTrigger:
                        return GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), "Joystick" + id + "Button6"));

                    case JoystickButton.PS:
                        return GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), "Joystick" + id + "Button12"));

                    case JoystickButton.Pad:
                        return GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), "Joystick" + id + "Button13"));
                    #endregion
                }
                // PS4 has no case for the four pad directions, so they leave the switch here and
                // reach the shared pad switch below.
                break;
            case ControllerType.xBox:
                switch (button)
                {
                    #region Xbox
                    case JoystickButton.RightPadDown:
                        return GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), "Joystick" + id + "Button0"));

                    case JoystickButton.RightPadRight:
                        return GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), "Joystick" + id + "Button1"));

                    case JoystickButton.RightPadUp:
                        return GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), "Joystick" + id + "Button3"));

                    case JoystickButton.RightPadLeft:
                        return GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), "Joystick" + id + "Button2"));

                    case JoystickButton.RightBumper:
                        return GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), "Joystick" + id + "Button5"));

                    case JoystickButton.RightMenu:
                        return GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), "Joystick" + id + "Button7"));

                    case JoystickButton.RightClick:
                        return GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), "Joystick" + id + "Button9"));

                    case JoystickButton.LeftClick:
                        return GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), "Joystick" + id + "Button8"));

                    case JoystickButton.LeftMenu:
                        return GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), "Joystick" + id + "Button6"));

                    case JoystickButton.LeftBumper:
                        return GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), "Joystick" + id + "Button4"));

                    // xBox triggers come only from axes, so presses and releases are found by
                    // comparing this frame's thresholded state with last frame's.
                    case JoystickButton.RightTrigger:
                        switch (inputMode)
                        {
                            case 0:
                                return rightTriggerInput[id - 1] == YES;

                            default:
                                // Press edge: up last frame and down now; this default arm also
                                // serves any inputMode other than 0 and 2.
                                return lastRightTriggerInput[id - 1] == false && rightTriggerInput[id - 1] == YES;

                            case 2:
                                return lastRightTriggerInput[id - 1] == YES && rightTriggerInput[id - 1] == false;
                        }

                    case JoystickButton.LeftTrigger:
                        switch (inputMode)
                        {
                            case 0:
                                return leftTriggerInput[id - 1] == YES;

                            default:
                                return lastLeftTriggerInput[id - 1] == false && leftTriggerInput[id - 1] == YES;

                            case 2:
                                return lastLeftTriggerInput[id - 1] == YES && leftTriggerInput[id - 1] == false;
                        }

                    case JoystickButton.PS:
                        return false;

                    case JoystickButton.Pad:
                        return false;// This button doesnt exist in Xbox controllers
                    #endregion
                }
                // Pad directions leave the switch here too and reach the shared pad switch.
                break;
        }

        // Both controller types share this pad logic over the three-valued pad arrays, and so does
        // any other type value, such as Keyboard.
        switch (button)
        {
            case JoystickButton.LeftPadDown:
                switch (inputMode)
                {
                    case 0:
                        // Lifted negation keeps null as null, so !vPadInput == true holds only
                        // when the state is false, meaning the vertical pad axis read below -0.95.
                        return !vPadInput[id - 1] == true;

                    default:
                        // !lastVPadInput != true is true when last frame's state was true or null,
                        // so this is a press edge: not down last frame, down now; example: last
                        // null and now false gives true.
                        return !lastVPadInput[id - 1] != true && !vPadInput[id - 1] == true;

                    case 2:
                        // Release edge: down last frame, and now true or null.
                        return !lastVPadInput[id - 1] == true && !vPadInput[id - 1] != true;
                }
            case JoystickButton.LeftPadRight:
                switch (inputMode)
                {
                    case 0:
                        // Right is the true state, meaning the horizontal pad axis read above
                        // 0.95.
                        return hPadInput[id - 1] == YES;

                    default:
                        // Comparing with != YES counts both null and false as not pressed, so
                        // sliding straight from left to right also reports a press.
                        return lastHPadInput[id - 1] != YES && hPadInput[id - 1] == YES;

                    case 2:
                        return lastHPadInput[id - 1] == YES && hPadInput[id - 1] != YES;
                }
            case JoystickButton.LeftPadUp:
                switch (inputMode)
                {
                    case 0:
                        return vPadInput[id - 1] == YES;

                    default:
                        return lastVPadInput[id - 1] != YES && vPadInput[id - 1] == YES;

                    case 2:
                        return lastVPadInput[id - 1] == YES && vPadInput[id - 1] != YES;
                }
            case JoystickButton.LeftPadLeft:
                switch (inputMode)
                {
                    case 0:
                        // Left uses the same lifted negation as down: true only when the
                        // horizontal state is false.
                        return !hPadInput[id - 1] == true;

                    default:
                        return !lastHPadInput[id - 1] != true && !hPadInput[id - 1] == true;

                    case 2:
                        return !lastHPadInput[id - 1] == true && !hPadInput[id - 1] != true;
                }
        }
        // Buttons not mapped for the chosen type, for example any face button when the type is
        // Keyboard, end here as not pressed.
        return false;
    }

    /// <summary>
    /// Logical axis names; GetJoystickAxis maps each to an Input Manager axis per controller type.
    /// </summary>
    private enum JoystickAxis {

		leftStickHorizontal		= 0 ,
		leftStickVertical     	= 1 ,

		rightStickHorizontal    = 2 ,
		rightStickVertical      = 3 ,

		leftTrigger    			= 4 ,
		rightTrigger      		= 5 ,

		padHorizontal  			= 6 ,
		padVertical     		= 7
    }

	/// <summary>
	/// Reads one logical axis of joystick id through an axis named "Joystick" + id + a suffix,
	/// which must be set up in the project's Input Manager or Input.GetAxis throws.
	/// </summary>
	private static float GetJoystickAxis(JoystickAxis axis , int id , ControllerType type = ControllerType.Null)
    {
        switch ((type == ControllerType.Null) ? GetJoystickType(id) : type) 
        {
            case ControllerType.PS4:
                switch (axis)
                {
                    case JoystickAxis.leftStickHorizontal:
                        return Input.GetAxis("Joystick" + id + "AxisX");

                    case JoystickAxis.leftStickVertical:
                        // Vertical stick axes are multiplied by -1 to flip their sign; pad axes
                        // are returned as read.
                        return Input.GetAxis("Joystick" + id + "AxisY") * -1;

                    case JoystickAxis.rightStickHorizontal:
                        return Input.GetAxis("Joystick" + id + "Axis3");

                    case JoystickAxis.rightStickVertical:
                        return Input.GetAxis("Joystick" + id + "Axis6") * -1;

                    case JoystickAxis.leftTrigger:
                        // PS4 trigger axes are returned unchanged, while the xBox branch rescales
                        // them.
                        return Input.GetAxis("Joystick" + id + "Axis4");

                    case JoystickAxis.rightTrigger:
                        return Input.GetAxis("Joystick" + id + "Axis5");

                    case JoystickAxis.padHorizontal:
                        return Input.GetAxis("Joystick" + id + "Axis7");

                    case JoystickAxis.padVertical:
                        return Input.GetAxis("Joystick" + id + "Axis8");
                }
                break;
            case ControllerType.xBox:
                switch (axis)
                {
                    case JoystickAxis.leftStickHorizontal:
                        return Input.GetAxis("Joystick" + id + "AxisX");

                    case JoystickAxis.leftStickVertical:
                        return Input.GetAxis("Joystick" + id + "AxisY") * -1;

                    case JoystickAxis.rightStickHorizontal:
                        return Input.GetAxis("Joystick" + id + "Axis4");

                    case JoystickAxis.rightStickVertical:
                        return Input.GetAxis("Joystick" + id + "Axis5") * -1;

                    case JoystickAxis.leftTrigger:
                        // Rescales around 0.5: raw 1 gives 1, raw 0.5 gives 0 and raw 0 gives -1,
                        // so the 0.95 press threshold in ActualizeXboxTriggersInputs corresponds
                        // to a raw 0.975.
                        return (Input.GetAxis("Joystick" + id + "Axis9") - 0.5f) * 2;

                    case JoystickAxis.rightTrigger:
                        return (Input.GetAxis("Joystick" + id + "Axis10") - 0.5f) * 2;

                    case JoystickAxis.padHorizontal:
                        return Input.GetAxis("Joystick" + id + "Axis6");

                    case JoystickAxis.padVertical:
                        return Input.GetAxis("Joystick" + id + "Axis7");
                }
                break;
        }
        // Types without a mapping, such as Keyboard from id 0, read as 0.
        return 0;
    }

	#endregion
    #endregion
    #endregion
}
