/*
 * Maps a PropsType value to a newly created prop object. BuildProps covers active props, their
 * group variants and a few obstacles. BuildPassiveProps covers props bound to a
 * PassivePropsPlatform and hands that platform to each constructor. Every call allocates a new
 * object, so results share nothing except the single factory instance. A type not matched in a
 * switch gives null, so callers must handle a null return.
 */
using UnityEngine;
using LorvaTo.Server.Shared;
namespace LorvaTo.Ragerun
{  //工厂类生产具体的Props的实例
    public class PropsFactory
    {
        /// <summary>
        /// Created on the first read of Instance and reused afterwards; the factory keeps no other
        /// state.
        /// </summary>
        static PropsFactory _Instance;
        /// <summary>
        /// Private, so the only way to get a factory is through Instance.
        /// </summary>
        PropsFactory() { }
        public static PropsFactory Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new PropsFactory();
                }
                return _Instance;
            }
        }
        /// <summary>
        /// Returns null for any type this switch does not list. For example, FragileObjects gives
        /// null here because only BuildPassiveProps builds it.
        /// </summary>
        public IProps BuildProps(PropsType type)
        {
            IProps newProps = null;
            switch (type)
            {
                case PropsType.Oil:
                    newProps = new PropsOil();
                    break;
                case PropsType.Thunder:
                    newProps = new PropsThunder();
                    break;
                case PropsType.NiMaShield:
                    newProps = new PropsNiMaShield();
                    break;
                case PropsType.Rocket:
                    newProps = new PropsRocket();
                    break;
                case PropsType.Refine:
                    newProps = new PropsRefine();
                    break;
                case PropsType.NiMaEmperor:
                    newProps = new PropsNiMaEmperor();
                    break;
                case PropsType.FireAcceleration:
                    newProps = new PropsFireAcceleration();
                    break;
                case PropsType.TorroVelFlywheel:
                    newProps = new PropsTorroVelFlywheel();
                    break;
                case PropsType.Blinder:
                    newProps = new PropsBlinder();
                    break;
                case PropsType.Bubble:
                    newProps = new PropsBubble();
                    break;
                case PropsType.TornadoGenerator:
                    newProps = new PropsTornadoGenerator();
                    break;
                case PropsType.SpiderNet:
                    newProps = new PropsSpiderNet();
                    break;
                case PropsType.MentalDisturbance:
                    newProps = new PropsMentalDisturbance();
                    break;
                case PropsType.Bigben:
                    newProps = new PropsBigBen();
                    break;
                case PropsType.GluePool:
                    newProps = new PropsGluePool();
                    break;
                case PropsType.AceelerationStrip:
                    newProps = new PropsAceelerationStrip();
                    break;
                case PropsType.DecelerationStrip:
                    newProps = new PropsDecelerationStrip();
                    break;
                // The enum name and the class differ here: SoapMachine builds PropsSOAPBullet,
                // while SOAPSwitcher is built only by BuildPassiveProps.
                case PropsType.SoapMachine:
                    newProps = new PropsSOAPBullet();
                    break;
                case PropsType.PaperAirplane:
                    newProps = new PropsPaperAirplane();
                    break;
                case PropsType.IronBallChain:
                    newProps = new PropsIronBallChain();
                    break;
                case PropsType.Magnet:
                    newProps = new PropsMagnet();
                    break;
                case PropsType.PipeSender:
                    newProps = new PropsPipeSender();
                    break;
                case PropsType.SupperPotion:
                    newProps = new PropsSupperPotion();
                    break;
                case PropsType.NimaMace:
                    newProps = new PropsNimaMace();
                    break;
                // Only skills 09, 04 and 08 are active props. SpecialSkill10 appears only in
                // BuildPassiveProps, and it builds nothing there.
                case PropsType.SpecialSkill09:
                    newProps = new SpecialSkill09();
                    break;
                case PropsType.SpecialSkill04:
                    newProps = new SpecialSkill04();
                    break;
                case PropsType.SpecialSkill08:
                    newProps = new SpecialSkill08();
                    break;
                case PropsType.GroupBubble:
                    newProps = new PropsGroupBubble();
                    break;
                case PropsType.GroupFireAcc:
                    newProps = new PropsGroupFireAcceleration();
                    break;
                case PropsType.GroupRefine:
                    newProps = new PropsGroupRefine();
                    break;
                // Coco takes no argument. Urchin, PowerGrid, Thorns and Ghost are given a null
                // platform here, while BuildPassiveProps builds the same four types with a real
                // platform, so each can exist in both forms.
                case PropsType.Coco:
                    newProps = new ObstacleCoco();
                    break;
                case PropsType.Urchin:
                    newProps = new ObstacleUrchin(null);
                    break;
                case PropsType.PowerGrid:
                    newProps = new ObstaclePowerGrid(null);
                    break;
                case PropsType.Thorns:
                    newProps = new ObstacleThorns(null);
                    break;
                case PropsType.Ghost:
                    newProps = new ObstacleGhost(null);
                    break;
            }
            return newProps;
        }
        /// <summary>
        /// Each passive prop receives the platform it belongs to; types not listed return null.
        /// </summary>
        public PassiveProps BuildPassiveProps(PropsType type, PassivePropsPlatform platform)
        {
            PassiveProps newPassiveProps = null;
            switch (type)
            {
                case PropsType.FragileObjects:
                    newPassiveProps = new PropsFragileObjects(platform);
                    break;
                case PropsType.BigbenSwitcher:
                    newPassiveProps = new PropsBigBenSwitcher(platform);
                    break;
                case PropsType.SOAPSwitcher:
                    newPassiveProps = new PropsSOAPSwitcher(platform);
                    break;
                case PropsType.OrganDoor:
                    newPassiveProps = new ObstacleOrganDoor(platform);
                    break;
                case PropsType.OrganDoorSwitcher:
                    newPassiveProps = new ObstacleOrganDoorSwitcher(platform);
                    break;
                case PropsType.QuickSand:
                    newPassiveProps = new PropsQuickSand(platform);
                    break;
                case PropsType.CollisionDoor:
                    newPassiveProps = new ObstacleCollisionDoor(platform);
                    break;
                case PropsType.OneTimeRoad:
                    newPassiveProps = new PropsOneTimeRoad(platform);
                    break;
                case PropsType.MagicBox:
                    newPassiveProps = new PropsMagicBox(platform);
                    break;
                case PropsType.SlipperyGround:
                    newPassiveProps = new PropsSlipperyGround(platform);
                    break;
                // The enum value ObstacleGeyser builds the class ObstacleGeyserCollecion.
                case PropsType.ObstacleGeyser:
                    newPassiveProps = new ObstacleGeyserCollecion(platform);
                    break;
                case PropsType.SpringSeat:
                    newPassiveProps = new ObstacleSpringSeat(platform);
                    break;
                case PropsType.Urchin:
                    newPassiveProps = new ObstacleUrchin(platform);
                    break;
                case PropsType.PowerGrid:
                    newPassiveProps = new ObstaclePowerGrid(platform);
                    break;
                case PropsType.Thorns:
                    newPassiveProps = new ObstacleThorns(platform);
                    break;
                case PropsType.Ghost:
                    newPassiveProps = new ObstacleGhost(platform);
                    break;
                // Matched but left unassigned, so SpecialSkill10 returns null just like an
                // unlisted type.
                case PropsType.SpecialSkill10:
                    break;
            }
            return newPassiveProps;
        }
    }
}
