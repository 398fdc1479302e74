/// <summary>
/// Receives the answer of a PHP request, with the request's name and its random id.
/// </summary>
public delegate void RequestCallback(string response, string requestName, int rnd);
