using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
	/// <summary>
	/// Carries only the OrganDoor type. It overrides no effect or animation.
	/// </summary>
	public class ObstacleOrganDoor : PassiveProps
    {
		#region public property

		/// <summary>
		/// Type of this prop
		/// </summary>
		public override PropsType Type
		{
			get { return PropsType.OrganDoor; }
		}

		#endregion
		#region public function

		/// <summary>
		/// Stores a reference to the platform it is in
		/// </summary>
		public ObstacleOrganDoor(PassivePropsPlatform platform) : base(platform) { }
		#endregion
	}
}
