using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One pending API call; the callback receives this same object, so it can read both the raw answer
/// JSON and the parsed answer.
/// </summary>
public class ODKApiRequest
{
    /// <summary>
    /// Id for callback
    /// </summary>
    public string id;
    /// <summary>
    /// API call name
    /// </summary>
    public string method;

    /// <summary>
    /// Object with call parameters
    /// </summary>
    public object parameters;

    /// <summary>
    /// Callback to be executed on finish the method
    /// </summary>
    public Action<ODKApiRequest> callback;

    /// <summary>
    /// Is request has been finished
    /// </summary>
    public bool isDone;

    /// <summary>
    /// JSON string with the answer
    /// </summary>
    public string answerJSON;

    /// <summary>
    /// Hashtable with the answer
    /// </summary>
    public Hashtable answer;
}
