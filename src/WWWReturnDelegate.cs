using UnityEngine;

/// <summary>
/// Called when a URLFileLoader download ends, with the arguments given at the request.
/// </summary>
public delegate void WWWReturnDelegate(WWW www, object arguments);
