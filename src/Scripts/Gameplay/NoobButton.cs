/// <summary>Called when the novice guide's button for jump, props or skill is touched.</summary>
public delegate void NoobButton();
