/*
 * Builds one shared iTween argument Hashtable through static calls: SetHash starts a fresh table,
 * each iTweenHash method adds fixed iTween key names with the given values, and GetHash hands the
 * filled table out. The table is a single static field, so callers must call SetHash before any
 * setter and finish using the table before the next SetHash replaces it.
 */
using UnityEngine;
using System.Collections;

namespace UI {

    /// <summary>
    /// UIアニメモード。
    /// </summary>
    public class UIAnimationsMode {

        /// <summary>
        /// iTweenに関わる
        /// </summary>
        private static Hashtable hash;
        #region static function

        /// <summary>
        /// hashを初期化する
        /// </summary>
        public static void SetHash() {
            // Replacing the table is the only way to clear it. Hashtable.Add throws
            // ArgumentException on a key already present, so each setter can run at most once per
            // SetHash. Any setter called before the first SetHash finds a null field.
            hash = new Hashtable();
        }

        /// <summary>
        /// iTween用hashを返す。
        /// </summary>
        /// <returns>iTweenが使用するhash</returns>
        public static Hashtable GetHash() {
            return UIAnimationsMode.hash;
        }

        #region iTween

        /// <summary>
        /// ターゲットの向きを設定
        /// </summary>
        public static void iTweenHashLookAt( Vector3 _v3 ) {
            UIAnimationsMode.hash.Add( "looktarget", _v3 );
        }

        /// <summary>
        /// イージングタイプを添加する
        /// </summary>
        /// <param name="_easeType">イージングタイプ</param>
        public static void iTweenHashEaseType( iTween.EaseType _easeType ) {
            UIAnimationsMode.hash.Add( "easeType", _easeType );
        }

        /// <summary>
        /// スピードを設ける
        /// </summary>
        /// <param name="_speed">スピード</param>
        public static void iTweenHashSpeed( float _speed ) {
            UIAnimationsMode.hash.Add( "speed", _speed );
        }

        /// <summary>
        /// 全時間を設ける
        /// </summary>
        /// <param name="_time">全時間</param>
        public static void iTweenHashTime( float _time ) {
            UIAnimationsMode.hash.Add( "time", _time );
        }

        /// <summary>
        /// 動作したに遅延時間を設ける
        /// </summary>
        /// <param name="_delay">遅延</param>
        public static void iTweenHashDelay( float _delay ) {
            UIAnimationsMode.hash.Add( "delay", _delay );
        }

        /// <summary>
        /// ループタイプを設ける
        /// </summary>
        /// <param name="_loopType">ループタイプ</param>
        public static void iTweenHashLoopType( iTween.LoopType _loopType ) {
            UIAnimationsMode.hash.Add( "loopType", _loopType );
        }

        /// <summary>
        /// 動眞を重複
        /// </summary>
        /// <param name="_v3">動眞</param>
        public static void iTweenHashAction( Vector3 _v3 ) {
            // Stores the same vector under the scale, rotation, amount and position keys, so one
            // table can serve whichever of those arguments a tween reads.
            UIAnimationsMode.hash.Add( "scale", _v3 );
            UIAnimationsMode.hash.Add( "rotation", _v3 );
            UIAnimationsMode.hash.Add( "amount", _v3 );
            UIAnimationsMode.hash.Add( "position", _v3 );
        }

        /// <param name="_target">GameObject</param>
        /// <param name="_moth">名前</param>
        /// <param name="_os">パラメータ</param>
        public static void iTweenHashOnStart( GameObject _target, string _moth, params object[] _os ) {
            // Stores the callback method name, its argument array and the GameObject the callback
            // is sent to; with no extra arguments, params passes an empty array.
            UIAnimationsMode.hash.Add( "onstart", _moth );
            UIAnimationsMode.hash.Add( "onstartparams", _os );
            UIAnimationsMode.hash.Add( "onstarttarget", _target );
        }

        /// <param name="_target">GameObject</param>
        /// <param name="_moth">名前</param>
        /// <param name="_os">パラメータ</param>
        public static void iTweenHashOnComplete( GameObject _target,string _moth, params object[] _os ) {
            // Same three-key pattern as the start callback, for the completion callback.
            UIAnimationsMode.hash.Add( "oncomplete", _moth );
            UIAnimationsMode.hash.Add( "oncompleteparams", _os );
            UIAnimationsMode.hash.Add( "oncompletetarget", _target );
        }

        #endregion

        #endregion
    }
}
