/// <summary>What a won level hands to its complete screen: the level, the score and the stars.</summary>
public class LevelCompleteData
{
	public int levelNo;
	public int score;
	public int ratings;

	public LevelCompleteData (int levelNo, int score, int ratings)
	{
		this.levelNo = levelNo;
		this.score = score;
		this.ratings = ratings;
	}
}
