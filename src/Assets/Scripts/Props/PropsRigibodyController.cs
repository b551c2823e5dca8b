/*
 * Lets a falling 2D prop stop where it first hits an object tagged Map. The first such collision
 * shrinks and disables the collider and sets a very large drag, and Init restores the falling
 * state so the prop can be reused.
 */
using UnityEngine;

public class PropsRigibodyController : MonoBehaviour
{
    public Rigidbody2D Rigi;
    public BoxCollider2D TheBoxCollider;
    private bool isTriggered;

    private void OnCollisionEnter2D(Collision2D col)
    {
        // Only the first Map collision counts until Init clears the flag.
        if(!isTriggered)
        {
            if(col.gameObject.tag.Equals("Map"))
            {
                TheBoxCollider.size = Vector2.zero;
                isTriggered = true;
                // A drag of 10000 all but stops the body at once.
                Rigi.drag = 10000f;
                GetComponent<BoxCollider2D>().enabled = false;
            }
        }
    }

    public void Init()
    {
        isTriggered = false;
        Rigi.drag = 0f;
        // Restores the 0.2 by 0.2 collider that the landing shrank to zero.
        TheBoxCollider.size = new Vector2(0.2f, 0.2f);
        GetComponent<BoxCollider2D>().enabled = true;
    }
}
