/*
 * Swaps the element held by a grid cell's GridElement for a new kind of node: start, collection,
 * end, multi-end, blocked, bridge or empty. Each method copies the old node's GridPosition onto
 * the new one and wires in the cell's own SpriteRenderer and transform. Because every method reads
 * gridPoint.node first, each cell must already hold a node. Start points also register a moving
 * path object through GridPathObjects. End, multi-end and bridge cells instantiate the
 * BridgeTemplate prefab from Resources at the cell's x and y, each at its own fixed z depth.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridNodeInitialiser : MonoBehaviour 
{
    private static GridNodeInitialiser _instance;
    
    /// <summary>
    /// Returns the cached component; on first use it searches the scene, and the as cast leaves
    /// null if no GridNodeInitialiser exists.
    /// </summary>
    public static GridNodeInitialiser Instance
    {
        get
        {
            if (_instance != null)
            {
                return _instance;
            }

            
            _instance = FindObjectOfType(typeof(GridNodeInitialiser)) as GridNodeInitialiser;

            return _instance;
        }
    }

    public void AddPoint(int id, GridElement gridPoint, IGridElement element, int spriteId)
    {
        // The position must be read before the swap, since the incoming element does not carry the
        // cell's coordinates.
        IntVector2 prevPos = gridPoint.node.GridPosition;

        gridPoint.node = element;
        gridPoint.node.Sprite = gridPoint.gameObject.GetComponent<SpriteRenderer>();
        gridPoint.node.GridPosition = prevPos;
        GridStartElement startElement = element as GridStartElement;
        // SpriteId is written through the GridStartElement cast, so the passed element is expected
        // to be a start element.
        startElement.SpriteId = spriteId;
        // Bounds is the highest column index, e.g. a grid 6 wide gives 5.
        GridPathObjects.Instance.InitialisePointObject(id, gridPoint.gameObject.transform, gridPoint, Grid.GridSize.x - 1, spriteId);
        gridPoint.node.SpritePos = gridPoint.transform;
        gridPoint.node.Init();
        // LineIds[0] is written after Init, so by then LineIds must be an array with at least one
        // slot; it ties this cell to line id.
        gridPoint.node.LineIds[0] = id;

        gridPoint.node.UpdateGraphic();
    }

    public void AddCollectionPoint(int id, GridElement gridPoint, IGridElement element, int spriteId)
    {
        IntVector2 prevPos = gridPoint.node.GridPosition;

        gridPoint.node = element;
        gridPoint.node.Sprite = gridPoint.gameObject.GetComponent<SpriteRenderer>();
        gridPoint.node.GridPosition = prevPos;
        // Unlike AddPoint, the sprite id goes through the node interface and no path object is
        // created.
        gridPoint.node.SpriteId = spriteId;
        gridPoint.node.Init();
        gridPoint.node.LineIds[0] = id;
        gridPoint.node.SpritePos = gridPoint.transform;
        gridPoint.node.UpdateGraphic();

        GridCollectionElement collectionelement = gridPoint.node as GridCollectionElement;
        // The collection id is the same value as the line id stored in LineIds[0].
        collectionelement.CollectionId = id;
    }

    public void AddEndElement(int id, GridElement gridPoint, IGridElement element, List<GridElement> requiredPoints, int spriteId)
    {
        // This instance is used as the end element's homePoint sprite, at depth -0.2.
        GameObject bridge = Instantiate(Resources.Load<GameObject>("GameExtras/BridgeTemplate"), new Vector3(gridPoint.transform.position.x, gridPoint.transform.position.y, -0.2f), Quaternion.identity);
        IntVector2 prevPos = gridPoint.node.GridPosition;

        gridPoint.node = element;
        gridPoint.node.Sprite = gridPoint.gameObject.GetComponent<SpriteRenderer>();
        gridPoint.node.GridPosition = prevPos;
        gridPoint.node.SpriteId = spriteId;
        gridPoint.node.SpritePos = gridPoint.transform;
        GridEndElement endElement = gridPoint.node as GridEndElement;
        endElement.homePoint = bridge.GetComponent<SpriteRenderer>();
        gridPoint.node.Init();
        gridPoint.node.LineIds[0] = id;
        gridPoint.node.UpdateGraphic();

        // The list of cells that must be completed is attached after the graphic update.
        endElement.RequiredCompletedPoints = requiredPoints;

        // This is an exact runtime-type test, so a subclass of GridStartElement would not match.
        if (element.GetType() == typeof(GridStartElement))
            GridPathObjects.Instance.InitialisePointObject(id, gridPoint.gameObject.transform, gridPoint, Grid.GridSize.x - 1, spriteId);
    }

    public void AddMultiEndPoint(GridElement gridPoint, int id1, int id2, int spriteId)
    {
        GameObject bridge = Instantiate(Resources.Load<GameObject>("GameExtras/BridgeTemplate"), new Vector3(gridPoint.transform.position.x, gridPoint.transform.position.y, -0.2f), Quaternion.identity);
        IntVector2 prevPos = gridPoint.node.GridPosition;

        // The element kind is fixed here rather than passed in, and the cell carries two line ids.
        gridPoint.node = new GridMultiEndElement();
        gridPoint.node.SpriteId = spriteId;
        gridPoint.node.SpritePos = gridPoint.transform;
        GridMultiEndElement multiendElement = gridPoint.node as GridMultiEndElement;
        multiendElement.homePoint = bridge.GetComponent<SpriteRenderer>();
        gridPoint.node.Init();
        gridPoint.node.LineIds[0] = id1;
        // After Init, LineIds must hold at least two entries for this write.
        gridPoint.node.LineIds[1] = id2;
        // Here Sprite and GridPosition are set after Init rather than before it.
        gridPoint.node.Sprite = gridPoint.gameObject.GetComponent<SpriteRenderer>();
        gridPoint.node.GridPosition = prevPos;
        gridPoint.node.UpdateGraphic();
    }

    public void AddBlankPoint(GridElement gridPoint)
    {
        IntVector2 prevPos = gridPoint.node.GridPosition;
        // SpritePos is assigned to the outgoing node, before the replacement is created.
        gridPoint.node.SpritePos = gridPoint.transform;
        gridPoint.node = new GridBlockedElement();
        gridPoint.node.Init();

        gridPoint.node.Sprite = gridPoint.gameObject.GetComponent<SpriteRenderer>();
        // Clearing the sprite leaves the blocked cell rendering nothing.
        gridPoint.node.Sprite.sprite = null;
        gridPoint.node.GridPosition = prevPos;
        gridPoint.node.UpdateGraphic();
    }

    public void AddBridgePoint(GridElement gridPoint)
    {
        // Two instances are made: the vertical one at depth -1 and the horizontal one at -1.5, so
        // the two sit at different depths.
        GameObject bridge = Instantiate(Resources.Load<GameObject>("GameExtras/BridgeTemplate"), new Vector3(gridPoint.transform.position.x, gridPoint.transform.position.y, -1f), Quaternion.identity);
        GameObject horiBridge = Instantiate(Resources.Load<GameObject>("GameExtras/BridgeTemplate"), new Vector3(gridPoint.transform.position.x, gridPoint.transform.position.y, -1.5f), Quaternion.identity);
        IntVector2 prevPos = gridPoint.node.GridPosition;

        gridPoint.node = new GridBridgeElement();
        gridPoint.node.GridPosition = prevPos;
        gridPoint.node.Sprite = gridPoint.gameObject.GetComponent<SpriteRenderer>();
        GridBridgeElement bridgeElement = gridPoint.node as GridBridgeElement;
        bridgeElement.bridgeSprite = bridge.GetComponent<SpriteRenderer>();
        bridgeElement.horizontalSprite= horiBridge.GetComponent<SpriteRenderer>();
        gridPoint.node.SpritePos = gridPoint.transform;
        // No UpdateGraphic call follows Init for bridge cells.
        gridPoint.node.Init();
    }

    public void AddEmptyElement(GridElement gridPoint)
    {
        IntVector2 prevPos = gridPoint.node.GridPosition;
        gridPoint.node = new GridEmptyElement();
        gridPoint.node.GridPosition = prevPos;
        gridPoint.node.Init();

        gridPoint.node.Sprite = gridPoint.gameObject.GetComponent<SpriteRenderer>();
        // A blank tile is shown using sprite id 0 of the BlankTile type.
        gridPoint.node.Sprite.sprite = GridSprites.Instance.GetSprite(0, SpriteDefinitions.SpriteTypes.BlankTile);
    }

}
