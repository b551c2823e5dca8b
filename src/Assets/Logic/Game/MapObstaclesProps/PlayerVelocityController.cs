/*
 * Pushes a player with ConveyorVelocity, then hands control back. While isUpdate is set and the
 * character's x velocity reads zero, it computes how long covering the horizontal distance to
 * point takes. Slide then forces the velocity for that long. TimerLooperCoroutine instead stops
 * those updates and waits a given time. Both finish by zeroing velocity, re-enabling input and
 * removing this component.
 */
using UnityEngine;
using System.Collections;

public class PlayerVelocityController : MonoBehaviour
{
    public bool isUpdate = false;
    public RaycastCharacterController2D CurrentPlayer;
    public Vector2 ConveyorVelocity;
    public Vector2 FinalSpeed;
    private bool isSlider;
    public GameObject point;
    public float distance;
    private float sliderTime;
    public PlayerController playerController;
    private float myTimer = 0;
    private void CalSliderTime()
    {
        if (point != null && CurrentPlayer != null)
        {
            distance = Mathf.Abs(point.transform.position.x - CurrentPlayer.transform.position.x);
            // For example, a distance of 3 at ConveyorVelocity.x = -1.5 gives 2 seconds. A zero x
            // velocity makes the float division infinite.
            sliderTime = Mathf.Abs(distance / ConveyorVelocity.x);
        }
    }

    void Update()
    {
        DoUpdate();
    }

    void DoUpdate()
    {
        if (isUpdate)
        {
            if (CurrentPlayer != null)
            {
                // The slide starts only on a frame when the character has no horizontal velocity
                // of its own.
                if (CurrentPlayer.Velocity.x == 0)
                {
                    CalSliderTime();
                    isSlider = true;
                }
            }

            if (isSlider)
            {
                isSlider = false;
                StartCoroutine(Slide());
            }

        }

    }

    IEnumerator Slide()
    {
        // myTimer starts at 0 and is never reset, which fits the component destroying itself after
        // one slide.
        while (myTimer < sliderTime)
        {
            myTimer += Time.deltaTime;
            CurrentPlayer.Velocity = ConveyorVelocity;
            yield return null;
        }
        CurrentPlayer.Velocity = Vector2.zero;
        playerController.SetInputEnabled(true);
        // Destroys only this component, not the player's GameObject.
        Destroy(this);

    }

    /// <summary>
    /// The caller must start this with StartCoroutine. Clearing isUpdate first stops DoUpdate from
    /// starting a slide while it waits.
    /// </summary>
    public IEnumerator TimerLooperCoroutine(float timeToLoopHander)
    {
        isUpdate = false;
        var _time = 0.0f;
        while (_time < timeToLoopHander)
        {
            _time += Time.deltaTime;
            yield return null;
        }

        if (CurrentPlayer != null)
        {
            CurrentPlayer.Velocity = Vector2.zero;
        }
        playerController.SetInputEnabled(true);
        Destroy(this);
    }


}
