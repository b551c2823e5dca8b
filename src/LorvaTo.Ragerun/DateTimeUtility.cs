/*
 * Game time here is Unity's Time.time, in seconds since start.
 */
namespace LorvaTo.Ragerun
{
	using UnityEngine;

	public static class DateTimeUtility
	{
		public static float GetGameTime()
		{
            return Time.time;
		}		
	}
	
}
