using System.Collections.Generic;
using UnityEngine;

// One level's score. A class: BubbleProgress writes star on the instance PuzzleCtrl later reports.
public class ScoreInfo
{
	public int score;
	public int popScore;
	public int dropScore;
	// -1 = no combo running, the same value a shot that pops nothing leaves behind.
	public int popCombo = -1;
	public int dropCombo = -1;
	public int star;

	public List<Vector3> popComboPositions = new List<Vector3>();
	public List<Vector3> dropComboPositions = new List<Vector3>();

	public int[] popComboMultiple = bubbleData.ComboMultiple.pop;
	public int[] dropComboMultiple = bubbleData.ComboMultiple.drop;
}
