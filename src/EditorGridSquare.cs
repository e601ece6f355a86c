/*
 * Holds one editor grid cell's position, its line ids and role flags, and its sprite. Init binds
 * the cell to the shared EditorGridInfo, and ResetSquare uses that info's blank sprite to return
 * the cell to its free state.
 */
using UnityEngine;


public class EditorGridSquare : MonoBehaviour 
{
	//---------Variables--------------
	public IntVector2 gridPosition;
	private EditorGridInfo gridInfo;

    public int lineId;
    public int secondaryLineId;

    public bool isBridge;
    public bool isEmpty;
    public bool isBlocked;
    public bool isMultiEnd;
    public bool isStart;
    public bool isEnd;
    public bool isCollectable;
    public SpriteRenderer sprite;


	//---------Functions---------------
	public void Init(IntVector2 position, EditorGridInfo info)
	{
		gridInfo = info;
		lineId = EditorGridInfo._FREE;
		gridPosition = position;
		sprite = gameObject.GetComponent<SpriteRenderer>();

		sprite.sprite = info.blankSprite;
		// An alpha of 100 out of 255 draws the blank cell semi-transparent, and ResetSquare
		// repeats this exact colour.
		sprite.color = new Color32(255, 255, 255, 100);
	}

	public void ResetSquare()
	{
        lineId = EditorGridInfo._FREE;
        secondaryLineId = EditorGridInfo._FREE;
        isBridge = false;
        isEmpty = false;
        isBlocked = false;
        isMultiEnd = false;
        isStart = false;
        isEnd = false;
        isCollectable = false;

        // Init must have run first, since gridInfo and sprite are only set there.
        sprite.sprite = gridInfo.blankSprite;
        sprite.color = new Color32(255, 255, 255, 100);
	}



}
