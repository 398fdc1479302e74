/*
 * Holds one API call: the method and parameters going out, and the raw JSON and parsed Hashtable
 * coming back.
 */
using System;
using System.Collections;

public class VKApiRequest
{
    public string id;
    public string method;

    public object parameters;

    public Action<VKApiRequest> callback;
    public bool isDone;

    public string answerJSON;
    public Hashtable answer;
}
