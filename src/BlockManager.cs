using UnityEngine;

/// <summary>
/// One cell of the GamePlay board (GamePlay._BlockList[i][j]): its tile, the candy on it (null when
/// empty), the cell type and the column it refills.
/// </summary>
public class BlockManager
{
	public GameObject _Candy;
	public Transform _Block;
	public GameObject _BlockOuterSprite;
	public int _BlockType;
	public int _ColumnID;
}
