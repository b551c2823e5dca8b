/*
 * Once the UI framework reports everything ready, this view starts joining an online game through
 * the JoinOrCreateGame component on its own object. A dialog button press instead disconnects,
 * pops this view and hides the dialog.
 */
using UnityEngine;
using UI;
using LorvaTo.Ragerun;
using LorvaTo.Server.Configs;

public class JoinGameVC : UIViewController  {


    public JoinOrCreateGame NetworkGame;


    protected override void StartWhenAllReady()
    {
        Enter();      
    }


    private void Enter()
    {
        string settingBate = Config.Systems.GetSystemConfig("BateVersion");
        if (!string.IsNullOrEmpty(settingBate))
        {
            int val = 0;
            try
            {
                val = int.Parse(settingBate);
            }
            catch
            {
                
            }

            if (val == 1)
            {
                string settingConsumption = Config.Systems.GetSystemConfig("OnceGameConsumption");
                if (!string.IsNullOrEmpty(settingConsumption))
                {
                    int pwsVal = 0;
                    try
                    {
                        pwsVal = int.Parse(settingConsumption);
                    }
                    catch
                    {
 
                    }
 
                }
            }

        }

        // The component is fetched from this GameObject, so it must be attached here. Without it
        // GetComponent returns null and the next line throws a NullReferenceException.
        JoinOrCreateGame onlGame = gameObject.GetComponent<JoinOrCreateGame>();
        onlGame.CanJoinIn = true;
        onlGame.StartJoin();    
    }
	
	

    protected override void DialogButton1(DialogWindow.ButtonType buttonType)
    {
        // Drops the network connection, leaves this screen and closes the dialog, whatever button
        // type was pressed.
        UINetworkHelper.CurrentInstance.JustDisconnect();
        UIManager.SPopViewController();
        DialogWindow.Instance.HideDiaologWindow();
    }





}
