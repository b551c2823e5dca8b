/*
 * Soap cannon platform, fixed or patrolling. While isSOAPStart is set, a local player's contact
 * applies the switcher prop, which calls InvokeSOAPMachine. That call disables the box collider,
 * may loop the move animation, and repeats CreateSOAPBullet every LaunchFrequency seconds starting
 * at once. Each shot plays a fire animation, waits part of it, plays audio, then spawns a pooled
 * common bullet or a clone of Bullet. It sets the bullet's scale and signed speed from FaceRight
 * and calls BulletFly. A movable cannon patrols between LeftPoint and RightPoint in DoUpdate and
 * turns at each bound; isUpdate pauses the patrol during a shot.
 */
namespace LorvaTo.Ragerun
{
    using System.Collections;

    using UnityEngine;

    public class PropsSoapSwitcherPlatform : PassivePropsPlatform
    {
        /// <summary>
        /// 大炮 恐龙发射炮弹的音频
        /// </summary>
        [Tooltip("大炮 恐龙发射炮弹的音频")]
        public AudioSource audioSource;
        /// <summary>
        /// 大炮 恐龙的spine动画
        /// </summary>
        [Tooltip("大炮 恐龙的spine动画")]
        public SkeletonAnimation skeletonAnimation;

        /// <summary>
        /// Cleared while a movable cannon fires and set again after the last third of
        /// FireAnimtionTime, pausing the patrol in between.
        /// </summary>
        private bool isUpdate = true;

        /// <summary>
        /// Facing right mirrors x. Vector2.one converts to (1, 1, 0), so facing left sets x and y
        /// scale to 1.
        /// </summary>
        private Vector3 _faceRight = new Vector3(-1, 1, 1);
        private Vector3 _faceLeft = Vector2.one;

        /// <summary>
        /// 大炮 恐龙是否面向右边?
        /// </summary>
        [Tooltip("大炮 恐龙是否面向右边?")]
        public bool FaceRight;

        /// <summary>
        /// 大炮 恐龙是否可以移动?
        /// </summary>
        /// <remarks>
        /// 注意,当设置这个为true的时候,一定要设置下面这几个参数<br/>
        /// (1)TransToMove<br/>
        /// (2)LeftPoint<br/>
        /// (3)RightPoint<br/>
        /// (4)Speed<br/>
        /// (5)FireAnimName<br/>
        /// (6)MoveAnimName<br/> 
        /// </remarks>
        [HideInInspector]
        [Tooltip("大炮 恐龙是否可以移动?")]
        public bool CanMove;

        /// <summary>
        /// 用于移动的Transform
        /// </summary>
        [HideInInspector]
        [Tooltip("用于移动的Transform")]
        public Transform TransToMove;

        [Tooltip("右边界点")]
        [HideInInspector]
        public Transform RightPoint;

        /// <summary>
        /// 左边界点
        /// </summary>
        [HideInInspector]
        [Tooltip("左边界点")]
        public Transform LeftPoint;

        /// <summary>
        /// 移动的速度
        /// </summary>
        [HideInInspector]
        [Tooltip("移动的速度")]
        public float Speed;

        /// <summary>
        /// 大炮 恐龙发射的spine动画名字
        /// </summary>
        [HideInInspector]
        [Tooltip("大炮 恐龙发射的spine动画名字")]
        public string FireAnimName;

        /// <summary>
        /// 大炮 恐龙移动的spine动画名字
        /// </summary>
        [HideInInspector]
        [Tooltip("大炮 恐龙移动的spine动画名字")]
        public string MoveAnimName;

        /// <summary>
        /// Gates DoAction; PropsSOAPSwitcher clears it once firing has started.
        /// </summary>
        [HideInInspector]
        public bool isSOAPStart = true;

        /// <summary>
        /// 子弹,如果为Null,就是使用共用的子弹
        /// </summary>
        [Tooltip("子弹,如果为Null,就是使用共用的子弹")]
        public GameObject Bullet;

        /// <summary>
        /// 子弹生成点
        /// </summary>
        [Tooltip("子弹生成点")]
        public Transform BulletSpwanPoint;

        /// <summary>
        /// 子弹的速度
        /// </summary>
        [Tooltip("子弹的速度")]
        public float BulletSpeed = 10f;

        /// <summary>
        /// Only movable cannons get their initial facing applied to TransToMove.
        /// </summary>
        protected override void DoStart()
        {
            //如果不可以移动,无需下面的设置
            if (!CanMove)
            {
                return;
            }

            if (TransToMove)
            {
                if (FaceRight)
                {
                    TransToMove.localScale = _faceRight;
                }
                else
                {
                    TransToMove.localScale = _faceLeft;
                }
            }
        }

        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
            PlayerController player = character.gameObject.GetComponent<PlayerController>();
            if (isSOAPStart && player.IsControlledLocally)
            {
                Props.ApplyEffect(player);
            }
        }

        /// <summary>
        /// Shots split this 2/3 before the bullet and 1/3 after: 1.33 s gives about 0.887 s, then
        /// 0.443 s.
        /// </summary>
        public float FireAnimtionTime = 1.33f;//大概1秒20帧米
        /// <summary>
        /// Patrols only for movable cannons that are not in the middle of a shot.
        /// </summary>
        protected override void DoUpdate()
        {
            if (CanMove && isUpdate)
            {
                if (FaceRight)
                {
                    MoveRight();
                }
                else
                {
                    MoveLeft();
                }
            }
        }

        private void MoveRight()
        {
            // With no bound set the cannon stops moving without turning; TransToMove must be
            // assigned.
            if (RightPoint == null)
            { 
                return;
            }

            Vector3 _pos = TransToMove.position;
            // Moves right until its x reaches RightPoint, then turns to face left.
            if (_pos.x < RightPoint.position.x)
            {
                TransToMove.Translate(this.Speed * Time.deltaTime, 0, 0, Space.World);
            }
            else
            {
                FaceRight = false;
                TransToMove.localScale = _faceLeft;
            }
        }

        private void MoveLeft()
        {
            if (LeftPoint == null)
            { 
                return;
            }

            Vector3 _pos = TransToMove.position;
            // Moves left until its x reaches LeftPoint, then turns to face right.
            if (_pos.x > LeftPoint.position.x)
            {
                TransToMove.Translate(-this.Speed * Time.deltaTime, 0, 0, Space.World);
            }
            else
            {
                FaceRight = true;
                TransToMove.localScale = _faceRight;
            }
        }

        public void InvokeSOAPMachine()
        {
            // Needs a BoxCollider2D on this object; disabling it stops further contacts.
            GetComponent<BoxCollider2D>().enabled = false;
            if (this.CanMove && !string.IsNullOrEmpty(MoveAnimName) && skeletonAnimation != null && skeletonAnimation.state != null)
            {
                skeletonAnimation.state.SetAnimation(0, MoveAnimName, true);
            }

            // Invoked by method name with a first call at time 0; LaunchFrequency is read only
            // once here. For example, with 2 shots start at 0, 2, 4 seconds.
            InvokeRepeating("CreateSOAPBullet", 0, PropsSOAPBullet.LaunchFrequency);
        }

        void CreateSOAPBullet()
        {
            // Shots are skipped while the object is inactive.
            if (gameObject.activeSelf)
            {
                if (this.CanMove)
                {
                    this.StartCoroutine(CreateSOAPBulletForMoveable());
                }
                else
                {
                    StartCoroutine(CreateSOAPBulletInternal());
                }
            }
        }

        IEnumerator CreateSOAPBulletForMoveable()
        {
            this.isUpdate = false;

            if (!string.IsNullOrEmpty(FireAnimName))
            {
                // Played on track 1 so a looping move animation on track 0 keeps running.
                skeletonAnimation.state.SetAnimation(1, FireAnimName, false);
            }

            //停顿片刻后开始产生炮弹
            float delatime = this.FireAnimtionTime * 2 / 3;
            yield return new WaitForSeconds(delatime);

            if (GameSettings.IsAudioOn)
            {
                audioSource.Play();
            }

            Transform go = null;
            //如果为空,就使用公用的炮
            if (Bullet == null)
            {
                go = ResourceLoader.LoadPropsEffect("SOAPBulletCommon");
                go.parent = transform;
                // Placed at TransToMove's local x and at height 2 under this platform, so the shot
                // follows the cannon's patrol position.
                go.localPosition = new Vector3(TransToMove.localPosition.x, 2f, 0f);
            }
            //使用外面的子弹资源
            else
            {
                GameObject _go = Instantiate(Bullet) as GameObject;
                // The clone is activated in case the template was stored inactive.
                _go.SetActive(true);

                go = _go.transform;
                go.parent = BulletSpwanPoint;
                go.localPosition = Vector3.zero;
            }

            PropsSoapBulletPlatform bullet = go.GetComponent<PropsSoapBulletPlatform>();
            // Making the value positive before negating keeps every right-facing shot at
            // −BulletSpeed. For example, 10 becomes −10 on each shot instead of flipping between
            // ±10.
            BulletSpeed = Mathf.Abs(BulletSpeed);
            if (FaceRight)
            {
                bullet.transform.localScale = _faceRight;
                BulletSpeed = -BulletSpeed;
            }
            else
            {
                bullet.transform.localScale = _faceLeft;
            }
            // Replaces the speed the bullet read from settings when spawned; its Duraction stays
            // range divided by the configured speed.
            bullet.Speed = BulletSpeed;
            bullet.BulletFly();

            yield return new WaitForSeconds(FireAnimtionTime * 1 / 3);
            this.isUpdate = true;
        }

        IEnumerator CreateSOAPBulletInternal()
        {
            skeletonAnimation.state.SetAnimation(0, "fire", false);
            //停顿片刻后开始产生炮弹
            float delatime = (80.00f / 60.00f) * 0.4f;
            yield return new WaitForSeconds(delatime);

            if(GameSettings.IsAudioOn)
            {
                audioSource.Play();
            }

            Transform go = ResourceLoader.LoadPropsEffect("SOAPBulletCommon");
            // Fixed cannons fire from their parent's origin with no rotation, so this object must
            // have a parent.
            go.parent = transform.parent.transform;
            go.localPosition = Vector3.zero;
            go.localRotation = Quaternion.identity;

            PropsSoapBulletPlatform bullet = go.GetComponent<PropsSoapBulletPlatform>();
            BulletSpeed = Mathf.Abs(BulletSpeed);
            if (FaceRight)
            {
                BulletSpeed = -BulletSpeed;
            }
            // Scale is reset, so direction comes only from the sign of Speed.
            bullet.transform.localScale = Vector3.one;
            bullet.Speed = BulletSpeed;
            bullet.BulletFly();
        }

        public void CancelSOAPBulletCreatting()
        {
            // Stops future shots; coroutines already started still finish.
            CancelInvoke("CreateSOAPBullet");
        }
    }
}
