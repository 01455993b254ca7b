using UnityEngine;

/// <summary>
/// Difficult setting.
/// The global class to handle the difficult of the gameplay.
/// 
/// </summary>
public class DifficultSetting : MonoBehaviour
{
	/// <summary>
	/// Tuning values for the run; distances and gap sizes are in world units.
	/// </summary>
	public float distance = 7000;
	public float speed = 300;
	
	public Vector2 gapRangeMax = new Vector2(500, 300);
	public Vector2 gapRangeMin = new Vector2(200, 100);
	
	/// <summary>
	/// Percentages, rolled against 0 to 99, so 50 means half.
	/// </summary>
	public int probabilityOfGap = 50;
	public int probabilityOfCloseGap = 50;
	
	public int probabilityCoinSector = 20;
	public int probabilitySpecialPattern = 10;
	
	public int enemiesCountPerSector = 3;
	public int obstaclesCountPerSector = 3;
	public int zombiesCountPerSector = 3;
}
