/*
 * Shows the speed-line effect once the local player has held x velocity above 1.1 times
 * MaxRunSpeed, without being stunned, for SpeedLineTime. Dropping below that speed, or being
 * stunned, resets the timer and hides the lines. The player is looked up lazily from GameManager,
 * so the effect still works if the player appears after Start.
 */
using UnityEngine;

public class ScreenSpeedLineManager : FrameRateMonoBehaviour
{
    public float SpeedLineTime = 1; // time to display speed line effect
    public GameObject SpeedLinesRoot;

    private PlayerController myPlayer;
    private float runSpeedBase = 0f;
    private float speedTimer = 0;

    void Start()
    {
        myPlayer = GameManager.Instance.MyPlayer;
        if (myPlayer != null) {
            // For example, a MaxRunSpeed of 10 gives a threshold of 11 on velocity x. Only
            // rightward speed counts.
            runSpeedBase = myPlayer.MaxRunSpeed *1.1f;
        }
        speedTimer = 0;
    }

    protected override void DoUpdate() {
        if (myPlayer == null) {
            myPlayer = GameManager.Instance.MyPlayer;
            if (myPlayer == null) {
                return;
            }
            runSpeedBase = myPlayer.MaxRunSpeed *1.1f;

        }

        if (myPlayer.Velocity.x > runSpeedBase && ! myPlayer.IsStunned) {//速度达到基础速度且未被击晕以上则加速效果
            // The timer adds deltaTime times FrameRate, so SpeedLineTime is compared against that
            // product, not raw seconds.
            speedTimer += Time.deltaTime * FrameRate;
            if (speedTimer >= SpeedLineTime) {
                // The activeSelf check means the popup text and activation happen once per burst,
                // not every frame.
                if (!SpeedLinesRoot.activeSelf) {// Active speed lines
                    if (myPlayer.IsMine) {
                        PropsTextManager.Instance.ShowPropsAnimText(PropsTextManager.TextType.SpeedUp_Txt);
                    }
					SpeedLinesRoot.SetActive(true);
                    
				}
            }
        } else {
			speedTimer = 0;
			if (SpeedLinesRoot.activeSelf) {
				SpeedLinesRoot.SetActive(false);
			}

        }

    }
}
