// Stand-in for Unity's UnityException, which the screens catch around view changes.
using System;

namespace UnityEngine
{
	public partial class UnityException : Exception
	{
		/// <summary>
		/// Unity's UnityException also has a constructor that takes an inner exception; this stub
		/// has none.
		/// </summary>
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}
}
