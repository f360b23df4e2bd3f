/*
 * Fades a list of UI messages in and then out, one after another, and then asks for the main menu
 * scene. Start tints each message object and its direct children with startColor. After
 * initialWaitTime, each Update calls AnimateMessage for the current index. AnimateMessage advances
 * p, maps it through speedCurve, and has SetColors lerp between startColor and endColor. At the
 * end of each fade it either reverses the message or moves on to the next one. Once the index
 * passes the last message, or skipAllSplashScreen is set, Update calls the levels manager to load
 * the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class SplashScreenManager : MonoBehaviour {

    [Header("Messages")]
    public GameObject[] messageObjects;
    public bool[] messagesToSkipOnConsole;

    [Header("Colors")]
    public Color startColor;
    public Color endColor;
    public Color backgroundColor;

    [Header("Timings")]
    [Range(0f, 5f)] public float initialWaitTime = 1f;
    [Range(0.5f, 1.5f)] public float speed;
    public AnimationCurve speedCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    [Header("Skip")]
    public bool isSkippable;
    public enum SplashScreenSkipType { None, SkipWholeScreen, SkipCurrentMessage }
    public SplashScreenSkipType skipMethod;

    /// <summary>
    /// Index of the message being animated. Once it reaches messageObjects.Length the sequence is
    /// over and Update requests the main menu scene.
    /// </summary>
    private int currentMessageIndex;
    /// <summary>
    /// False while the current message fades from startColor toward endColor, true while it fades
    /// back. AnimateMessage flips it at each end of a fade.
    /// </summary>
    private bool currentlyInReverse;
    private bool allMessagesSeen;
    private bool skipAllSplashScreen;
    private bool finish;
    /// <summary>
    /// Copied in Start so the faster skip speed can be undone. AnimateMessage restores it when a
    /// message finishes.
    /// </summary>
    private float originalSpeed;
    /// <summary>
    /// Progress through the current fade, from 0 to 1. With speed 1 at 60 frames per second it
    /// grows by about 0.017 a frame, so each fade lasts about one second.
    /// </summary>
    private float p;
    private float timer;
    /// <summary>
    /// Copied in Start so an endColor captured by a skip press can be undone when the message
    /// finishes.
    /// </summary>
    private Color originalEndColor;

    // Use this for initialization
    void Start () {
        Cursor.visible = false; 
        Camera.main.backgroundColor = backgroundColor;

        p = 0f;
        timer = 0f;
        originalEndColor = endColor;
        originalSpeed = speed;

        //Set all colors
        for (int i = 0; i < messageObjects.Length; i++) {
            Text textMessage;
            Image imageMessage;

            //Message not component of panel bur is the root component
            if (textMessage = messageObjects[i].GetComponent<Text>()) {
                textMessage.color = startColor;
            } else if (imageMessage = messageObjects[i].GetComponent<Image>()) {
                imageMessage.color = startColor;
            }

            //Alternative: message is in panel
            int totalChildren = messageObjects[i].transform.childCount;
            for (int j = 0; j < totalChildren; j++) {
                Transform messageObjectChild = messageObjects[i].transform.GetChild(j);

                if (textMessage = messageObjectChild.GetComponent<Text>()) {
                    textMessage.color = startColor;
                } else if (imageMessage = messageObjectChild.GetComponent<Image>()) {
                    imageMessage.color = startColor;
                }
            }
        }
    }
	
    void Update () {
        // Nothing animates until initialWaitTime seconds have built up. The timer is never reset,
        // so the wait happens once.
        if (timer < initialWaitTime) {
            timer += Time.deltaTime;
            return;
        }

        isSkippable = false;
        var keyDown = false;

        if (isSkippable) {
            if (currentMessageIndex < messageObjects.Length || currentMessageIndex < messagesToSkipOnConsole.Length) {
                if (man.inputManager.GetRunButtonDown() || man.inputManager.GetJumpButtonDown() || man.inputManager.GetActionButtonDown() || man.inputManager.GetPauseButtonDown() || man.inputManager.GetMenuOKButtonDown() || man.inputManager.GetCancelButtonDown()) {
                    keyDown = true;
                }

                switch (skipMethod) {

                    //Skip publisher message
                    case SplashScreenSkipType.SkipWholeScreen:
                        if (keyDown) {
                            skipAllSplashScreen = true;
                        }
                        break;

                    //Skip current message only
                    case SplashScreenSkipType.SkipCurrentMessage:
                        if (keyDown) {
                            // A skip press quadruples the fade rate, so the rest of the fade takes
                            // a quarter of the time.
                            speed = originalSpeed * 4f;

                            // If the message is still fading in, the fade-out restarts from p = 0
                            // with endColor set to the color shown now, so it fades out from there
                            // instead of jumping. A press during the fade-out only speeds it up.
                            if (!currentlyInReverse) {
                                p = 0f;
                                Text textMessage;
                                Image imageMessage;

                                //Message not component of panel bur is the root component
                                if (textMessage = messageObjects[currentMessageIndex].GetComponent<Text>()) {
                                    endColor = textMessage.color;
                                } else if (imageMessage = messageObjects[currentMessageIndex].GetComponent<Image>()) {
                                    endColor = imageMessage.color;
                                }
                                //Alternative: message is in panel
                                else if (messageObjects[currentMessageIndex].transform.childCount > 0) { 
                                    if (textMessage = messageObjects[currentMessageIndex].transform.GetChild(0).GetComponent<Text>()) {
                                        endColor = textMessage.color;
                                    } else if (imageMessage = messageObjects[currentMessageIndex].transform.GetChild(0).GetComponent<Image>()) {
                                        endColor = imageMessage.color;
                                    }

                                }

                                currentlyInReverse = true;
                            }
                            keyDown = false;
                        }
                        break;

                    default:
                        break;
                }
            } 
        }

        if (currentMessageIndex < messageObjects.Length) {
            AnimateMessage(currentMessageIndex, currentlyInReverse);
            allMessagesSeen = false;
        } else {
            allMessagesSeen = true;
        }

        if (allMessagesSeen || skipAllSplashScreen) {
            man.levelsManager.UnloadActiveSceneAndLoadScene((int)LevelsManager.SceneNames.MainMenu, man.levelsManager.GetActiveSceneIndex(), false, false);
        }
    }

    private void AnimateMessage(int index, bool reverse) {
        GameObject obj = messageObjects[index];

        // In reverse the curve is read from 1 down to 0, so the same speedCurve drives the fade-in
        // and a mirrored fade-out.
        float reverser = p;
        if (reverse) {
            reverser = (1 - p);
        }

        float val = speedCurve.Evaluate(reverser);

        //Set color for this item and all of its children (if it has any)
        SetColors(obj, val);

        p += speed * Time.deltaTime;

        // When p passes 1 it is clamped and finish is set. The next frame still draws the end
        // color, then resets p to 0 and either starts the fade-out or, after a fade-out, moves to
        // the next message. So each message gets two fades, with one held frame at each turn.
        if (p >= 1f && !finish) {
            p = 1f;
            finish = true;
        } else if (finish) {
            p = 0;
            finish = false;

            if (currentlyInReverse) {
                currentlyInReverse = false;
                currentMessageIndex++;
                speed = originalSpeed;
                endColor = originalEndColor;
                // Leaves the finished message exactly at startColor, whatever speedCurve returns
                // at 0.
                SetColors(obj, 0f);
            } else {
                currentlyInReverse = true;
            }
        }
    }

    void SetColors(GameObject obj, float val) {
        Text textMessage;
        Image imageMessage;

        //Message not component of panel bur is the root component
        if (textMessage = obj.GetComponent<Text>()) {
            // Color.Lerp clamps val to the range 0 to 1, so curve values outside it stop at
            // startColor or endColor.
            textMessage.color = Color.Lerp(startColor, endColor, val);
        } else if (imageMessage = obj.GetComponent<Image>()) {
            imageMessage.color = Color.Lerp(startColor, endColor, val);
        }

        //Alternative: message is in panel
        int totalChildren = obj.transform.childCount;
        for (int i = 0; i < totalChildren; i++) {
            Transform messageObjectChild = obj.transform.GetChild(i);

            if (textMessage = messageObjectChild.GetComponent<Text>()) {
                textMessage.color = Color.Lerp(startColor, endColor, val);
            } else if (imageMessage = messageObjectChild.GetComponent<Image>()) {
                imageMessage.color = Color.Lerp(startColor, endColor, val);
            }
        }
    }
}
