/*
 * Polls up to three joysticks each frame through Unity's Input API, turning each one's buttons and
 * axes into a ControllerPacket with a mapping chosen by substring matches on the reported joystick
 * name. Update copies last frame's packets, refreshes the name list and pad counts, reads each
 * active pad and applies a stick dead zone. The query methods read those packets, comparing
 * current with previous values for press and release edges, and the universal overloads combine
 * all active pads. Start must run before Update, and Update before any query in a frame, for
 * results to reflect that frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class PadController : MonoBehaviour {
	/// <summary>
	/// Size of both packet arrays; the active pad count is clamped to it, so reads and the
	/// universal queries index only slots 0 to 2.
	/// </summary>
	static int mMAXCONTROLLERS = 3;
	static string mVersion = "0.03";
	/// <summary>
	/// Number of reported joystick names, clamped to mMAXCONTROLLERS; it bounds the read loop in
	/// Update and every universal query.
	/// </summary>
	int mActivePadCount;
	/// <summary>
	/// Active count minus the slots whose current name differs from the first name recorded for
	/// them; only PadCount exposes it.
	/// </summary>
	int mRealPadCount;
	/// <summary>
	/// Current-frame state per slot, indexed by zero-based pad number. Slots at or above
	/// mActivePadCount are not rewritten, so they keep whatever was last read into them.
	/// </summary>
	ControllerPacket[] mPadData;
	ControllerPacket[] mPadDataOld;
	string[] mPadName;
	/// <summary>
	/// First name seen at each slot, grown as more names appear and never shrunk; an empty first
	/// name in the active range is replaced by "PadWithoutName".
	/// </summary>
	List<string> mPadNameCopy;
	/// <summary>
	/// Name fragments matched with case-sensitive String.Contains. Update picks a reader by index
	/// into this array, so reordering entries changes which mapping a pad gets; the last entry has
	/// no branch in Update and only affects KnownPad.
	/// </summary>
	string[] mPADS = {"NVIDIA Controller v01", "Controller (Wireless Gamepad F710)", "XBOX 360 For Windows", "Afterglow Gamepad for Xbox 360", "Broadcom Bluetooth HID", "Generic X-Box pad", "Xbox", "X-Box", "Dualshock", "Logitech Cordless Rumblepad 2", "Zeemote", "Gamepad"};

	/// <summary>
	/// Can be lower than the number of reported names; see checkControllersState for how slots are
	/// discounted.
	/// </summary>
	public int PadCount(){return mRealPadCount;}
	/// <summary>
	/// True when the latest name at id contains any entry of mPADS, e.g. "Generic X-Box pad"
	/// matches "X-Box". mPadName is null until Update first runs, and id must be below its length.
	/// </summary>
	public bool KnownPad(int id){
		bool k = false;
		foreach(string s in mPADS)
		{
			if(mPadName[id].Contains(s)) {k = true;}
		}
		return k;
	}

	/// <summary>
	/// Allocates a packet for every slot up front, so queries on any id below mMAXCONTROLLERS
	/// return default field values before any pad has been read.
	/// </summary>
	void Start () {
		mPadNameCopy = new List<string>();
		mPadData = new ControllerPacket[mMAXCONTROLLERS];
		mPadDataOld = new ControllerPacket[mMAXCONTROLLERS];
		for (int i = 0; i < mMAXCONTROLLERS; i++) {
			mPadData[i] = new ControllerPacket();
			mPadDataOld[i] = new ControllerPacket();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// This copy must happen before the reads below; copying afterwards would make old and new
		// packets equal, and isPressed and isReleased would never fire.
		for (int i = 0; i < mMAXCONTROLLERS; i++) {
			// ControllerPacket is a struct, so this copies last frame's values, which press and
			// release detection compares against.
			mPadDataOld[i] = mPadData[i];
		}

		// Index i in this array is Unity joystick number i + 1, which is why the read methods
		// build their input strings from id + 1.
		mPadName = Input.GetJoystickNames();
		mActivePadCount = mPadName.Length;
		// Names beyond the third are ignored, keeping i within the packet arrays.
		mActivePadCount = Mathf.Clamp (mActivePadCount, 0, mMAXCONTROLLERS);

		// Runs after mPadName and the clamped count are set, since it compares against both.
		checkControllersState();

		// Read data from pad.
		for (int i = 0; i < mActivePadCount; i++) {
			// readDIRECT gives every pad a baseline mapping. Each read method writes every packet
			// field, so any later matching branch overwrites it completely and the last match
			// wins; a name matching only "Gamepad" or nothing keeps this mapping.
			readDIRECT (i);
			if (mPadName [i].Contains (mPADS[0])) {
				readSHIELDPAD (i);
			}
			if (mPadName [i].Contains (mPADS[1])) {
				readDIRECT (i);
			}
			if (mPadName [i].Contains (mPADS[2])) {
				readXBOX360 (i);
			}
			if (mPadName [i].Contains (mPADS[3])) {
				readXBOX360 (i);
			}
			if (mPadName [i].Contains (mPADS[4])) {
				readSHIELDPAD (i);
			}
			if (mPadName [i].Contains (mPADS[5])) {
				readXBOX360 (i);
			}
			if (mPadName [i].Contains (mPADS[6])) {
				readXBOX360 (i);
			}
			if (mPadName [i].Contains (mPADS[7])) {
				readXBOX360 (i);
			}
			if (mPadName [i].Contains (mPADS[8])) {
				readDIRECT (i);
			}
			if (mPadName [i].Contains (mPADS[9])) {
				readDIRECT (i);
			}
			if (mPadName [i].Contains (mPADS[10])) {
				readDIRECT (i);
			}
			// The dead zone runs last so it applies to whichever mapping won.
			filterAnalogs(i);
		}
	}

	/// <summary>
	/// Recomputes mRealPadCount from scratch each frame. Example: first names {"Pad A", ""} are
	/// stored as {"Pad A", "PadWithoutName"}; if a later frame reports {"", ""}, slot 0 differs
	/// from its record and the count drops from 2 to 1, while slot 1 is never counted as changed.
	/// </summary>
	void checkControllersState(){
		mRealPadCount = mActivePadCount;
		int preCount = mPadNameCopy.Count;

		// Appends only names at slots not yet recorded, using the unclamped name list; existing
		// records keep their first value even if the reported name later changes.
		while(mPadName.Length > mPadNameCopy.Count){
			mPadNameCopy.Add (mPadName[mPadNameCopy.Count]);
		}
		for(int i = 0; i < mActivePadCount; i++){
			// The i >= preCount test limits the placeholder to entries appended this frame, so a
			// recorded name is never replaced later.
			if(i >= preCount && mPadNameCopy[i] == string.Empty) { mPadNameCopy[i] = "PadWithoutName"; }
			if(mPadNameCopy[i] != "PadWithoutName" && mPadNameCopy[i] != mPadName[i])
			{
				mRealPadCount--;
			}
		}
	}

	/// <summary>
	/// Zeroes stick axes whose magnitude is under 0.05, e.g. 0.04 becomes 0 while -0.06 is kept;
	/// triggers and the pad flags are left as read.
	/// </summary>
	void filterAnalogs(int id){
		if(Mathf.Abs (mPadData[id].leftStickX) < 0.05f){mPadData[id].leftStickX = 0f;}
		if(Mathf.Abs (mPadData[id].leftStickY) < 0.05f){mPadData[id].leftStickY = 0f;}
		if(Mathf.Abs (mPadData[id].rightStickX) < 0.05f){mPadData[id].rightStickX = 0f;}
		if(Mathf.Abs (mPadData[id].rightStickY) < 0.05f){mPadData[id].rightStickY = 0f;}
	}
	/// <summary>
	/// Mapping used for names matching mPADS entries 2, 3, 5, 6 and 7. Axis names such as "1_X
	/// axis" must exist in the project's Input Manager, since Input.GetAxis throws for an axis that
	/// is not set up.
	/// </summary>
	void readXBOX360(int id){
		int n = id + 1;
		string s = n.ToString ();
		// XBOX 360 controller
		mPadData[id].butX = Input.GetButton ("joystick " + s + " button 2")?true:false; // Button X
		mPadData[id].butY = Input.GetButton ("joystick " + s + " button 3")?true:false; // Button Y
		mPadData[id].butA = Input.GetButton ("joystick " + s + " button 0")?true:false; // Button A
		mPadData[id].butB = Input.GetButton ("joystick " + s + " button 1")?true:false; // Button B
		mPadData[id].leftTop = Input.GetButton ("joystick " + s + " button 4")?true:false; // Shoulder top button
		mPadData[id].rightTop = Input.GetButton ("joystick " + s + " button 5")?true:false; // Shoulder top button
		mPadData[id].leftAsDown = Input.GetButton ("joystick " + s + " button 8")?true:false; // Left analog stick press
		mPadData[id].rightAsDown = Input.GetButton ("joystick " + s + " button 9")?true:false; // Right analog stick press
		mPadData[id].leftStickX = Input.GetAxis (s + "_X axis"); // Left analog stick horizontal
		mPadData[id].leftStickY = Input.GetAxis (s + "_Y axis"); // Left analog stick vertical
		mPadData[id].rightStickX = Input.GetAxis (s + "_3rd axis"); // Right analog stick horizontal
		mPadData[id].rightStickY = Input.GetAxis (s + "_4th axis"); // Right analog stick vertical
		// The fifth and sixth axes carry the pad as signed values: any negative value on the fifth
		// sets left and any positive sets right, with no dead zone, and exactly 0 sets neither.
		float tempL = Input.GetAxis (s + "_5th axis");
		mPadData[id].left = (tempL < 0f) ? true : false; // Left pad
		mPadData[id].right = (tempL > 0f) ? true : false; // Right pad
		float tempU = Input.GetAxis (s + "_6th axis");
		mPadData[id].up = (tempU < 0f) ? true : false; // Up pad
		mPadData[id].down = (tempU > 0f) ? true : false; // Down pad
		// Triggers come from the 9th and 10th axes in this mapping, unlike the 13th and 12th used
		// by the other two.
		mPadData[id].leftTrigger = Input.GetAxis (s + "_9th axis");
		mPadData[id].rightTrigger = Input.GetAxis (s + "_10th axis");
		mPadData[id].pause = Input.GetButton ("joystick " + s + " button 7") ? true : false; // Buttons: Start
	}
	/// <summary>
	/// Mapping for names matching mPADS entries 0 and 4; it reads the same axes as readDIRECT and
	/// differs only in button numbers, with Start on button 10.
	/// </summary>
	void readSHIELDPAD(int id){		
		int n = id + 1;
		string s = n.ToString ();
		mPadData[id].butX = Input.GetButton ("joystick " + s + " button 7")?true:false; // Button X
		mPadData[id].butY = Input.GetButton ("joystick " + s + " button 6")?true:false; // Button Y
		mPadData[id].butA = Input.GetButton ("joystick " + s + " button 0")?true:false; // Button A
		mPadData[id].butB = Input.GetButton ("joystick " + s + " button 8")?true:false; // Button B
		mPadData[id].leftTop = Input.GetButton ("joystick " + s + " button 4")?true:false; // Shoulder top button
		mPadData[id].rightTop = Input.GetButton ("joystick " + s + " button 5")?true:false; // Shoulder top button
		mPadData[id].leftAsDown = Input.GetButton ("joystick " + s + " button 3")?true:false; // Left analog stick press
		mPadData[id].rightAsDown = Input.GetButton ("joystick " + s + " button 2")?true:false; // Right analog stick press
		mPadData[id].leftStickX = Input.GetAxis (s + "_X axis"); // Left analog stick horizontal
		mPadData[id].leftStickY = Input.GetAxis (s + "_Y axis"); // Left analog stick vertical
		mPadData[id].rightStickX = Input.GetAxis (s + "_3rd axis"); // Right analog stick horizontal
		mPadData[id].rightStickY = Input.GetAxis (s + "_4th axis"); // Right analog stick vertical
		float tempL = Input.GetAxis (s + "_5th axis");
		mPadData[id].left = (tempL < 0f) ? true : false; // Left pad
		mPadData[id].right = (tempL > 0f) ? true : false; // Right pad
		float tempU = Input.GetAxis (s + "_6th axis");
		mPadData[id].up = (tempU < 0f) ? true : false; // Up pad
		mPadData[id].down = (tempU > 0f) ? true : false; // Down pad
		mPadData[id].leftTrigger = Input.GetAxis (s + "_13th axis");
		mPadData[id].rightTrigger = Input.GetAxis (s + "_12th axis");
		mPadData[id].pause = Input.GetButton ("joystick " + s + " button 10") ? true : false; // Buttons: Start
	}
	/// <summary>
	/// Mapping for names matching entries 1, 8, 9 and 10, and the baseline every active pad gets
	/// before name matching.
	/// </summary>
	void readDIRECT(int id){
		int n = id + 1;
		string s = n.ToString ();
		mPadData[id].butX = Input.GetButton ("joystick " + s + " button 4")?true:false; // Button X
		mPadData[id].butY = Input.GetButton ("joystick " + s + " button 1")?true:false; // Button Y
		mPadData[id].butA = Input.GetButton ("joystick " + s + " button 0")?true:false; // Button A
		mPadData[id].butB = Input.GetButton ("joystick " + s + " button 3")?true:false; // Button B
		mPadData[id].leftTop = Input.GetButton ("joystick " + s + " button 2")?true:false; // Shoulder top button
		mPadData[id].rightTop = Input.GetButton ("joystick " + s + " button 5")?true:false; // Shoulder top button
		mPadData[id].leftAsDown = Input.GetButton ("joystick " + s + " button 6")?true:false; // Left analog stick press
		mPadData[id].rightAsDown = Input.GetButton ("joystick " + s + " button 7")?true:false; // Right analog stick press
		mPadData[id].leftStickX = Input.GetAxis (s + "_X axis"); // Left analog stick horizontal
		mPadData[id].leftStickY = Input.GetAxis (s + "_Y axis"); // Left analog stick vertical
		mPadData[id].rightStickX = Input.GetAxis (s + "_3rd axis"); // Right analog stick horizontal
		mPadData[id].rightStickY = Input.GetAxis (s + "_4th axis"); // Right analog stick vertical
		float tempL = Input.GetAxis (s + "_5th axis");
		mPadData[id].left = (tempL < 0f) ? true : false; // Left pad
		mPadData[id].right = (tempL > 0f) ? true : false; // Right pad
		float tempU = Input.GetAxis (s + "_6th axis");
		mPadData[id].up = (tempU < 0f) ? true : false; // Up pad
		mPadData[id].down = (tempU > 0f) ? true : false; // Down pad
		mPadData[id].leftTrigger = Input.GetAxis (s + "_13th axis");
		mPadData[id].rightTrigger = Input.GetAxis (s + "_12th axis");
		mPadData[id].pause = Input.GetButton ("joystick " + s + " button 8") ? true : false; // Buttons: Start
	}

	/// <summary>
	/// Builds a two-line text of the mapped state for slot id through isDown and getAnalog, so it
	/// shows values after mapping and the dead zone.
	/// </summary>
	string DebugPadData(int id){
		string s = " ";
		s += "X:"+ (isDown(id, ControllerButtons.BUTX)?"1":"0"); // Buttons: Buttons X
		s += " Y:" + (isDown(id, ControllerButtons.BUTY)?"1":"0"); // Buttons: Buttons Y
		s += " A:" + (isDown(id, ControllerButtons.BUTA)?"1":"0"); // Buttons: Buttons A
		s += " B:" + (isDown(id, ControllerButtons.BUTB)?"1":"0"); // Buttons: Buttons B
		s += " L: " + (isDown(id, ControllerButtons.LEFT)?"1":"0"); // Buttons: Left
		s += " R:" + (isDown(id, ControllerButtons.RIGHT)?"1":"0"); // Buttons: Right
		s += " U:" + (isDown(id, ControllerButtons.UP)?"1":"0"); // Buttons: Up
		s += " D:" + (isDown(id, ControllerButtons.DOWN)?"1":"0"); // Buttons: Down
		s += " LT:" + (isDown(id, ControllerButtons.LEFTTOP)?"1":"0"); // Buttons: LeftTop
		s += " RT:" + (isDown(id, ControllerButtons.RIGHTTOP)?"1":"0"); // Buttons: RightTop
		s += " LAS:" + (isDown(id, ControllerButtons.LAS_BUTTON)?"1":"0"); // Buttons: Left analog stick press
		s += " RAS:" + (isDown(id, ControllerButtons.RAS_BUTTON)?"1":"0"); // Buttons: Right analog stick press
		s += " Pause:" + (isDown(id, ControllerButtons.PAUSE)?"1":"0"); // Buttons: Start
		s += "\n";
		s += "LX:" + getAnalog(id, ControllerAnalogs.LEFTX).ToString(); // Left analog stick horizontal
		s += " LY:" + getAnalog(id, ControllerAnalogs.LEFTY).ToString(); // Left analog stick vertical
		s += " RX:" + getAnalog(id, ControllerAnalogs.RIGHTX).ToString(); // Right analog stick horizontal
		s += " RY:" + getAnalog(id, ControllerAnalogs.RIGHTY).ToString(); // Right analog stick vertical
		s += " LTRIG:" + getAnalog(id, ControllerAnalogs.LEFTTRIGGER).ToString(); // Triggers: Left
		s += " RTRIG:" + getAnalog(id, ControllerAnalogs.RIGHTTRIGGER).ToString(); // Triggers: Right
		s += "\n\n";
		return s;
	}
	/// <summary>
	/// Reads Unity buttons 0 to 19 and axes X through 13th for joystick id + 1 directly, bypassing
	/// mPadData, so it shows raw indices whatever mapping the name selects; every axis it reads
	/// must be defined in the Input Manager.
	/// </summary>
	string DebugPadUnknown(int id){
		int n = id + 1;
		string s = n.ToString ();
		string str = " ";
		str += " but0:" + (Input.GetButton ("joystick " + s + " button 0")?"1":"0");
		str += " but1:" + (Input.GetButton ("joystick " + s + " button 1")?"1":"0");
		str += " but2:" + (Input.GetButton ("joystick " + s + " button 2")?"1":"0");
		str += " but3:" + (Input.GetButton ("joystick " + s + " button 3")?"1":"0");
		str += " but4:" + (Input.GetButton ("joystick " + s + " button 4")?"1":"0");
		str += " but5:" + (Input.GetButton ("joystick " + s + " button 5")?"1":"0");
		str += " but6:" + (Input.GetButton ("joystick " + s + " button 6")?"1":"0");
		str += " but7:" + (Input.GetButton ("joystick " + s + " button 7")?"1":"0");
		str += " but8:" + (Input.GetButton ("joystick " + s + " button 8")?"1":"0");
		str += " but9:" + (Input.GetButton ("joystick " + s + " button 9")?"1":"0");
		str += " but10:" + (Input.GetButton ("joystick " + s + " button 10")?"1":"0");
		str += " but11:" + (Input.GetButton ("joystick " + s + " button 11")?"1":"0");
		str += " but12:" + (Input.GetButton ("joystick " + s + " button 12")?"1":"0");
		str += " but13:" + (Input.GetButton ("joystick " + s + " button 13")?"1":"0");
		str += " but14:" + (Input.GetButton ("joystick " + s + " button 14")?"1":"0");
		str += " but15:" + (Input.GetButton ("joystick " + s + " button 15")?"1":"0");
		str += " but16:" + (Input.GetButton ("joystick " + s + " button 16")?"1":"0");
		str += " but17:" + (Input.GetButton ("joystick " + s + " button 17")?"1":"0");
		str += " but18:" + (Input.GetButton ("joystick " + s + " button 18")?"1":"0");
		str += " but19:" + (Input.GetButton ("joystick " + s + " button 19")?"1":"0");
		str += "\n";
		str += " X axis:" + Input.GetAxis (s + "_X axis");
		str += " Y axis:" + Input.GetAxis (s + "_Y axis");
		str += " 3rd axis:" + Input.GetAxis (s + "_3rd axis");
		str += " 4th axis:" + Input.GetAxis (s + "_4th axis");
		str += " 5th axis:" + Input.GetAxis (s + "_5th axis");
		str += " 6th axis:" + Input.GetAxis (s + "_6th axis");
		str += " 7th axis:" + Input.GetAxis (s + "_7th axis");
		str += " 8th axis:" + Input.GetAxis (s + "_8th axis");
		str += " 9th axis:" + Input.GetAxis (s + "_9th axis");
		str += "10th axis:" + Input.GetAxis (s + "_10th axis");
		str += "11th axis:" + Input.GetAxis (s + "_11th axis");
		str += "12th axis:" + Input.GetAxis (s + "_12th axis");
		str += "13th axis:" + Input.GetAxis (s + "_13th axis");
		str += "\n\n";

		return str;
	}

	void OnGUI(){
	}

	/// <summary>
	/// Reads the current packet only; id is not checked against mActivePadCount, so a slot no
	/// longer being read returns its last stored state. Values without a case return false.
	/// </summary>
	public bool isDown(int id, ControllerButtons b){
		switch (b) {
		    case ControllerButtons.LAS_BUTTON: return mPadData[id].leftAsDown;
		    case ControllerButtons.RAS_BUTTON: return mPadData[id].rightAsDown;
		    case ControllerButtons.BUTX: return mPadData[id].butX;
		    case ControllerButtons.BUTY: return mPadData[id].butY;
		    case ControllerButtons.BUTA: return mPadData[id].butA;
		    case ControllerButtons.BUTB: return mPadData[id].butB;
		    case ControllerButtons.UP: return mPadData[id].up;
		    case ControllerButtons.DOWN: return mPadData[id].down;
		    case ControllerButtons.LEFT: return mPadData[id].left;
		    case ControllerButtons.RIGHT: return mPadData[id].right;
		    case ControllerButtons.LEFTTOP: return mPadData[id].leftTop;
		    case ControllerButtons.RIGHTTOP: return mPadData[id].rightTop;
		    case ControllerButtons.PAUSE: return mPadData[id].pause;
		}
		return false;
	}

	/// <summary>
	/// True only in the first frame a button is held: up in frame 1 and held in frames 2 and 3
	/// gives true in frame 2 and false in frame 3.
	/// </summary>
	public bool isPressed(int id, ControllerButtons b){
		switch (b) {
		    case ControllerButtons.LAS_BUTTON: return (mPadData[id].leftAsDown && !mPadDataOld[id].leftAsDown)?true:false;
		    case ControllerButtons.RAS_BUTTON: return (mPadData[id].rightAsDown && !mPadDataOld[id].rightAsDown)?true:false;
		    case ControllerButtons.BUTX: return (mPadData[id].butX && !mPadDataOld[id].butX)?true:false;
		    case ControllerButtons.BUTY: return (mPadData[id].butY && !mPadDataOld[id].butY)?true:false;
		    case ControllerButtons.BUTA: return (mPadData[id].butA && !mPadDataOld[id].butA)?true:false;
		    case ControllerButtons.BUTB: return (mPadData[id].butB && !mPadDataOld[id].butB)?true:false;
		    case ControllerButtons.UP: return (mPadData[id].up && !mPadDataOld[id].up)?true:false;
		    case ControllerButtons.DOWN: return (mPadData[id].down && !mPadDataOld[id].down)?true:false;
		    case ControllerButtons.LEFT: return (mPadData[id].left && !mPadDataOld[id].left)?true:false;
		    case ControllerButtons.RIGHT: return (mPadData[id].right && !mPadDataOld[id].right)?true:false;
		    case ControllerButtons.LEFTTOP: return (mPadData[id].leftTop && !mPadDataOld[id].leftTop)?true:false;
		    case ControllerButtons.RIGHTTOP: return (mPadData[id].rightTop && !mPadDataOld[id].rightTop)?true:false;
		    case ControllerButtons.PAUSE: return (mPadData[id].pause && !mPadDataOld[id].pause)?true:false;
		}
		return false;
	}

	/// <summary>
	/// Mirror of isPressed: true only in the frame the stored state goes from held to up.
	/// </summary>
	public bool isReleased(int id, ControllerButtons b){
		switch (b) {
		    case ControllerButtons.LAS_BUTTON: return (!mPadData[id].leftAsDown && mPadDataOld[id].leftAsDown)?true:false;
		    case ControllerButtons.RAS_BUTTON: return (!mPadData[id].rightAsDown && mPadDataOld[id].rightAsDown)?true:false;
		    case ControllerButtons.BUTX: return (!mPadData[id].butX && mPadDataOld[id].butX)?true:false;
		    case ControllerButtons.BUTY: return (!mPadData[id].butY && mPadDataOld[id].butY)?true:false;
		    case ControllerButtons.BUTA: return (!mPadData[id].butA && mPadDataOld[id].butA)?true:false;
		    case ControllerButtons.BUTB: return (!mPadData[id].butB && mPadDataOld[id].butB)?true:false;
		    case ControllerButtons.UP: return (!mPadData[id].up && mPadDataOld[id].up)?true:false;
		    case ControllerButtons.DOWN: return (!mPadData[id].down && mPadDataOld[id].down)?true:false;
		    case ControllerButtons.LEFT: return (!mPadData[id].left && mPadDataOld[id].left)?true:false;
		    case ControllerButtons.RIGHT: return (!mPadData[id].right && mPadDataOld[id].right)?true:false;
		    case ControllerButtons.LEFTTOP: return (!mPadData[id].leftTop && mPadDataOld[id].leftTop)?true:false;
		    case ControllerButtons.RIGHTTOP: return (!mPadData[id].rightTop && mPadDataOld[id].rightTop)?true:false;
		    case ControllerButtons.PAUSE: return (!mPadData[id].pause && mPadDataOld[id].pause)?true:false;
		}
		return false;
	}

	/// <summary>
	/// Returns the value after the dead zone for sticks and as read for triggers; values without a
	/// case return 0.
	/// </summary>
	public float getAnalog(int id, ControllerAnalogs c){
		switch (c) {
			case ControllerAnalogs.LEFTX: return mPadData[id].leftStickX;
			case ControllerAnalogs.LEFTY: return mPadData[id].leftStickY;
			case ControllerAnalogs.RIGHTX: return mPadData[id].rightStickX;
			case ControllerAnalogs.RIGHTY: return mPadData[id].rightStickY;
			case ControllerAnalogs.LEFTTRIGGER: return mPadData[id].leftTrigger;
			case ControllerAnalogs.RIGHTTRIGGER: return mPadData[id].rightTrigger;
		}
		return 0f;
	}

	#region Universal Methods
	/// <summary>
	/// True if any active pad reports the state; slots at or above mActivePadCount are skipped even
	/// though their packets still hold old values.
	/// </summary>
	public bool isDown(ControllerButtons b){
		for (int i = 0; i < mActivePadCount; i++) {
			if(isDown(i,b)) return true;
		}
		return false;
	}

	/// <summary>
	/// Same pattern using per-pad edges, so a press on any single pad counts even if another pad
	/// holds the button.
	/// </summary>
	public bool isPressed(ControllerButtons b){
		for (int i = 0; i < mActivePadCount; i++) {
			if(isPressed(i,b)) return true;
		}
		return false;

	}

	public bool isReleased(ControllerButtons b){
		for (int i = 0; i < mActivePadCount; i++) {
			if(isReleased(i,b)) return true;
		}
		return false;
	}
	/// <summary>
	/// Sums the value over active pads, then clamps to [-1, 1]: 0.7 and 0.6 give 1.3, clamped to 1,
	/// while 0.7 and -0.6 cancel to 0.1. With no active pads it returns 0.
	/// </summary>
	public float getAnalog(ControllerAnalogs c){
		float ret = 0f;
		for (int i = 0; i < mActivePadCount; i++) {
			ret += getAnalog (i,c);
		}
		if(ret < -1f) {ret = -1f;}
		if(ret > 1f) {ret  = 1f;}

		return ret;
	}
	#endregion
}
