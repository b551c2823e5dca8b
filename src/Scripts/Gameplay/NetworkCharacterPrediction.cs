/*
 * Smooths a remote character's drawn position toward the last position received over Photon. When
 * the character looks like it is running, the target is pushed ahead. The owning copy disables the
 * component in Awake. When writing, OnPhotonSerializeView sends the position; when reading, it
 * stores it in correctPlayerPos. Each Update re-estimates the state from x movement every other
 * frame, forces idle when a forward ray hits a "Map"-tagged object, and lerps toward the target.
 */
using UnityEngine;

using LorvaTo.Ragerun;

public class NetworkCharacterPrediction : Photon.MonoBehaviour 
{
    private enum STATE
    {
        IDLE,
        RUN
    }

    /// <summary>
    /// While running, the target is this many units ahead in x of the received position.
    /// </summary>
    const int PREDICT_DIST = 3;    
    const int PREDICT_SYNC_TIME = 1;
    
    // correct position and rotation
    private Vector3 correctPlayerPos;
    private Quaternion correctPlayerRot;
    
    private Transform myTransform;
    
    private Vector3 lastPosition;
    private STATE state;
    private int pose_cnt;
    
	void Awake() 
    {
		// attach only for NetworkCharacter
		if (photonView.isMine)
        {
			enabled = false;
		}
		
		// intiate idle state
		state = STATE.IDLE;

		myTransform = transform;
        lastPosition = myTransform.position;
	}

    void Update()
    {
        bool predicting = true;
        Vector3 currentPosition = myTransform.position;
        
        this.pose_cnt++;
        
        // With a threshold of 1, pose_cnt counts 1, 2 and then resets. The state is resampled
        // every second frame by comparing x with its value two frames earlier.
        if (this.pose_cnt > PREDICT_SYNC_TIME)
        {
            this.pose_cnt = 0;
            
            if (currentPosition.x > lastPosition.x)
            {
                state = STATE.RUN;
            }
            else
            {
                state = STATE.IDLE;
            }
            
            lastPosition = currentPosition;
        }
        
        // stair
        Vector3 direction = transform.TransformDirection(Vector3.right);
        
        Debug.DrawRay(currentPosition, direction * 5f, Color.green);
        
        RaycastHit hit_info = new RaycastHit();
        // Uses 3D physics, so only 3D colliders within 5 units ahead can force idle. Otherwise the
        // state from the x comparison stands.
        if (Physics.Raycast(currentPosition, direction, out hit_info, 5f))
        {
            GameObject hit_object = hit_info.collider.gameObject;
            if ("Map".Equals(hit_object.tag))
            {
                state = STATE.IDLE;
            }
        }
        
        switch (state)
        {
            case STATE.IDLE:
                predicting = false;
                break;
            case STATE.RUN:
                predicting = true;
                break;
        }
        
        Vector3 tempPos;
        
        if (predicting)
        {
            tempPos = new Vector3(correctPlayerPos.x + PREDICT_DIST, correctPlayerPos.y, correctPlayerPos.z);
        }
        else
        {
            tempPos = correctPlayerPos;
        }

        // A factor of deltaTime * 7 is about 0.117 at 60 fps, moving roughly 12% of the remaining
        // gap per frame. Lerp clamps the factor to 1, so very slow frames snap to the target.
        myTransform.position = Vector3.Lerp(currentPosition, tempPos, Time.deltaTime * 7);
    }
    
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(myTransform.position);
        }
        else
        {
            correctPlayerPos = (Vector3)stream.ReceiveNext();
        }
    }
}
