/*
 * Holds one daily sign-in entry, with static helpers that check the current player's sign list and
 * request the list or today's sign-in through MomoClient, passing each result to the caller's
 * callback through ExtCallback.
 */
namespace LorvaTo.Client
{
	public class MomoSign : MomoData
	{
		public int day;
		public int statu;
		public int num;
		public string iconType;
		public string icon;

		public MomoSign(){}

		private static NetWorkTransceiver netWork{
			get{
				return NetWorkTransceiver.netWork;
			}
		}

		/// <summary>
		/// statu codes: 0 already claimed, 1 claimable, 2 not yet claimable.
		/// </summary>
		public bool isGetted{
			get{
				return statu==0;
			}
		}

		public bool isCanGet{
			get{
				return statu==1;
			}
		}

		public bool isCanNotGet{
			get{
				return statu==2;
			}
		}

		/// <summary>
		/// True as soon as any entry in the current player's SignList has statu 1; false with no
		/// player, no list or no claimable entry.
		/// </summary>
		public static bool IsCanSign(){
			if (MomoClient.CurrentPlayer == null) {
				return false;
			}
			if(MomoClient.CurrentPlayer.SignList == null)
			{
				return false;
			}
			for (int i = 0; i < MomoClient.CurrentPlayer.SignList.Length; i++) {
				if (MomoClient.CurrentPlayer.SignList[i].statu==1) {
					return true;
				}
			}
			return false;
		}

		public static void OnGetSignList(MomoClientCallBack _cb){
			netWork.StartCoroutine (MomoClient.Instance.GetSginList (netWork, new MomoClientCallBack(OnGetSignListEnd)));
			AddOneClientCallback(MomoClientMessages.OnMomoGetSginList, _cb);
		}
		public static void OnGetSignListEnd(MomoRequestResult result){
			ExtCallback(MomoClientMessages.OnMomoGetSginList, result);
		}
		

		public static void OnGetDaySign(MomoClientCallBack _cb){
			netWork.StartCoroutine (MomoClient.Instance.GetDaySgin (netWork, new MomoClientCallBack (OnGetDaySignEnd)));
			AddOneClientCallback(MomoClientMessages.OnMomoGetDaySgin, _cb);
		}
		public static void OnGetDaySignEnd(MomoRequestResult result){
			ExtCallback(MomoClientMessages.OnMomoGetDaySgin, result);
		}
	}
}
