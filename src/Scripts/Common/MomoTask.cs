/*
 * Holds one task's data and a static table of tasks keyed by id, which UpdateTotalDatas fills and
 * GetTaskByID and HasCanGetTask read. The static request helpers start MomoClient coroutines on
 * the shared NetWorkTransceiver and forward each result under a message key through ExtCallback.
 */
using System;
using System.Collections.Generic;

namespace LorvaTo.Client
{
	public class MomoTask : MomoData, IComparable
	{
		public string id;
		public string name;
		public string hard;
		public string reward;
		public string des;
		public int progress;
		public int progressTotal;
		public int statu;

		private const int ServerStatusAwardReceived = 1;

		public MomoTask(){}

		/// <summary>
		/// 每日任务列表数据
		/// </summary>
		private static Dictionary<string, MomoTask> taskData = new Dictionary<string, MomoTask>();

		private static NetWorkTransceiver netWork{
			get{
				return NetWorkTransceiver.netWork;
			}
		}

		private static MomoPlayer player{
			get{
				return MomoClient.CurrentPlayer;
			}
		}
		
		/// <summary>
		/// 返回 ID 对应的任务，没有会返回NULL
		/// </summary>
		/// <returns>The task by ID.</returns>
		/// <param name="_id">_id.</param>
		public static MomoTask GetTaskByID(string _id){
			if (string.IsNullOrEmpty (_id)) {
				return null;
			}
			if (taskData.ContainsKey(_id)) {
				return taskData [_id];
			}
			return null;
		}

		// 更新任务数据
		public static void UpdateTotalDatas(MomoTask _task){
			if (_task == null) {
				return;
			}

			// An existing id is replaced by the new object rather than merged, so the latest data
			// wins.
			if (taskData.ContainsKey(_task.id)) {
				taskData [_task.id] = _task;
			} else  {
				taskData.Add(_task.id, _task);			
			}
		}

		/// <summary>
		/// True if any stored task has statu 1, meaning its reward can be claimed.
		/// </summary>
		public static bool HasCanGetTask(){
			if (taskData == null || taskData.Count <= 0) {
				return false;
			}
			foreach(KeyValuePair<string, MomoTask> _p in taskData){
				if (_p.Value.canGetReward) {
					return true;
				}
			}
			return false;
		}

		#region 网络请求

		/// <summary>
		/// 获取任务列表（客户端请求）
		/// </summary>
		public static void OnGetTaskList(){
			// Passes a null callback and registers none, so nothing here is told when the list
			// arrives.
			netWork.StartCoroutine(MomoClient.Instance.GetTaskList(netWork, null));
		}

		/// <summary>
		/// 刷新任务（服务端刷新）
		/// </summary>
		public static void OnRefreshTask(int _id, MomoClientCallBack _cb){
			netWork.StartCoroutine(MomoClient.Instance.TaskPeck(netWork, _id, new MomoClientCallBack(OnRefreshTaskEnd)));
			AddOneClientCallback(MomoClientMessages.OnMomoTaskRefresh,_cb);
		}
		private static void OnRefreshTaskEnd(MomoRequestResult result){
			ExtCallback(MomoClientMessages.OnMomoTaskRefresh, result);
		}

		/// <summary>
		/// 领取奖励
		/// </summary>
		/// <param name="_id">_id.</param>
		public static void OnGetTaskReward(string _id, MomoClientCallBack _cb){
			netWork.StartCoroutine (MomoClient.Instance.GetTaskReward (netWork, _id, new MomoClientCallBack (OnGetTaskRewardEnd)));
			AddOneClientCallback(MomoClientMessages.OnMomoTaskReward,_cb);
		}
		// 领取任务奖励
		private static void OnGetTaskRewardEnd(MomoRequestResult result){
			ExtCallback(MomoClientMessages.OnMomoTaskReward, result);
		}

		// 不同的状态有一些不同的快捷方法
		public bool isAlreadyComplete{get{return statu!=0;}}
		/// <summary>
		/// statu 0 is not complete, 1 reward claimable, 2 reward taken; isAlreadyComplete covers
		/// both 1 and 2. The setters act only on true, so assigning false leaves statu unchanged.
		/// </summary>
		public bool noComplete{get{return statu==0;}}
		public bool canGetReward{get{return statu==1;}set{if (value) {statu=1;}}}
		public bool alreadyGet{get{return statu==2;}set{if (value) {statu=2;}}}

		#endregion
		#region 进度显示

		/// <summary>
		/// Fraction done as a float, e.g. 3 of 4 gives 0.75; with progressTotal 0 the float
		/// division yields infinity or NaN instead of throwing.
		/// </summary>
		public float progressCount{get{return (float)(progress*1.0f/progressTotal);}}

		public string progressShow{get{return progress + "/" + progressTotal;}}

		public string[] Rewards{
			get{
				// Rewards are one semicolon-separated string, e.g. "a;b" gives two entries.
				return reward.Split(new char[]{ ';' });
			}
		}


		#endregion

		#region IComparable implementation

		/// <summary>
		/// Compares ids left-padded with zeros to three characters, so "7" becomes "007" and sorts
		/// before "012"; an exception, such as from a non-MomoTask argument, is caught and the
		/// result is 0.
		/// </summary>
		public int CompareTo (object obj)
		{
			int result = 0;
			try {
				MomoTask other = obj as MomoTask;
				string s1 = id.PadLeft(3, '0');
				string s2 = other.id.PadLeft(3, '0');
				result = s1.CompareTo(s2);
			} catch {
				
			}
			return result;
		}

		#endregion
	}
}
