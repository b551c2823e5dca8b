/*
 * Computes take-off points for an AI jump, either to clear a trap or to land on a target, from
 * speed, maximum height and gravity. A shared instance holds the parameters stored by init. Every
 * public result is a two-element array: index 0 is computed with normalSpeed and index 1 with
 * minSpeed. Dodge results pick a case from the player's height relative to the trap, and both
 * dodge and meet cases build Parabola objects, each defined by a vertex and one point on the
 * curve.
 */
using UnityEngine;

namespace LorvaTo.Ragerun.AI
{
    /// <summary>
    /// Parabolic processor for AI, it contains two parts, they are dodging and meeting.
    /// Dodging : it lets the AI player jump over a trap.
    /// Meeting : it lets the AI player jump to reach a target point.
    /// Both use the base speed and max height to calculate the parabola.
    /// </summary>
    public class TrapParabolicForAI
    {
        float normalSpeed;
        float minSpeed;
        float maxHeigth;
        float gravity;
        /// <summary>
        /// Set by init to 2·sqrt(maxHeigth/gravity). Example: height 4 and gravity 1 give 4. Half
        /// of it times a speed is the horizontal reach from take-off to apex, baseDistance.
        /// </summary>
        float baseTime;

        /// <summary>
        /// One shared instance, so every caller sees the parameters from the most recent init.
        /// </summary>
        static TrapParabolicForAI _instance;
        

        public static TrapParabolicForAI Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TrapParabolicForAI();
                }
                return _instance;
            }
        }

        /// <summary>
        /// set some basic parameters for parabolic
        /// </summary>
        public void init(float _normalSpeed, float _minSpeed, float _maxHeigth,float _gravity)
        {
            normalSpeed = _normalSpeed;
            minSpeed = _minSpeed;
            maxHeigth = _maxHeigth;
            gravity = _gravity;
            // init must run before any query. Otherwise every field is 0, and 0/0 makes baseTime
            // NaN.
            baseTime = Mathf.Sqrt(maxHeigth / gravity) * 2;
        }

        public JumpPoint[] GetDodgeJumpPoint(Vector3 _currentPoint,Vector3 _leftTop,Vector3 _centerBottom)
        {

            JumpPoint[] result = new JumpPoint[2];
            // Three bands by height. With trap bottom y = 0 and maxHeigth 4: y = 5 is above, y = 0
            // to 4 (inclusive) is middle, and y = -1 is below. Every non-NaN height matches
            // exactly one band.
            if (_currentPoint.y > _centerBottom.y + maxHeigth)
            {
                //top
                result = GetDodgeJumpPointAboveTarget(_currentPoint, _leftTop, _centerBottom);
            }
            if (_currentPoint.y >= _centerBottom.y && _currentPoint.y <= _centerBottom.y + maxHeigth)
            {
                //middle
                result = GetDodgeJumpPointEqualTarget(_currentPoint, _leftTop, _centerBottom);
            }
            if (_currentPoint.y < _centerBottom.y)
            {
                //bellow
                result = GetDodgeJumpPointLowTarget(_currentPoint, _leftTop, _centerBottom);
            }

            return result;
        }

        /// <param name="_peopleHeigth">identificate whether should jump</param>
        public JumpPoint[] GetMeetJumpPoint(Vector3 _target, Vector3 _targetGround,float _peopleHeigth)
        {
            JumpPoint[] result = new JumpPoint[2];
            result[0] = GetMeetPoint(_target, _targetGround, _peopleHeigth, normalSpeed);
            result[1] = GetMeetPoint(_target, _targetGround, _peopleHeigth, minSpeed);
            return result;
        }

        private JumpPoint[] GetDodgeJumpPointAboveTarget(Vector3 _currentPoint, Vector3 _leftTop, Vector3 _centerBottom)
        {
            JumpPoint[] result = new JumpPoint[2];
            result[0] = GetDodgePointAboveTarget(_currentPoint, _leftTop, _centerBottom, normalSpeed);
            result[1] = GetDodgePointAboveTarget(_currentPoint, _leftTop, _centerBottom, minSpeed);
            return result;
        }

        private JumpPoint[] GetDodgeJumpPointEqualTarget(Vector3 _currentPoint, Vector3 _leftTop, Vector3 _centerBottom)
        {
            JumpPoint[] result = new JumpPoint[2];
            result[0] = GetDodgePointEqualTarget(_currentPoint, _leftTop, _centerBottom, normalSpeed);
            result[1] = GetDodgePointEqualTarget(_currentPoint, _leftTop, _centerBottom, minSpeed);
            return result;
        }

        private JumpPoint[] GetDodgeJumpPointLowTarget(Vector3 _currentPoint, Vector3 _leftTop, Vector3 _centerBottom)
        {
            JumpPoint[] result = new JumpPoint[2];
            result[0] = GetDodgePointLowTarget(_currentPoint, _leftTop, _centerBottom, normalSpeed);
            result[1] = GetDodgePointLowTarget(_currentPoint, _leftTop, _centerBottom, minSpeed);
            return result;
        }

        private JumpPoint GetDodgePointAboveTarget(Vector3 _currentPoint, Vector3 _leftTop, Vector3 _centerBottom, float _speed)
        {
            // Starts from the middle-band result, then adds the point where a parabola starting at
            // the current height crosses that height again.
            JumpPoint result = GetDodgePointEqualTarget(_currentPoint, _leftTop, _centerBottom, _speed);

            // Example: current y 6, bottom y 0, height 4 and gravity 1 give a drop of 10 and a
            // time of about 3.16. At speed 5 that is about 15.8 horizontally.
            float deltaHigth = _currentPoint.y + maxHeigth - _centerBottom.y;
            float deltaTime = Mathf.Sqrt(deltaHigth / gravity);
            float actualDistance = deltaTime * _speed;
            float baseDistance = _speed * baseTime * 0.5f;

            Vector3 newCenterBottom = _centerBottom;
            Vector3 newTop = _centerBottom;
            newCenterBottom.x += baseDistance;
            newTop.x = newCenterBottom.x-actualDistance;
            newTop.y = _currentPoint.y + maxHeigth;

            Parabola par = new Parabola(newCenterBottom,newTop);
            // The parabola's apex sits at the current height plus maxHeigth, and its bottom point
            // lies baseDistance right of the trap centre. The crossing at the current height is
            // the right-hand branch.
            result.jumpPointOverObjectHeigth = par.GetPointByY(_currentPoint.y);

            GetDodgeDoubleJump(ref result,par,_currentPoint,_leftTop,_speed);
            
            return result;
        }

        private JumpPoint GetDodgePointEqualTarget(Vector3 _currentPoint, Vector3 _leftTop, Vector3 _centerBottom, float _speed)
        {
            JumpPoint result;
            result = new JumpPoint();

            // Example: speed 5 and baseTime 4 give baseDistance 10. A trap bottom at (20,0) with
            // height 4 gives take-off (10,0) and apex (20,4).
            float baseDistance = _speed * baseTime * 0.5f;
            Vector3 newLeftBottom = _centerBottom;
            Vector3 newTop = _centerBottom;
            newLeftBottom.x -= baseDistance;
            newTop.y += maxHeigth;
            Parabola par = new Parabola(newLeftBottom, newTop);
            result.normalJumpPoint = newLeftBottom;

            GetDodgeDoubleJump(ref result, par, _currentPoint, _leftTop, _speed);

            return result;
        }

        private JumpPoint GetDodgePointLowTarget(Vector3 _currentPoint, Vector3 _leftTop, Vector3 _centerBottom, float _speed)
        {
            JumpPoint result;
            result = new JumpPoint();

            float baseDistance = _speed * baseTime * 0.5f;
            Vector3 newLeftBottom = _centerBottom;
            Vector3 newTop = _centerBottom;
            newLeftBottom.x -= baseDistance;
            newTop.y += maxHeigth;

            // From below, a double jump is always used. The middle-band take-off becomes the
            // second jump point.
            result.isDouble = true;
            result.pointDouble = newLeftBottom;

            // The first arc is shifted left by baseDistance+3 and down by maxHeigth. Example:
            // take-off (10,0) and apex (20,4) become (-3,-4) and (7,0). P is 100/-4 = -25, and
            // GetPointByX(-3) returns (-3, -0.36).
            newLeftBottom.x-=(baseDistance+3);
            newLeftBottom.y -= maxHeigth;
            newTop.x -=(baseDistance+3);
            newTop.y -= maxHeigth;
            Parabola par = new Parabola(newLeftBottom, newTop);
            result.normalJumpPoint = par.GetPointByX(newLeftBottom.x);

            return result;
        }

        private void GetDodgeDoubleJump(ref JumpPoint _jump,Parabola _parabola ,Vector3 _currentPoint, Vector3 _leftTop,float _speed)
        {
            float baseDistance = _speed * baseTime * 0.5f;

            // No double jump is needed when the arc at the trap's left x is above the trap's left
            // top.
            if (_parabola.GetPointByX(_leftTop.x).y > _leftTop.y)
            {
                //left top coordinate can be reache no double jumping;
                return;
            }
            //left top coordinate cann't be reache no double jumping;
            _jump.isDouble = true;
            _jump.pointDouble = _jump.normalJumpPoint;
            // The second jump is placed baseDistance-3 past the first take-off. Its height point
            // lies 2 below the arc's apex, taken on the right branch.
            _jump.pointDouble.x += (baseDistance - 3);
           
            _jump.pointHeigthDouble = _parabola.GetPointByY(_currentPoint.y + maxHeigth - 2);

        }

        private JumpPoint GetMeetPoint(Vector3 _target, Vector3 _targetGround, float _peopleHeigth, float _speed)
        {
            // isJump is true once the target is at least one person-height above its ground.
            float delta_heigth = _target.y - _targetGround.y;
            JumpPoint result;
            result = new JumpPoint();
            if (delta_heigth < _peopleHeigth)
            {
                result.isJump = false;
            }
            else
            {
                result.isJump = true;
            }
            float baseDistance = _speed * baseTime * 0.5f;
            // Single arc: apex (0, maxHeigth) through (baseDistance, 0). Example: baseDistance 10,
            // height 4 and target 3 up give P = -25 and a base point of (5,3). A target at (50,3)
            // offsets everything by (45,0), so take-off is (35,0).
            if (delta_heigth <= maxHeigth + _peopleHeigth)
            {
                
                Parabola par = new Parabola(new Vector3(baseDistance,0,0),new Vector3(0,maxHeigth,0));
                
                Vector3 basePoint = par.GetPointByY(delta_heigth);
                
                Vector3 delEoint = _target - basePoint;
                result.normalJumpPoint = new Vector3(-baseDistance, 0, 0) + delEoint;
            }
            else
            {
                result.isDouble = true;
                // Double arc: apex at twice maxHeigth and passing through (baseDistance,
                // maxHeigth). The first take-off is 2·baseDistance before the offset, and the
                // second jump is 2 left of and 2 below the first arc's end.
                Parabola par = new Parabola(new Vector3(baseDistance, maxHeigth, 0), new Vector3(0, maxHeigth * 2, 0));
                Vector3 basePoint = par.GetPointByY(delta_heigth);
                Vector3 delEoint = _target - basePoint;
                result.pointDouble = new Vector3(-baseDistance - 2, maxHeigth-2, 0) + delEoint;
                result.normalJumpPoint = new Vector3(-baseDistance*2 ,0,0) + delEoint;
            }
            return result;
        }
    }

    public class Parabola
    {
        /// <summary>
        /// Squared horizontal distance over vertical distance, from vertex to the given point. A
        /// point level with the vertex divides by zero.
        /// </summary>
        private float P;
        private Vector3 vertex;

        public Parabola(Vector3 _point, Vector3 _base)
        {
            P = Mathf.Pow(_point.x - _base.x, 2) / (_point.y - _base.y);
            vertex = _base;
        }

        public Vector3 GetPointByX(float _x)
        {
            Vector3 result = Vector3.zero;

            result.x = _x;

            // x is treated as measured from a vertex at the origin. y = x²/P, and the stored
            // vertex is not added.
            result.y = Mathf.Pow(_x, 2) / P;

            return result;
        }

        public Vector3 GetPointByY(float _y )
        {
            Vector3 result = Vector3.zero;
            result.y = _y;
            // Returns the right-hand branch at the given y. Example: vertex (20,4), P = -25 and y
            // = 0 give sqrt(100) = 10, so x is 30. The absolute value keeps the root real
            // whichever sign P has.
            result.x = vertex.x + Mathf.Sqrt(Mathf.Abs((_y - vertex.y) * P));
            return result;
        }
    }
}
