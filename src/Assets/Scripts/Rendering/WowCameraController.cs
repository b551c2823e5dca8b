/*
 * Shows a temporary overlay with a camera attached near a chosen player, then hides it on a timer.
 * ShowWOW turns on the UI, plays its animation forward and moves the render camera under the
 * target's parent, or under the target if it has none. It then starts a coroutine chain: after
 * ShowTimes the animation plays backward, and after FadeTimes everything is turned off and the
 * camera returns to this object. IsActive blocks a new show until that hide step has run. Start
 * registers the static Instance and loads a background texture chosen by map series and colour
 * scheme.
 */
using UnityEngine;
using System.Collections;
using LorvaTo.Ragerun;


public class WowCameraController : MonoBehaviour
{
    public static WowCameraController Instance;
    public bool IsActive { get; private set; }
    private Vector3 initPosition;
    private GameObject targetPlayer;
    public GameObject WowUIRender;
    public GameObject CameraWOWPlayerRender;
	public WOWAnimation WowUIAnim;
    public float ShowTimes = 5;
    public float FadeTimes = 0.5f;

	public Renderer WowQuad;

    void Start()
	{
        Instance = this;
        // The hide coroutine puts the render camera back at this world position.
        initPosition = this.transform.position;
        IsActive = false;
        CameraWOWPlayerRender.SetActive(false);

		SetWOWTexture(WowQuad);
	}

	void SetWOWTexture(Renderer _wowrender){

		string _resBundleName = "_WOWBK";
		// For example, map series 2 with scheme 1 gives "WOW_BK2_1".
		string assetName = string.Format("WOW_BK{0}_{1}",Global.CurrentMapSeries,MapColorSchemeConfig.Instance.MapBGScheme);
		_wowrender.material.mainTexture = ResourceLoader.LoadObject(_resBundleName, assetName) as Texture;
	}

    void OnDestroy() { Instance = null; }

    public void ShowWOW(GameObject _target)
    {
        // The call is ignored while a show is running or when the render camera object is missing.
        if (IsActive == false && CameraWOWPlayerRender)
        {
            IsActive = true;
            WowUIRender.gameObject.SetActive(true);
            transform.localRotation = Quaternion.identity;

			WowUIAnim.PlayAnimForward();

            targetPlayer = _target;
            CameraWOWPlayerRender.SetActive(true);
			if (targetPlayer.transform.parent != null){
				CameraWOWPlayerRender.transform.parent = _target.transform.parent.transform;
			}else
			{
				CameraWOWPlayerRender.transform.parent = _target.transform;
			}


            // This is local to the new parent: one unit down and ten units back.
            CameraWOWPlayerRender.transform.localPosition = new Vector3(0, -1, -10);

            // With the defaults, the overlay stays up for 5 s and then fades for 0.5 s.
            StartCoroutine(DelayTimeAndFade(ShowTimes,FadeTimes));
        }
    }

    public IEnumerator DelayTimeAndFade(float showTime,float fadeTime)
	{
		yield return new WaitForSeconds(showTime);
		WowUIAnim.PlayAnimBackward();
		StartCoroutine(HideWOWWithDelayTime(fadeTime));
	}

    public IEnumerator HideWOWWithDelayTime(float _time){
        yield return new WaitForSeconds(_time);
        WowUIRender.gameObject.SetActive(false);
        WowUIRender.transform.localScale = Vector3.one;
        if (CameraWOWPlayerRender != null)
        {
            // The camera is reparented back here so that it stops following the player once
            // hidden.
            CameraWOWPlayerRender.transform.parent = this.transform;
            CameraWOWPlayerRender.transform.position = initPosition;
            CameraWOWPlayerRender.SetActive(false);
        }
        // IsActive is only cleared here, so ShowWOW works again only after a hide has finished.
        IsActive = false;
    }

    public void HideWOWImmediate()
	{
		StartCoroutine(HideWOWWithDelayTime(0));
	}


}
