/// <summary>
/// Callbacks the screens pass around: a screen's end or selection (with what was chosen), a plain notice,
/// and the progress of a download (part done, bytes done, bytes in all).
/// </summary>
public delegate void UICallBack(params object[] _objs);

/// <summary>
/// UIVoidCallBack and VoidCallBack have the same shape but are separate types, not assignable to
/// each other.
/// </summary>
public delegate void UIVoidCallBack();

public delegate void VoidCallBack();

public delegate void ProgressCallBack(float _progress, long _done, long _total);
