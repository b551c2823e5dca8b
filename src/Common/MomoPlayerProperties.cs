/*
 * Single-letter keys used in the player property tables that GamePlayer.LoadData reads. Properties
 * lists all ten keys in declaration order.
 */
namespace LorvaTo.Server.Shared
{
	public static class  MomoPlayerProperties
	{
		/// <summary>
		/// Each key must stay unique, because LoadData looks every one of them up in the same
		/// table.
		/// </summary>
		public const string Id = "i";
		public const string RoleId = "r";
		public const string ServerId = "s";
		public const string Name = "n";
		public const string Position = "p";
		public const string Level = "l";
        public const string Character = "c";
		public const string IsMaster = "m";
        public const string Effects = "e";
		public const string VIP = "v";

        public static readonly string[] Properties = new string[]
        {
			MomoPlayerProperties.Id,
			MomoPlayerProperties.RoleId,
			MomoPlayerProperties.ServerId,
			MomoPlayerProperties.Name,
			MomoPlayerProperties.Position,
			MomoPlayerProperties.Level,
            MomoPlayerProperties.Character,
            MomoPlayerProperties.IsMaster,
            MomoPlayerProperties.Effects,
			MomoPlayerProperties.VIP
		};
	}
}
