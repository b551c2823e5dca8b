namespace LorvaTo.SDK.SDKHelper
{
    /// <summary>
    /// How long an Android toast stays on screen (android.widget.Toast).
    /// </summary>
    public enum AndroidToast
    {
        LENGTH_SHORT = 0,
        LENGTH_LONG = 1
    }
}
