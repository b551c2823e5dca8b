/*
 * A single shop detail panel that shows one of four sections (plain text, an entry effect, a gift
 * list or a character skin) under a shared title set by CommontSet. Each Open method activates
 * backRoot and its own section root. CloseDetails hides every section, destroys the spawned effect
 * and cancels the repeating replay. The effect section relies on CreatEffect being invoked
 * repeatedly: the first call spawns the effect, and later calls replay its animation and sound.
 */
using UnityEngine;
using LorvaTo.Ragerun;
using LorvaTo.Server.Configs;

namespace UI
{
	public class UIShopDetail : MonoManager
	{

		#region constant 
		
		#endregion
		
		
		#region singletion
		
		#endregion
		
		
		#region public members
		
		#endregion
		
		
		#region protected members
		
		#endregion
		
		
		#region private members
		[SerializeField]
		private GameObject backRoot = null;
		[SerializeField]
		private UILabel detailName = null;
		[SerializeField]
		private GameObject contentRoot = null;
		[SerializeField]
		private UILabel content = null;
		[SerializeField]
		private GameObject effectRoot = null;
		[SerializeField]
		private Transform effect = null;
		[SerializeField]
		private UILabel effectTimes = null;
		
		/// <summary>
		/// Spawned effect instance. Unity's overloaded equality makes it compare equal to null
		/// after CloseDetails destroys it, so the next effect details view builds a fresh one.
		/// </summary>
		private GameObject effectObject = null;
		private UIAnimationSprite animation = null;
		private string effectObj = null;
		private string audioName=null;
		
		
		[SerializeField]
		private GameObject listRoot = null;
		[SerializeField]
		private GameObject modes = null;
		[SerializeField]
		private UIGrid grid = null;
		[SerializeField]
		private GameObject skinRoot = null;
		[SerializeField]
		private Transform skin = null;
		[SerializeField]
		private UILabel skinTimes = null;
		#endregion
		
		
		#region public methods
		public void OpenContentDetails(string _name,string _content)
		{
			CommontSet (_name);
			contentRoot.SetActive (true);
			content.text = _content;
		}
		
		public void OpenEffectDetails(string _name,string _iconId,string _times)
		{
			effectObj = _iconId;
			effectTimes.text=string.Format(GUIMessages.NounValidityPeriodFormat,_times);
			CommontSet (_name);
			effectRoot.SetActive (true);
			
			
			CreatEffect();
			// Replays the effect every 3 seconds, starting 3 seconds after the immediate first
			// call; CloseDetails stops it through CancelInvoke.
			InvokeRepeating("CreatEffect",3,3);
			
		}
		
		
		private void CreatEffect()
		{
			
			if(effectObject==null)
			{
				effectObject=Instantiate(ResourceLoader.LoadEnterGameEffect(effectObj)) as GameObject;
				animation=effectObject.GetComponent<UIAnimationSprite>();
				if(animation!=null)
				{
					// Kept alive after playing so that later calls can replay it.
					animation.DestroyOnEnd=false;
				}
				effectObject.transform.parent=effect;
				effectObject.transform.localScale=Vector3.one;
				effectObject.transform.localPosition=Vector3.zero;
			}
			else if(animation!=null)
			{
				animation.Play();	
				if(audioName==null)
				{
					// The audio key is "Audio" followed by the icon id, so icon "7" gives
					// "Audio7".
					audioName="Audio"+effectObj;
				}
				
				GlobalAudioPlay.PlayAudio(Config.Systems.GetSystemConfig(audioName));
			}
		}
		
		public void OpenListDetails(string _name,string _re)
		{
			if(string.IsNullOrEmpty(_re))
			{
				return;
			}
			// _re holds entries separated by ';', each a comma-separated field list. After
			// FormatItems, fields 0, 1 and 2 become the row's icon, count and name.
			string[] r1=_re.Split(new char[]{';'});
			if(r1==null||r1.Length==0)
			{
				return;
			}
			listRoot.SetActive (true);
			CommontSet (_name);
			UIPanel panel=grid.gameObject.GetComponent<UIPanel>();
			panel.RePosition();
			// Old rows are removed before new ones are cloned from the modes template, and
			// Reposition lays them out once all are added.
			Global.DestroyChild(grid.transform);
			for(int i=0;i<r1.Length;i++)
			{
				string[] temp=r1[i].Split(new char[]{','});
				temp=UIUtilities.FormatItems(temp);
				GameObject go=Instantiate(modes) as GameObject;
				go.SetActive(true);
				go.transform.parent=grid.transform;
				go.transform.localScale=Vector3.one;
				UIShopDetailItem item=go.GetComponent<UIShopDetailItem>();
				item.OnSetItem(temp[0],temp[1],temp[2]);
			}
			grid.Reposition();
		}
		
		public void OpenBodyDetails(string _name,string _code,string _time)
		{
			CommontSet (_name);
			Global.DestroyChild(skin);
			skinTimes.text=string.Format(GUIMessages.NounValidityPeriodFormat,_time);
			// With no code, or a body that fails to load, the title and time still show but the
			// skin section stays hidden.
			if(string.IsNullOrEmpty(_code))
			{
				return;
			}
			
			Object clientSkin=ResourceLoader.LoadBody(_code);
			
			if(clientSkin==null)
			{
				return;
			}
			skinRoot.SetActive(true);
			
			GameObject go=Instantiate(clientSkin) as GameObject;
			
			go.transform.parent=skin;
			go.transform.localScale=new Vector3(25,25,25);
			go.transform.localPosition=Vector3.zero;
			
			PlayerSpineAnimator animator= go.GetComponent<PlayerSpineAnimator>();
			if(animator!=null)
			{
				animator.StartAutoAnimation();
			}
			
			
		}
		
		public void CloseDetails()
		{
			if(effectObject!=null)
			{
				Destroy(effectObject);
			}
			
			skinRoot.SetActive (false);
			listRoot.SetActive (false);
			effectRoot.SetActive (false);
			contentRoot.SetActive (false);
			backRoot.SetActive (false);
			
			CancelInvoke();
		}
		#endregion
		
		
		#region protected methods
		
		#endregion
		
		
		#region private methods

		private void CommontSet(string _name)
		{
			backRoot.SetActive (true);
			detailName.text =_name;
		}
		#endregion

	}

}
