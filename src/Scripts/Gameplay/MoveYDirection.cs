/*
 * Each frame, shifts the object vertically against the camera's vertical movement since the last
 * frame, scaled by YDirectionRatio. Example: ratio 0.5 with the camera moving up 2 moves the
 * object down 1.
 */
using UnityEngine;

public class MoveYDirection : MonoBehaviour
{
    public float YDirectionRatio = 0;
    Vector3 Pos = new Vector3();

    private GameObject _payer = null;
    float y_offset = 0;
    Vector3 newPos = new Vector3();
    Vector3 previous = new Vector3();

    void Update()
    {
        if (_payer == null)
        {
            _payer = GameManager.FindCurrentPlayerGameObject();
        }

        //应该参考摄像机
        y_offset = -getTransformOffsetOfObj(Camera.main.gameObject).y * YDirectionRatio;
        newPos = new Vector3(transform.position.x, transform.position.y + y_offset, transform.position.z);
        // A Lerp factor of 1 returns newPos exactly, so this is a direct assignment.
        transform.position = Vector3.Lerp(transform.position, newPos, 1);
    }

    // 计算运动对象的速度
    Vector3 calVelocityOfObj(GameObject obj)
    {
        // Shares previous with getTransformOffsetOfObj; because both overwrite it, calling both in
        // one frame makes the second return zero.
        Vector3 velocity = (obj.transform.position - previous) / Time.deltaTime;
        previous = obj.transform.position;
        return velocity;
    }

    // 获取transform的偏移量
    Vector3 getTransformOffsetOfObj(GameObject obj)
    {
        Vector3 offset = obj.transform.position - previous;
        previous = obj.transform.position;
        return offset;
    }

    // 计算2个对象在Z轴上的距离
    float getDistanceOfZAxisBetweenObjs(GameObject obj1, GameObject obj2)
    {
        Vector3 distance = obj1.transform.position;
        return Mathf.Abs(distance.z - obj2.transform.position.z);
    }
}
