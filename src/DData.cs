/// <summary>
/// Holds two integers, i and q; Read fills an empty instance.
/// </summary>
public class DData {
	public int i;
	public int q;

	public DData() {}
	public DData(int i, int q)
    {
       this.i = i;
       this.q = q;
    }
}
