/// <summary>
/// Plain data record holding an address, a long date and filename.
/// </summary>
public class TelletiaCacheItem
{
	public string adress;
	public long unixDate;
	public string filename;
}
