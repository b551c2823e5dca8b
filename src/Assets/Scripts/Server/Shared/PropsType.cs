namespace LorvaTo.Server.Shared
{
    /// <summary>
    /// Props and map items. The values are the server's item ids and index the props tables:
    /// the first 19 are the droppable single props, then the other props, map props and obstacles,
    /// then the three group props and, behind them, the six obstacles added last.
    /// </summary>
    public enum PropsType
    {
        Thunder = 0,
        Rocket = 1,
        IronBallChain = 2,
        FireAcceleration = 3,
        Bubble = 4,
        Blinder = 5,
        Magnet = 6,
        TorroVelFlywheel = 7,
        SupperPotion = 8,
        NiMaEmperor = 9,
        SpiderNet = 10,
        Refine = 11,
        TornadoGenerator = 12,
        SoapMachine = 13,
        Oil = 14,
        MentalDisturbance = 15,
        PaperAirplane = 16,
        NiMaShield = 17,
        PipeSender = 18,

        NimaMace = 19,
        GluePool = 20,
        Bigben = 21,
        AceelerationStrip = 22,
        DecelerationStrip = 23,
        SpecialSkill04 = 24,
        SpecialSkill08 = 25,
        SpecialSkill09 = 26,
        SpecialSkill10 = 27,
        FragileObjects = 28,
        BigbenSwitcher = 29,
        SOAPSwitcher = 30,
        QuickSand = 31,
        CollisionDoor = 32,
        OneTimeRoad = 33,
        MagicBox = 34,
        SlipperyGround = 35,
        Urchin = 36,
        Thorns = 37,
        Coco = 38,
        Orange = 39,
        ForwardConveyor = 40,
        BackwardConveyor = 41,

        GroupBubble = 42,
        GroupRefine = 43,
        GroupFireAcc = 44,

        Ghost = 45,
        PowerGrid = 46,
        OrganDoor = 47,
        OrganDoorSwitcher = 48,
        SpringSeat = 49,
        ObstacleGeyser = 50
    }
}
