/*
 * Effect applied when a soap bullet hits. The static settings read the SoapMachine array from
 * PropsSetting: index 0 is launch frequency, 1 effective time, 2 range and 3 speed. BulletName is
 * set by PropsSoapBulletPlatform to the hitting bullet's tag just before ApplyEffect, and it picks
 * the effect. "07ZhangYu" blinds and "07HaiMa" locks position; any other tag stuns. All three last
 * TheEffectiveTime.
 */
using LorvaTo.Server.Shared;

using UnityEngine;

namespace LorvaTo.Ragerun
{
    public class PropsSOAPBullet : DelayedProps
    {

        public override PropsType Type
        {
            get { return PropsType.SoapMachine; }
        }

        protected override string PrefabName
        {
            get
            {
                return "SoapMachine";
            }
        }

        public override void Release()
        {
        }

        /// <summary>
        /// Settings are read again on every access, and the array needs at least four entries.
        /// </summary>
        public static float TheEffectiveTime
        {
            get
            { 
                return PropsSetting.Instance.GetPropsProperty(PropsType.SoapMachine)[1];
            }
        }

        public static float LaunchFrequency
        { 
            get
            {
                return PropsSetting.Instance.GetPropsProperty(PropsType.SoapMachine)[0];
            }
        }
        
        public static float BulletRange
        {
            get
            { 
                return PropsSetting.Instance.GetPropsProperty(PropsType.SoapMachine)[2];
            }
        }
        
        public static float BulletSpeed
        {
            get
            { 
                return PropsSetting.Instance.GetPropsProperty(PropsType.SoapMachine)[3];
            }
        }

        /// <summary>
        /// Static and shared by every bullet; the latest hit sets it. If it is null, the Equals
        /// call in ApplyEffect throws.
        /// </summary>
        public static string BulletName
        {
            get;set;
        }

        public override void ApplyEffect(PlayerController target)
        {
            string effectSource = string.Empty;
            IPlayerEffect effect = null;

            //check effect by bulletname
            if (BulletName.Equals("07ZhangYu"))
            {
                effectSource = string.Empty;
                effect = PlayerEffectFactory.Instance.BuildBlindEffect(TheEffectiveTime);
                // Registered as Blinder and credited to the target itself rather than
                // SourcePlayer.
                target.AddEffectByProps(effect, PropsType.Blinder, target);

            }
            else if (BulletName.Equals("07HaiMa"))
            {
                effectSource = string.Empty;
                effect = PlayerEffectFactory.Instance.BuildPositionLockEffect(TheEffectiveTime);
                // The position lock is registered under the PipeSender type.
                target.AddEffectByProps(effect, PropsType.PipeSender, SourcePlayer);
            }
            else
            {
                effectSource = "common_abs_soap_bullet";
                effect = PlayerEffectFactory.Instance.BuildStunEffect(TheEffectiveTime);
                target.AddEffectByProps(effect, PropsType.SoapMachine, SourcePlayer);
            }
            
            // Only the stun branch names a sound, so only it plays audio.
            if (!string.IsNullOrEmpty(effectSource) 
                && target.IsMine) // In case I'm playing the props and message broadcast is only for current player
            {
                target.Audio.PlayMapItemSound(target.transform.position, effectSource);
            }
        }
    }
}
