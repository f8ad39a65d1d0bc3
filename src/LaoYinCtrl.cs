using DG.Tweening;
using DragonBones;
using UnityEngine;

/// <summary>
/// A press-and-wiggle step. After 0.5 s it shows the hint armature playing "upNdown". Pressing on a
/// collider tagged "LaoYin" within Mask starts the touch and hides the hint. While the pointer is
/// held, its horizontal offset from this object moves _goShake when under 0.3. Offsets from 0.1 up
/// to 0.3 build up time. After more than 0.2 s of that, _goMianPi slides away; when it arrives,
/// this component disables itself and broadcasts "FinishOne".
/// </summary>
public class LaoYinCtrl : MonoBehaviour {
    public LayerMask Mask;
    [SerializeField]
    private GameObject _bone;
    [SerializeField]
    private GameObject _goShake;
    [SerializeField]
    private GameObject _goMianPiYin;
    [SerializeField]
    private GameObject _goMianPi;

    private bool _isTouch;
    /// <summary>
    /// Time spent in the wiggle band; it is not reset on release, so several short presses add up.
    /// </summary>
    private float _timer;
    private int _count;
    private Vector3 _prePos;

    // Use this for initialization
    void Start () {
        _bone.SetActive(false);
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.5f, () =>
        {
            _bone.SetActive(true);
            _bone.GetComponent<UnityArmatureComponent>().animation.Play("upNdown", -1);
        });
    }
	
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButtonDown(0))
        {
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 1, Mask);
            if (hit && hit.collider.tag == "LaoYin")
            {
                _isTouch = true;
                _bone.SetActive(false);
            }
        }

        if (_isTouch)
        {
            var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // _goShake follows the offset only within ±0.3, so larger swings leave it at its last
            // spot.
            if (Mathf.Abs(pos.x - transform.position.x) < 0.3f)
            {
                _goShake.transform.localPosition = new Vector3(pos.x - transform.position.x, 0, 0);
            }

            // The dead zone under 0.1 keeps a still pointer from counting as wiggling.
            if (Mathf.Abs(pos.x - transform.position.x) >= 0.1f)
            {
                if (Mathf.Abs(pos.x - transform.position.x) < 0.3f)
                {
                    _timer += Time.deltaTime;
                    if (_timer > 0.2f)
                    {
                        _isTouch = false;
                        _goShake.transform.localPosition = Vector3.zero;
                        _goMianPiYin.SetActive(false);
                        _goMianPi.transform.DOLocalMove(new Vector3(-20, 0, 0), 1.5f).onComplete = OnMoveComplete;
                        // The collider goes off, so further presses cannot hit this object.
                        GetComponent<CircleCollider2D>().enabled = false;
                    }
                    _count++;
                    // Every third in-band frame plays the sound and particles; at 60 fps, passing
                    // 0.2 s takes 13 frames, so this happens about four times.
                    if (_count % 3 == 0)
                    {
                        Singleton<AudioManager>.Instance.PlayEffect("捡起");
                        GetComponentInChildren<ParticleSystem>().Play();
                    }
                }
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            _isTouch = false;
        }
    }

    private void OnMoveComplete()
    {
        _goMianPi.SetActive(false);
        // Disabling itself stops Update, so the finished step cannot run again.
        GetComponent<LaoYinCtrl>().enabled = false;
        MessageCenter.DispatchMessage("FinishOne", null);
    }
}
