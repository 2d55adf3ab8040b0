/// <summary>
/// Holds one integer score; ToString prints just that number, so 42 gives "42".
/// </summary>
public class ScoreInfo
{
	#region API
	
	public int Score;
	
	public override string ToString(){
		return Score.ToString();
	}
	
	#endregion
}
