namespace LorvaTo.Client
{
    /// <summary>
    /// An item the player can pay for (items and character skins).
    /// </summary>
    public interface IPayableItem
    {
    }
}
