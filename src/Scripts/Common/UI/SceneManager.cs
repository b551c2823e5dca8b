/*
 * Wraps scene changes in static methods. Most load the Start scene. Several first set
 * UIManager.directViewName to a view name, so the name is already stored when Start loads. The
 * race methods return false and load nothing when Global.IsCurrentMapSet is false.
 */
using UnityEngine;
using UI;

/**
 * 为了场景切换统一管理而建
 **/
public static class SceneManager {
	private const string Start = "Start";
	
	/**
	 * 返回到启动场景（向导）
	 **/
	public static void GotoHome(){
		Application.LoadLevel(Start);	
	}
	
	/**
	 * 返回到启动场景（房间内的其他状态）
	 **/
	public static void BackToRoom()
	{
		// Network games get the online-game view and others the single-player view; the scene load
		// then goes through GotoStart.
		if(Global.IsNetworkGame)
		{
			UIManager.directViewName = "UIPOnlineGame";
		}
		else
		{
			UIManager.directViewName = "UIPSingel";
		}
		
		GotoStart();
	}
	
	/**
	 * 用于主动加入游戏，由外部承接者调用
	 **/
	public static void JoinNetworkGame()
	{
		UIManager.directViewName = "UIWJoinGame";
		
		Application.LoadLevel(Start);
	}
	
	/**
	 * 用于单机游戏的跳转
	 **/
	public static void SingleGame()
	{
		UIManager.directViewName = "UIPSingel";
		
		Application.LoadLevel(Start);
	}
	
	/**
	 * 返回到启动场景（暂时的，启动场景未知）
	 **/
	public static void GotoStart(){
		Application.LoadLevel(Start);	
	}
	
	/**
	 * 返回到帮助场景
	 **/
	public static void GotoHelp(){
		Application.LoadLevel("Help");
	}
	
	/**
	 * 开始比赛
	 **/
	public static bool StartNetworkLevel()
	{
		if(!Global.IsCurrentMapSet)
		{
			return false;
		}
		
		// Marks the game as networked before the network load of Race, so the flag is already set
		// when the race scene starts.
		Global.IsNetworkGame = true;
		PhotonNetwork.LoadLevel("Race");
		
		return true;
	}
	
	/**
	 * 开始比赛
	 **/
	public static bool StartLevel(){
		if(!Global.IsCurrentMapSet)
		{
			return false;
		}
		// Sends the p_start analytics event, then loads Race locally without changing
		// Global.IsNetworkGame.
		GameAnalytics.PublishEvent("p_start");
		Application.LoadLevel("Race");
		
		return true;
	}
	
	public static void GotoUI(){
		Application.LoadLevel(Start);
	}
	
	/**
	 * 跳转到超找比赛界面
	 **/
	public static void SearchGame()
	{
		Application.LoadLevel("SearchGames");
	}
	/**
	 * 跳转到快速比赛界面
	 **/
	public static void QuickPlay()
	{
		Application.LoadLevel("QuickPlay");
	}
	
	/**
	 * 跳转到排行榜界面
	 **/
	public static void Rank()
	{
		Application.LoadLevel("Rank");
	}
}
