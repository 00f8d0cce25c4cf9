/*
 * Turns remote input into button events and a touch snapshot for other scripts. Each frame, Update
 * either clears the button state while input is blocked or calls ReadButtons. ReadButtons records
 * which buttons were pressed and raises OnButtonClick for each of them. While a touch lasts, it
 * rebuilds Touch from the Horizontal and Vertical axes. Input is blocked when a video ad opens and
 * unblocked one second after it closes. If TVDetector reports a non-TV device, the object destroys
 * itself and its simulator.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using SeltaTec;

public class AppleRemoteController : SingletonV2<AppleRemoteController>
{

    //ACTIONS
    public static Action<Buttons> OnButtonClick = (a) => { };

    //VARIABLES
    //for test
    private bool TURN_ON_SIMUlATOR = false;

    //just for to test
    public TouchInfo Touch;

    //private 
    private ButtonsValue buttonsValue;
    private Vector2 startTouchPosition;
    private Vector2 prevTouchPosition;
    private float startTouchTime;
    private bool startTouch = false;
    private GameObject appleRemoteSimulator;
    private bool blockInput;

    private void Awake()
    {

        AdsCallback.VideoAdOpened += OnVideoOpen;
        AdsCallback.VideoAdClosed += OnVideoClose;

        TVDetector.OnTVCheck += DestroyIfNotTV;
        appleRemoteSimulator = Singleton<PrefabReferences>.Instance.AppleRemoteSimulator;

        if (TURN_ON_SIMUlATOR)
        {
            appleRemoteSimulator.SetActive(true);
        }

        buttonsValue = new ButtonsValue();
    }

    private void OnDestroy()
    {

        AdsCallback.VideoAdOpened -= OnVideoOpen;
        AdsCallback.VideoAdClosed -= OnVideoClose;

    }

    private void OnVideoOpen(string id)
    {
        SetBlockInput(true);
    }

    private void OnVideoClose(string id)
    {
        // Invoke by name calls BlockInput after one second, and BlockInput clears the block. Input
        // therefore stays ignored for one second after the ad closes.
        Invoke("BlockInput", 1f);

    }
    void BlockInput()
    {
        SetBlockInput(false);
    }

    public void SetBlockInput(bool blocked)
    {
        blockInput = blocked;
    }


    void DestroyIfNotTV(bool isTV)
    {
        // Unsubscribing first means only the first check is handled. On a TV the object stays
        // alive.
        TVDetector.OnTVCheck -= DestroyIfNotTV;

        if (!isTV)
        {
            if (appleRemoteSimulator != null)
            {
                Destroy(appleRemoteSimulator.gameObject);
            }
            Destroy(gameObject);
        }
    }

    void Update()
    {

        if (blockInput)
        {
            // Resetting the struct makes GetButton return false for every button while input is
            // blocked. Touch keeps its last value because ReadButtons does not run.
            buttonsValue = new ButtonsValue();
            return;
        }
        ReadButtons();

    }

    void ReadButtons()
    {
        //Read and map button (for controll from Xcode

        if (!TURN_ON_SIMUlATOR)
        {
            // Button-down flags are true only on the frame of the press, so each press raises
            // OnButtonClick once.
            buttonsValue = new ButtonsValue();

            buttonsValue.pause_Play = Input.GetButtonDown("Pause");

            buttonsValue.menu = Input.GetButtonDown("Menu");

            buttonsValue.touchButton = Input.GetButtonDown("TouchButton");
            InvokeEvents();
        }

        if (Input.touchCount > 0)
        {
            Touch firstTouch = Input.GetTouch(0);

            if (firstTouch.phase != TouchPhase.Ended)
            {
                Touch currentTouch = Input.GetTouch(Input.touchCount - 1); //Current Touch Status
                float Horiz = Input.GetAxis("Horizontal");
                float Vert = Input.GetAxis("Vertical");

                // If either axis is close to zero, the method returns early, so Touch and
                // startTouch keep their previous values for this frame.
                if (Mathf.Approximately(Horiz, 0f) || (Mathf.Approximately(Vert, 0f)))
                {
                    return;
                }

                // startTouch is true after any frame that ended without an active touch. A new
                // gesture therefore gets a fresh TouchInfo, whose start position, previous
                // position and start time are all taken from the current axis values.
                if (startTouch)
                {
                    Touch = new TouchInfo();
                    startTouchPosition = prevTouchPosition = new Vector2(Horiz, Vert);
                    Touch.TouchStartPosition = startTouchPosition;

                    startTouchTime = Time.time;
                    Touch.TouchID = currentTouch.fingerId;
                }

                for (int i = 1; i < Input.touchCount; i++)
                {
                    Debug.Log("Touch" + i + " : " + Input.GetTouch(i).position + "  : " + Input.GetTouch(i).phase + " : " + Horiz + " : " + Vert);
                }

                // Example: a previous position of (0.2, 0.5) and current axes of (0.3, 0.4) give a
                // delta of (0.1, -0.1). TouchTime is the number of seconds since the gesture
                // began.
                Touch.TouchPosition = new Vector2(Horiz, Vert);
                Touch.TouchPositionDelta = Touch.TouchPosition - prevTouchPosition;
                prevTouchPosition = Touch.TouchPosition;

                Touch.TouchTime = Time.time - startTouchTime;

                startTouch = false;
                return;
            }
        }

        // Reached when there is no touch or the first touch has ended. It clears Touch and arms
        // the start of the next gesture.
        Touch = null;
        startTouch = true;
    }



    void InvokeEvents()
    {
        InvokeEvent(Buttons.Menu);
        InvokeEvent(Buttons.Pause_Play);
        InvokeEvent(Buttons.TouchButton);
    }

    void InvokeEvent(Buttons button)
    {
        if (GetButton(button))
            OnButtonClick(button);
    }


    IEnumerator RefreshSettings()
    {
        for (int i = 100; i > 0; i--)
        {
            yield return new WaitForSeconds(1);
        }
    }

    //getters
    public bool GetButton(Buttons button)
    {

        switch (button)
        {
            case Buttons.Menu:
                {
                    return buttonsValue.menu;
                }
            case Buttons.Pause_Play:
                {
                    return buttonsValue.pause_Play;
                }
            case Buttons.TouchButton:
                {
                    return buttonsValue.touchButton;
                }
        }

        // Any other enum value reads as not pressed.
        return false;


    }

    /// <summary>
    /// The Simulate methods raise the event directly, skipping blockInput and buttonsValue, so
    /// GetButton never sees these presses.
    /// </summary>
    public void SimulateTouchButton()
    {
        OnButtonClick(AppleRemoteController.Buttons.TouchButton);
    }

    public void SimulatePauseButton()
    {
        OnButtonClick(AppleRemoteController.Buttons.Pause_Play);
    }

    public void SimulateMenuButton()
    {
        OnButtonClick(AppleRemoteController.Buttons.Menu);
    }


    public class TouchInfo
    {
        public Vector2 TouchPosition = Vector2.zero;
        public Vector2 TouchPositionDelta = Vector2.zero;
        public float TouchTime;
        public Vector2 TouchStartPosition { get; set; }
        public float TouchSpeed
        {
            // On a gesture's first frame, both the delta and TouchTime are zero, so float
            // arithmetic gives NaN here.
            get { return TouchPositionDelta.magnitude / TouchTime; }
        }
        public int TouchID;
    }

    public enum Buttons { Menu, Pause_Play, TouchButton };
    private struct ButtonsValue
    {
        public bool menu;
        public bool pause_Play;
        public bool touchButton;
    }
}
