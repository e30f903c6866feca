// Stands in for Prime31's Play Games score entry: a plain holder of name, rank and value.
public class GPGScore
{
	public string displayName;
	public double rank;
	public long value;

	public GPGScore()
	{
	}

	public GPGScore(string displayName, double rank, long value)
	{
		this.displayName = displayName;
		this.rank = rank;
		this.value = value;
	}
}
