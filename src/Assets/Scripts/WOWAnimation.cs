/*
 * Slides the local position between two set points in either direction; starting a new slide stops
 * the one that is running.
 */
using UnityEngine;
using System.Collections;


public class WOWAnimation : MonoBehaviour {

    public Vector3 StartPosition;
    public Vector3 TargetPosition;
    public float Speed = 5.0f;

    public void PlayAnimForward()
    {
        StopAllCoroutines();
        StartCoroutine(PositionAnimation(StartPosition, TargetPosition));
    }

    public void PlayAnimBackward()
    {
        StopAllCoroutines();
        StartCoroutine(PositionAnimation(TargetPosition, StartPosition));
    }

    private IEnumerator PositionAnimation(Vector3 start, Vector3 end)
    {
        float delta = 0;
        while (transform.localPosition.y != end.y)
        {
            // Lerp clamps t at 1, so at Speed 5 the move ends exactly on end after about 0.2 s.
            delta += Time.deltaTime * Speed;
            transform.localPosition = Vector3.Lerp(start, end, delta);
            yield return null;
        }
    }
}
