/// <summary>
/// Called when a Google Play sign-in ends, with whether the player is signed in.
/// </summary>
public delegate void LoginDelegate(bool pValue);
