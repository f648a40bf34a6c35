/// <summary>
/// The player's rank division, stars and points; GetData fetches the division's config row.
/// </summary>
public class RankDivision
{
	public DataGvgDanRanking GetData()
	{
		return SingletonBase<ConfigDataModel>.getInstance().GetDivisionData(this.division);
	}

	public int division;

	public int star;

	public int integral;
}
