/*
 * Turns touch swipes, one-finger drags, arrow keys, the space bar and named listener events into
 * movement and skill commands for the runner on the same object. Update picks which touch to
 * follow and fires at most one swipe per touch. It then treats mouse-button drags as positional
 * moves and finally reads keys. Most paths end in ControlInput, which applies tutorial and pause
 * blocks and mirrors left and right for an inverted camera. Start must run first, since it sets
 * the swipe threshold, caches the runner and registers for listener events.
 */
using UnityEngine;
using ElsarixFramework;

public class TomInGameInputManager : MonoBehaviour, IListener
{
    public enum InputType
    {
        Left,
        Right,
        Up,
        Down,
        UseSkill,
        Move,
    }

    void Start()
    {
        // Screen.dpi reports 0 when unknown, so 200 is used instead; with the default minSwipeInch
        // of 0.1 that gives a 20-pixel swipe threshold.
        float defaultDpi = 200f;

        if (Screen.dpi != 0f)
        {
            defaultDpi = Screen.dpi;
        }

        minSwipeDistancePixels = minSwipeInch * defaultDpi;


        runner = GetComponent<TomRunnerController>();
        MonoSingleton<ListenerManager>.instance.AddListener(this);
    }

    /// <summary>
    /// Direction events go to ControlInput with the listener flag set, so they skip the tutorial
    /// block and are not broadcast again; any other event name is ignored yet still answered with
    /// true.
    /// </summary>
    bool IListener.HandleEvent(string eventName, object data)
    {
        if (eventName == "RunnerRight")
        {
            ControlInput(InputType.Right, true);
        }
        else if (eventName == "RunnerLeft")
        {
            ControlInput(InputType.Left, true);
        }
        else if (eventName == "RunnerUp")
        {
            ControlInput(InputType.Up, true);
        }
        else if (eventName == "RunnerDown")
        {
            ControlInput(InputType.Down, true);
        }

        return true;
    }

    void Update()
    {
        if (InGameManager.Instance.isPlaying == false)
            return;

        if (Input.touchCount > 0)
        {
            // In buddy mode the first touch right of x = 150 pixels is followed; if none
            // qualifies, Update returns before mouse and keyboard handling.
            if (StageInGame.IsBuddy())
            {
                m_touchIndex = -1;
                for (int i = 0; i < Input.touchCount; ++i)
                {
                    if (Input.touches[i].position.x > 150)
                    {
                        m_touchIndex = i;
                        break;
                    }
                }

                if (m_touchIndex == -1)
                    return;
            }
            else
            {
                if (Input.touchCount > 1)
                    m_touchIndex = 1;
                else
                    m_touchIndex = 0;
            }

            Touch touch = Input.touches[m_touchIndex];
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    m_touching = true;
                    touchStartPos = touch.position;
                    swiped = false;
                    break;

                // On release, a touch that is still armed is tested once more, so a quick flick
                // that never reported Moved still counts; the runner is stopped either way.
                case TouchPhase.Ended:
                    if (m_touching)
                        TestForSwipeGesture(touch);

                    runner.StopMove();
                    break;

                case TouchPhase.Stationary:
                case TouchPhase.Moved:
                    if (m_touching)
                    {
                        // Disarming after a successful swipe limits each touch to one direction
                        // command, however long the finger keeps moving.
                        if (TestForSwipeGesture(touch))
                            m_touching = false;
                    }
                    break;

                case TouchPhase.Canceled:
                    m_touching = false;
                    break;
            }
        }

        bool IsSingleMultiTouch = Input.touchCount == 1;

        if (Timer.IsPause())
            return;

        // m_touchIndex keeps its value across frames, so after a buddy frame with no qualifying
        // touch it stays -1, and mouse and keyboard handling stay off until a later touch sets it.
        if (m_touchIndex == -1)
            return;

        // The chosen touch index doubles as the mouse button index; drag movement below runs only
        // while exactly one touch is present.
        if (Input.GetMouseButtonDown(m_touchIndex))
        {
            m_dragging = true;
            prevDragPos = Input.mousePosition;
            swiped = false;
        }
        else if (Input.GetMouseButton(m_touchIndex) && IsSingleMultiTouch)
        {
            if (m_dragging == true)
            {
                // Both points are projected onto the character plane and expressed in camera
                // space, so the difference is this frame's drag in world units along the camera's
                // own axes.
                Vector3 mouseMove = GetPlatformPosFromScreenPos(Input.mousePosition) - GetPlatformPosFromScreenPos(prevDragPos);

                float moveFactor = 2;
                mouseMove.x *= 1 + (TomInGameCamera.m_battleCameraFollowingFactor * moveFactor); // workaround for wobbling camera body
                    ControlInput(InputType.Move, false, mouseMove);
                    prevDragPos = Input.mousePosition;
            }
        }
        else
        {
            if (m_dragging == true)
            {
                runner.StopMove();
            }
            m_dragging = false;
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            ControlInput(InputType.Left);
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            ControlInput(InputType.Right);
        }
        else if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            ControlInput(InputType.Up);
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            ControlInput(InputType.Down);
        }
        else if (Input.GetKeyDown(KeyCode.Space))
        {
            UseSkill();
        }
    }

    /// <summary>
    /// Casts a ray through the screen point onto a plane facing the camera through the in-game
    /// center, and returns the hit in the camera's local space.
    /// </summary>
    Vector3 GetPlatformPosFromScreenPos(Vector3 screenPos)
    {
        var cam = TomInGameCamera.Instance.m_camera;
        var ray = cam.ScreenPointToRay(screenPos);

        TomInGameManager inGameManager = (TomInGameManager)InGameManager.Instance;
        m_characterPlatformPlane.SetNormalAndPosition(cam.transform.forward, inGameManager.GetInGameCenter());
        float enter;
        m_characterPlatformPlane.Raycast(ray, out enter);
        Vector3 worldPos = ray.GetPoint(enter);


        return cam.transform.InverseTransformPoint(worldPos);
    }

    private Plane m_characterPlatformPlane = new Plane();

    void ControlInput(InputType input, bool isFromListenerEvent = false, Vector3 vec = default(Vector3))
    {
        if (isFromListenerEvent == false)
        {
            // The event goes out before the tutorial check, so listeners see the input even when
            // the tutorial then blocks it.
            MonoSingleton<ListenerManager>.instance.SendDirectEvent("InGameInputEvent", input.ToString());
            if (MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() != null &&
                MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo().IsInGameInputBlocked)
                return;
        }

        // handling general input block	
        if (Timer.IsPause())
            return;

        switch (input)
        {
            case InputType.Left:
                // Left normally passes true to HorMove and Right passes false; an inverted camera
                // swaps them.
                if (TomInGameCamera.Instance.isInverse)
                    runner.HorMove(false);
                else
                    runner.HorMove(true);
                break;

            case InputType.Right:
                if (TomInGameCamera.Instance.isInverse)
                    runner.HorMove(true);
                else
                    runner.HorMove(false);
                break;

            case InputType.Up:
                runner.Up();
                break;

            case InputType.Down:
                runner.Down();
                break;

            case InputType.UseSkill:
                UseSkill();
                break;

            case InputType.Move:
                runner.MoveOffset(vec);
                break;
        }
    }

    void UseSkill()
    {
        SkillManager skillManager = runner.GetComponent<SkillManager>();
        if (skillManager)
        {
            skillManager.Use();
        }
    }



    /// <summary>
    /// Fires one direction command once the touch is farther than the pixel threshold from its
    /// start point, and returns whether it did.
    /// </summary>
    bool TestForSwipeGesture(Touch touch)
    {
        Vector2 posNow = touch.position;

        float swipedDistance = Vector2.Distance(posNow, touchStartPos);
        if (swipedDistance > minSwipeDistancePixels)
        {
            float swipeY = posNow.y - touchStartPos.y;
            float swipeX = posNow.x - touchStartPos.x;

            // Atan2(x, y) puts 0° at up with angles growing clockwise; subtracting 45 and wrapping
            // into 0–360 centres each 90° band on one axis, e.g. straight right 90 → 45 is Right,
            // straight up 0 → 315 is Up.
            float swipeDegree = 180f / Mathf.PI * Mathf.Atan2(swipeX, swipeY);
            swipeDegree = (360 + swipeDegree - 45) % 360;

            if (swipeDegree < 90)
                ControlInput(InputType.Right);
            else if (swipeDegree < 180)
                ControlInput(InputType.Down);
            else if (swipeDegree < 270)
                ControlInput(InputType.Left);
            else ControlInput(InputType.Up);


            swiped = true;

            return true;
        }

        return false;
    }

    private TomRunnerController runner;

    public float minSwipeInch = 0.1f;
    private float minSwipeDistancePixels;

    private bool m_touching = false;
    private bool m_dragging = false;
    private Vector2 touchStartPos;
    private Vector2 prevDragPos;
    private bool swiped = false;
    private int m_touchIndex = 0;
    private int buddytouchIndex = -1;
}
