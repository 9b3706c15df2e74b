/// <summary>
/// Circuit data; the unlock popup shows its name and moneyToUnlock price.
/// </summary>
public class TracksTags
{
	public int idtrack;
	public string name;
	public int moneyToUnlock;
	public int purchased;
}
