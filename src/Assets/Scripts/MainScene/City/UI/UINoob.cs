/*
 * Runs the scripted tutorial race. UINoobManager gathers its UINoobNode children in ID order and
 * hides them. Each time the local player's x position reaches the next trigger point, it freezes
 * time and opens the next node. The manager also owns the spotlight mask, the exit window with its
 * resume countdown, and the one-shot jump callback, and it turns first-game help off when it ends.
 * The smaller behaviours hand out a rocket and reposition the other player, destroy an object
 * after a real-time delay, and leave a trail of clones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LorvaTo.Server.Shared;
using LorvaTo.Ragerun;

namespace UI
{
    public class UINoobBox : MonoManager
    {
        public Transform Point;
        void OnTriggerEnter(Collider _c)
        {
            // The PlayerController is searched for on the collider's object and then its
            // ancestors.
            PlayerController _player = NGUITools.FindInParents<PlayerController>(_c.gameObject);
            _player.Pickup(PropsType.Rocket);
			GameObject[] aa = GameObject.FindGameObjectsWithTag("Player");
			string my = GameManager.Instance.MyPlayer.gameObject.name;
			if(_player.name.Equals(my))
			{
				// Of the Player-tagged objects, aa[0] is moved unless it is the local player, in
				// which case aa[1] is moved; this expects at least two tagged objects.
				if(!aa[0].name.Equals(my))
				{
					aa[0].transform.position = Point.position;
				}
				else
				{
					aa[1].transform.position = Point.position;
				}
            }
		}
    }
}
//保险，嘿嘿
public class UINoobDelete : MonoBehaviour
{
    private float StartTime;
    public float DeleteTime = 1;

    void Start()
    {
        StartTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        // Real time is measured, so the object still goes away after DeleteTime seconds (default
        // 1) while the tutorial holds Time.timeScale at 0.
        if (Time.realtimeSinceStartup - StartTime >= DeleteTime)
        {
            Destroy(this.gameObject);
        }
    }
}
namespace UI
{
    public class UINoobLocus : MonoManager
    {
        public GameObject goMode;
        /// <summary>
        /// Every clone made by Update is kept here so OnEnd can destroy them together.
        /// </summary>
        List<GameObject> ListGO = new List<GameObject>();
        public void OnEnd()
        {
            for (int i = 0; i < ListGO.Count; i++)
            {
                Destroy(ListGO[i]);
            }
            // Spawning carries on after OnEnd because canCreat stays true; only the clones made so
            // far are removed.
            ListGO = new List<GameObject>();
        }

        private float startTime;
        private bool canCreat;
        protected override void fcStart()
        {
            base.fcStart();
            canCreat = true;
            startTime = Time.realtimeSinceStartup;
        }

        void Update()
        {
            if (!canCreat)
            {
                return;
            }
            // The 0.05 s spacing is in real time, so clones keep appearing while time is frozen.
            if (Time.realtimeSinceStartup - startTime < 0.05f)
            {
                return;
            }
            startTime = Time.realtimeSinceStartup;
            GameObject _obj = Instantiate(goMode) as GameObject;
            // Clones become siblings at this object's current world position, so moving this
            // object leaves a trail behind it.
            _obj.transform.parent = pTransform.parent;

            _obj.transform.position = pTransform.position;
            _obj.transform.localScale = Vector3.one;
            // Activating explicitly lets the goMode template stay inactive in the scene.
            _obj.SetActive(true);
            ListGO.Add(_obj);
        }
    }
    public class UINoobManager : MonoManager
    {
        public static UINoobManager Instance;
        /// <summary>
        /// Backed by GameSettings: reading reports whether first-game help is still on, and
        /// assigning any value turns it off.
        /// </summary>
        public static bool IsNoob
        {
            set
            {
                GameSettings.SetFirstGameHelpOff();
            }
            get
            {
                return GameSettings.IsFirstGameHelpOn();
            }
        }

        /// <summary>
        /// Size of the ID-indexed buffer in fcInit, so node IDs must fall in 0 to 99.
        /// </summary>
        const int NoobCount = 100;
        public bool UseSelfJump;

        [HideInInspector]
        public Transform Target;
        [HideInInspector]
        public Camera MainCamera;
        public Camera uiCamera;
        public GameObject goExitWindow;
        public GameObject goButtonCircle;
        public UILabel uilTime;
        public NoobButton uiJumpTouch;
        public NoobButton uiItemTouch;
        public UICallBack uiEndNoob;
        UINoobNode[] TemArray = null;
        public UITexture uitMask;
        public GameObject goJumpButton;
        [HideInInspector]
        public List<Transform> TriggetPoint = new List<Transform>();

        List<UINoobNode> ChildList = new List<UINoobNode>(); 
        /// <summary>
        /// 相对应的指定用指令处理，NextNoob调用本函数。
        /// </summary>
        public void fcNext()
        {
			// Ends the tutorial once noob mode is off or no nodes remain, so a call after the last
			// node finishes the session instead of reading an empty list.
			if(fcCheckEnd(true))
			{
				return;
			}
            UINoobNode _node = ChildList[0];
            ChildList.RemoveAt(0);
            // Time stays frozen until the opened node's fcTouch sets timeScale back to 1.
            Time.timeScale = 0;
			_node.fcOpen();
        }

        public void fcExitGame()
        {
            SceneManager.GotoStart();
        }
        
        public void fcContinue()
        {
            // The window closes at once, but play resumes only when the countdown finishes.
            StartCoroutine(fcCountdown());
            goExitWindow.SetActive(false);
        }

        /// <summary>
        /// 将世界坐标转换到相对应的UI平面
        /// </summary>
        /// <param name="_pos"></param>
        /// <returns></returns>
        public Vector3 GetUIPosFromWorldPos(Vector3 _pos)
        {
            if (MainCamera == null)
            {
                return _pos;
            }
            // The point goes to screen space through the match camera and back out through the UI
            // camera, so a UI widget placed there overlays the world point.
            _pos = MainCamera.WorldToScreenPoint(_pos);
            _pos = uiCamera.ScreenToWorldPoint(_pos);
            return _pos;
        }

        /// <summary>
        /// 打开遮罩
        /// </summary>
        /// <param name="_center">中心点</param>
        /// <param name="_centerRadius">透光半径</param>
        public void OpenMask(Transform _center, int _centerRadius)
        {
            uitMask.enabled = true;
            uitMask.transform.position = GetUIPosFromWorldPos(_center.position);
            // The value is used as the full width and height, not a half-size: 200 gives a 200 by
            // 200 mask.
            uitMask.width = _centerRadius;
            uitMask.height = _centerRadius;
        }

        /// <summary>
        /// 关闭遮罩
        /// </summary>
        public void CloseMask()
        {
            uitMask.enabled = false;
        }

        /// <summary>
        /// UI初始化
        /// </summary>
        protected override void fcAwake()
        {
            // Outside a noob game the manager removes itself before Instance is ever set.
            if (!Global.IsNoobGame)
            {
                Destroy(this.gameObject);
                return;
            }
            base.fcAwake();
            uiEndNoob = new UICallBack(fcEnd);
            // Setup waits a frame in fcInit; Update stays idle until then because TriggetPoint is
            // empty.
            StartCoroutine(fcInit());
            //关闭自动赛的开启
            GameManager.Instance.IsNewbie = true;
        }

        protected override void fcOnDestroy()
        {
            fcEnd();
            Instance = null;
            base.fcOnDestroy();
        }

        void Update()
        {
            if (!UIGetMatchObject.Instance)
            {
                return;
            }
            if (!GameManager.Instance.MyPlayer)
            {
                return;
            }
            if (!Target)
            {
                Target = GameManager.Instance.MyPlayer.transform;
            }
            // The camera is assigned in one frame and triggers are checked from the next frame
            // onward.
            if (!MainCamera)
            {
                MainCamera = UIGetMatchObject.Instance.MatchCamera;
                return;
            }
            if (Target && TriggetPoint.Count > 0)
            {
                Transform _t = TriggetPoint[0];
                if (!_t)
                {
                    TriggetPoint.RemoveAt(0);
                    return;
                }
                Vector3 _position = Target.position;
                Vector3 _trigPosition = _t.position;
                // Progress is measured on x alone, one point per frame: a player at x 12.5 passing
                // a trigger at x 12 opens the next node.
                if (_position.x >= _trigPosition.x)
                {
                    fcNext();
                    TriggetPoint.RemoveAt(0);
                }
            }
        }

        public void fcExit()
        {
            goExitWindow.SetActive(true);
            uilTime.enabled = false;
            Time.timeScale = 0;
        }

        public void fcJump()
        {
            // uiJumpTouch fires once and is cleared, so only the first jump after a node opens
            // reports to it; the jump itself always happens.
            if (uiJumpTouch != null)
            {
                uiJumpTouch();
                uiJumpTouch = null;
            }
            GameManager.Instance.MyPlayer.DoJump();
        }

        System.Collections.IEnumerator fcCountdown()
        {
            uilTime.enabled = true;
            // Shows 3, 2, 1, 0 in one-second real-time steps, which still advance while timeScale
            // is 0, then hides the label and restores time.
            int i = 3;
            float _t = Time.realtimeSinceStartup;
            uilTime.text = i.ToString();

            while (i > 0)
            {
                yield return null;
                if (Time.realtimeSinceStartup - _t >= 1)
                {
                    _t = Time.realtimeSinceStartup;
                    i--;
                    uilTime.text = i.ToString();
                }
            }

            uilTime.enabled = false;
            Time.timeScale = 1;
        }

        System.Collections.IEnumerator fcInit()
        {
            yield return new WaitForEndOfFrame();
            if (fcCheckEnd())
            {
                Destroy(this.gameObject);
                yield break;
            }
            // A second manager destroys itself and the first keeps Instance.
            if (UINoobManager.Instance)
            {
                Destroy(this.gameObject);
                yield break;
            }
			goJumpButton.SetActive(false);
            TemArray = new UINoobNode[NoobCount];
            Instance = this;
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform _t = transform.GetChild(i);
                UINoobNode _node = _t.GetComponent<UINoobNode>();
                if (!_node)
                {
                    continue;
                }
                // Children are slotted by ID: a repeated ID replaces the earlier node, and an ID
                // outside 0 to 99 throws.
                TemArray[_node.ID] = _node;
            }

            // Walking the buffer in index order sorts the nodes and skips gaps: IDs 5, 2 and 9
            // become 2, 5 and 9.
            for (int i = 0; i < TemArray.Length; i++)
            {
                if (!TemArray[i])
                {
                    continue;
                }
                ChildList.Add(TemArray[i]);
                if (TemArray[i].transform.childCount > 0)
                {
                    // A node with any child adds its child named Trigger; if there is none, the
                    // null entry is later dropped by Update without opening anything.
                    TriggetPoint.Add(TemArray[i].transform.FindChild("Trigger"));
                }
                TemArray[i].fcSetActive(false);
            }

            if (!uiCamera)
            {
                uiCamera = NGUITools.FindInParents<Camera>(transform);
            }
        }
		
		bool fcCheckEnd()
		{
			if(!Global.IsNoobGame)
			{
				fcEnd();
				return true;
			}
			return false;
		}
		
		bool fcCheckEnd(bool _start)
		{
			if(!Global.IsNoobGame || ChildList.Count <= 0)
			{
				fcEnd();
				return true;
			}
			return false;
		}

        /// <summary>
        /// Matches the UICallBack signature so uiEndNoob can end the tutorial.
        /// </summary>
        void fcEnd(object[] _o)
        {
            fcEnd();
        }

        /// <summary>
        /// Restores time, switches help off, destroys every child (nodes and mask included), then
        /// removes only this component, not its GameObject.
        /// </summary>
        void fcEnd()
        {
            Time.timeScale = 1;
            IsNoob = false;
            for (int i = 0; i < pTransform.childCount; i++)
            {
                Destroy(pTransform.GetChild(i).gameObject);
            }
            Destroy(this);
        }
    }
}
