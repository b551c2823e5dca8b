/*
 * Holds serialized button settings behind hidden inspector fields: click scaling, a click sound
 * and its name, a click flag and a target function count. It also requires a BoxCollider and a
 * UIEventTrigger on the same object. Nothing here acts on these settings.
 */
using UnityEngine;
using System;
using UI;


namespace UI{
	[RequireComponent(typeof(BoxCollider), typeof(UIEventTrigger))]
	public class UIButtonManager : MonoBehaviour
	{
		[SerializeField][HideInInspector]
		private bool useScale;
		
		[HideInInspector][SerializeField]
		public int targetFunctionCount;
		
		[HideInInspector][SerializeField]
		private string defaultSound = "ui_button";
		
		[SerializeField][HideInInspector]
		private bool useSound = true;

		[HideInInspector][SerializeField]
		public bool useClicked = true;
		
		public String DefaultSound
		{
			get
			{
				return defaultSound;
			}
			set
			{
				defaultSound = value;
			}
		}
		
		public bool UseSound
		{
			get
			{
				return useSound;
			}
			set
			{
				useSound = value;
			}
		}
		
		public bool UseScale
		{
			get
			{
				return useScale;
			}
			set
			{
				useScale = value;
			}
		}
		
	}
}
