/*
 * A walking character the player can tap to pick. Update runs a three-state machine. In walk it
 * moves sideways and checks for taps, in EnterTheDoor it heads for TargetPos, and wait does
 * nothing. On arrival it swaps to the back-walk armature, opens the door after 1 second, stores
 * RoleName in GameData and loads the level-select scene after 2 seconds. GameData.IsSelectPlayer
 * is shared by every character, so the first tap locks out the rest.
 */
using DG.Tweening;
using DragonBones;
using UnityEngine;

public class EntrancePlayeCtrl : MonoBehaviour
{
    // 点击角色按下范围
    public GameObject objTouch;
    // 移动速度 
    public float speed = 3.0f;
    // 角色名字
    public string RoleName;
    // 人物动画
    public UnityArmatureComponent WalkAnim;
    // 进门动画
    public UnityArmatureComponent WalkBack;
    // 门
    private UnityArmatureComponent _doorBone;
    //入场角色枚举
    enum CustumerState
    {
        walk,
        EnterTheDoor,
        wait,
    }
    //当前顾客状态
    private CustumerState custumerState;
    //目标位置
    Vector3 TargetPos = new Vector3(2.2f, -4.8f, 0f);

    void Start()
    {
        WalkBack.gameObject.SetActive(false);
        WalkBack.AddEventListener(EventObject.COMPLETE, FinishedAnimation);

        // GameObject.Find returns null when no active object has this name, and Start would then
        // throw here.
        _doorBone = GameObject.Find("门").GetComponent<UnityArmatureComponent>();

        //读取玩家金币数量
        if (PlayerPrefs.HasKey("Gold"))
            SingletonNormal<GameData>.Instance.Gold = PlayerPrefs.GetInt("Gold");
    }

    void Update()
    {
        // A tap on any character sets this flag. Each character then disables its own touch
        // collider, so the raycast below can no longer select it.
        if(SingletonNormal<GameData>.Instance.IsSelectPlayer)
        {
            objTouch.gameObject.GetComponent<PolygonCollider2D>().enabled = false;
        }

        switch (custumerState)
        {
            case CustumerState.walk:
                UpdateWalk();
                break;
            case CustumerState.EnterTheDoor:
                UpdateGotoMiddle();
                break;
            case CustumerState.wait:
                break;
            default:
                break;
        }
    }

    void UpdateWalk()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

            if (hit)
            {
                // Counts only when the first collider hit is this character's own touch area.
                if (hit.collider.gameObject == objTouch.gameObject)
                {
                    Debug.Log("点中" + this.gameObject.name);
                    SingletonNormal<GameData>.Instance.IsSelectPlayer = true;
                    custumerState = CustumerState.EnterTheDoor;

                    Debug.Log("点中角色音效");
                    Singleton<AudioManager>.Instance.PlayEffect("点中角色");
                }
            }
        }
        else
        {
            // 向左走
            if (gameObject.GetComponent<Transform>().localScale.x > 0)
            {
                transform.Translate(Vector3.left * speed * Time.deltaTime);
            }
            // 想右走
            else
            {
                transform.Translate(Vector3.right * speed * Time.deltaTime);
            }
        }

    }
    void UpdateGotoMiddle()
    {
        Vector2 currentPosition = transform.position;
        // These two checks turn the sprite toward the target: scale 1 faces left and -1 faces
        // right. At exactly TargetPos.x both checks run, and the result is -1.
        if (currentPosition.x >= TargetPos.x)
        {
            if (transform.localScale.x < 0)
            {
                transform.localScale = new Vector3(1, 1, 1);
            }
        }
        if (currentPosition.x <= TargetPos.x)
        {
            if (transform.localScale.x > 0)
            {
                transform.localScale = new Vector3(-1, 1, 1);
            }
        }

        // The speed here is fixed at 6 units per second rather than the speed field, so at 60 fps
        // each step is 0.1.
        Vector2 nextPos = Vector2.MoveTowards(currentPosition, TargetPos, Time.deltaTime * 6);
        transform.position = nextPos;

        // Arrival means this frame's step was tiny. At 60 fps the frame that lands on the target
        // can still move up to 0.1, so the state changes on the next frame, when the step is 0.
        // Setting TargetPos restores the z that the Vector2 step dropped.
        if ((currentPosition - nextPos).magnitude <= 0.01f)
        {
            this.transform.position = TargetPos;
            custumerState = CustumerState.wait;
            Debug.Log("播放进入动画");

            WalkAnim.gameObject.SetActive(false);
            WalkBack.gameObject.SetActive(true);
            WalkBack.animation.Play("Walk",1);

            WalkBack.transform.position += Vector3.up * 2;

            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1f, () => 
            {
                _doorBone.animation.Play("OpenClose", 1);
            });

            // 记录玩家角色名字
            SingletonNormal<GameData>.Instance.PlayerName = RoleName;

            //跳场景
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2f, () =>
            {
                Debug.Log("进入关卡选择场景");
                SingletonNormal<SceneMgr>.Instance.LoadNextScene("关卡选择");
            });
        }
    }


    // 动画结束处理
    void FinishedAnimation(string type, EventObject eventObject)
    {
        switch (type)
        {
            case EventObject.COMPLETE:
                {
                    // Only the Walk clip's completion hides the back view. WalkAnim is already
                    // off, so the character then disappears.
                    if (eventObject.animationState.name == "Walk")
                    {
                        WalkBack.gameObject.SetActive(false);
                    }
                }
                break;
            default:
                break;
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // A character that walks on without being tapped is removed when it reaches a trigger
        // tagged Wall.
        if (collision.tag == "Wall")
        {
            Destroy(this.gameObject);
        }
    }

}
