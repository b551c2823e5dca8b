using System;
using UnityEngine;


namespace LorvaTo.SDK
{
	/// <summary>
	/// Base class for all Android SDK wrappers.
	/// </summary>
	public abstract class AndroidSDKBase : MonoBehaviour, ISDK
    {
		#region Protected Methods
		/// <summary>
		/// Called when the SDK is initialized.
		/// </summary>
		protected abstract void OnInitialize();
		#endregion


		#region Constructors
		/// <summary>
		/// Type is fixed here and can't change afterwards.
		/// </summary>
		protected AndroidSDKBase(SDKType type)
		{
			this.Type = type;
		}
		#endregion


		#region Implementations of ISDK
		/// <summary>
		/// Get type of the current SDK
		/// </summary>
		public SDKType Type { get; private set; }
		#endregion


		#region Properties
		/// <summary>
		/// Get Android Java object runs the current application.
		/// </summary>
		protected AndroidJavaObject Context { get; private set; }
		#endregion


        #region Methods
		/// <summary>
		/// Initialize with Context, which is necessary to call native Android code.
		/// </summary>
        public void Initialize(AndroidJavaObject context)
        {
            // Context has to be set before OnInitialize, because subclasses may already call
            // native code there.
            this.Context = context;
			this.OnInitialize();
        }
        #endregion
	}
}
