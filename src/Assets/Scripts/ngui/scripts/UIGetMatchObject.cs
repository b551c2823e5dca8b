/*
 * Exposes the in-match control colliders and roots through a static Instance, which is set in
 * fcAwake and cleared in fcOnDestroy. The Set methods toggle each collider's enabled flag.
 */
using UnityEngine;


namespace UI{
	public class UIGetMatchObject : MonoManager
	{
		private static UIGetMatchObject uimatchobject;
		public static UIGetMatchObject Instance{
			get{
				return uimatchobject;
			}
		}
		public CircleCollider2D JumpButton;
		public CircleCollider2D PowerButton1;
		public CircleCollider2D PowerButton2;
		public CircleCollider2D SkillButton;
		
		public GameObject PowerButtonRoot;
		public GameObject JumpButtonRoot;
		public GameObject SkillButtonRoot;
		public GameObject StartRoot;

		public BoxCollider2D ExitButton;
		public UnityEngine.Camera MatchCamera;
		
		public  void  SetJumpButton(bool openOrClose){
			JumpButton.enabled = openOrClose;
		}
		
		public void  SetPowerButton(bool openOrClose){
			PowerButton1.enabled = openOrClose;
		}
		
		public void SetExitButtton(bool openOrClose){
			ExitButton.enabled = openOrClose;
		}
		
		public void SetSkillButton(bool openOrClose){
			SkillButton.enabled = openOrClose;
		}
		
		protected override void fcAwake()
		{
			// With the player guide on, the jump button and the first power button start disabled;
			// the second power button is left as it is.
			if (GameManager.Instance.NeedPlayerGuide)
			{
				SetJumpButton(false);
				SetPowerButton(false);
			}
			
			base.fcAwake();
			uimatchobject = this;
		}
		
		protected override void fcOnDestroy()
		{
			uimatchobject = null;
			base.fcOnDestroy();
		}
	}
}
