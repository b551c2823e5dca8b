using UnityEngine;

/// <summary>Where an AI player jumps to pass or reach a trap: the jump point, and the second one of a double jump.</summary>
public struct JumpPoint
{
    public Vector3 normalJumpPoint;
    public Vector3 pointDouble;
    public bool isJump;
    public bool isDouble;
    public Vector3 jumpPointOverObjectHeigth;
    public Vector3 pointHeigthDouble;
}
