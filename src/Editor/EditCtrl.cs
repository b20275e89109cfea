using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Board painter of the level editor. A touch places a copy of currentBubble (the brush) in the cell
/// under it, replacing any bubble already there. The board is kept as BubbleHandler widgets.
/// </summary>
public class EditCtrl : MonoBehaviour
{
    public Data.Bubble currentBubble = new Data.Bubble();

    public Camera cam;

    private List<BubbleHandler> bubbles = new List<BubbleHandler>();

    void Update()
    {
        if (!Input.GetMouseButtonDown(0))
            return;

        Vector3 pos = transform.InverseTransformPoint(cam.ScreenToWorldPoint(Input.mousePosition));
        Point point = Coordinate.WorldToPuzzle(pos);

        // Odd rows hold one cell fewer; touches off the board place nothing.
        if (point.x < 0 || point.y < 0 || point.x > Coordinate.width - 1 - point.y % 2)
            return;

        Put(point.x, point.y, currentBubble);
    }

    public void Init()
    {
        for (int i = 0; i < bubbles.Count; i++)
            Destroy(bubbles[i].gameObject);
        bubbles.Clear();
    }

    public void Delete()
    {
        Init();
    }

    public void LevelLoad(Data.Level level)
    {
        for (int i = 0; i < level.bubbles.Length; i++)
            Put(level.bubbles[i].x, level.bubbles[i].y, level.bubbles[i]);
    }

    public Data.Bubble[] GetBubbles()
    {
        return bubbles.Select(item => item.bubbleInfo).ToArray();
    }

    /// <summary>
    /// Draws a copy of `bubble` at cell (x, y), as BubbleGrid.Create does, but keeps colour 99 as it is.
    /// </summary>
    private void Put(int x, int y, Data.Bubble bubble)
    {
        BubbleHandler old = bubbles.Find(item => item.bubbleInfo.x == x && item.bubbleInfo.y == y);
        if (old != null)
        {
            bubbles.Remove(old);
            Destroy(old.gameObject);
        }

        Data.Bubble data = new Data.Bubble();
        data.x = x;
        data.y = y;
        data.c = bubble.c;
        data.t = bubble.t;

        BubbleHandler pBubble = Widget.Create<BubbleHandler>();
        pBubble.transform.parent = transform;
        pBubble.transform.localPosition = Coordinate.PuzzleToWorld(x, y);
        pBubble.transform.localScale = Vector3.one * Coordinate.sizeX;
        pBubble.name = "bubble";
        pBubble.SetData(data, false);

        bubbles.Add(pBubble);
    }
}
