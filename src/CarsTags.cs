/// <summary>
/// A catalogue car: idcar is its row, and purchased is 1 when owned.
/// </summary>
public class CarsTags
{
	public int idcar;
	public string model;
	public int power;
	public int rpm;
	public int topspeed;
	public string tiretype;
	public int purchased;
}
