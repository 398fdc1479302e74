/// <summary>
/// Stand-in for the Odnoklassniki social network's API, which cannot be reached here: like the
/// offline API it signs nobody into the network and its payments always answer unpaid.
/// </summary>
public class OdnoklassnikiAPI : OfflineAPI
{
    public override string Name
    {
        get { return "odnoklassniki"; }
    }

    public override string UserIdPrefix
    {
        get { return "ok"; }
    }
}
