/*
 * Holds the puzzle board as a width-by-depth array of BubbleHandler references indexed by hex cell
 * (x column, y row), and answers the board queries made of it. Init sizes and clears the array,
 * Create builds bubble objects from level data, Set places a fired bubble (growing the array
 * through ExtendGrid when it lands past the last row) and Destroy empties a cell. Most query
 * methods scan the whole array and filter by bubbleInfo.t or by state, while GetUnLinkBubble walks
 * Coordinate.GetNeighborPoints from the top row to find loose bubbles. A GhostAlways bubble
 * overwritten by Set is parked in remainGhostBubble until SetRemainGhost puts it back or destroys
 * it.
 */
using UnityEngine;

using System.Collections.Generic;
using CommonBehaviour;

using System;

public class BubbleGrid : MonoBehaviour
{
    /// <summary>
    /// Cell [x, y] holds the bubble at column x, row y, or null when empty; every scan below treats
    /// null as vacant.
    /// </summary>
    private BubbleHandler[,] grid;
    /// <summary>
    /// Set to a GhostAlways bubble that Set overwrote; kept here until SetRemainGhost runs, and
    /// cleared by Init.
    /// </summary>
    private BubbleHandler remainGhostBubble;
    int width;
    int depth;
    /// <summary>
    /// Fraction of Coordinate.sizeX used as the hit radius in IsCollidingBubble; with a size of 1,
    /// a bubble centre within 0.59 of the shot line counts as a hit.
    /// </summary>
    private float collisionRate = 0.59f;

    public BubbleGrid()
    {
    }

    /// <summary>
    /// Destroys the previous board's bubble objects before reallocating, so calling it twice never
    /// leaves orphaned objects; on the first call grid is null and width/depth are 0, so the loops do
    /// nothing.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < width; ++i)
        {
            for (int j = 0; j < depth; ++j)
            {
                if (grid[i, j] != null)
                {
                    UnityEngine.Object.Destroy(grid[i, j].gameObject);
                }
            }
        }

        // Width follows Coordinate.width while depth starts at 100 rows; deeper rows are added
        // later by ExtendGrid.
        this.width =Coordinate.width;
        this.depth = 100;
        this.grid = new BubbleHandler[this.width, this.depth];
        this.remainGhostBubble = null;
    }

    public BubbleHandler[,] Grid
    {
        get
        {
            return this.grid;
        }
    }

    /// <summary>
    /// Grows the board by 50 rows, keeping every existing cell at the same index; the new rows
    /// start null. Example: a 100-deep grid becomes 150 deep with rows 100 to 149 empty.
    /// </summary>
    public void ExtendGrid()
    {
        // Width is fixed at 11 here, so this copy depends on width staying 11.
        BubbleHandler[,] tempGrid = new BubbleHandler[Coordinate.width, depth + 50];

        // Copies with the old width and depth, so only cells that existed before are read from the
        // old array.
        for (int i = 0; i < width; ++i)
        {
            for (int j = 0; j < depth; ++j)
            {
                tempGrid[i, j] = this.grid[i, j];
            }
        }

        this.width = Coordinate.width;
        this.depth = this.depth + 50;
        // A second array is allocated and filled from tempGrid; only the references are copied, so
        // the same bubble objects stay on the board.
        this.grid = new BubbleHandler[width, depth];

        for (int i = 0; i < width; ++i)
        {
            for (int j = 0; j < depth; ++j)
            {
                this.grid[i, j] = tempGrid[i, j];
            }
        }
    }

    /// <summary>
    /// Counts all occupied cells of any type or state.
    /// </summary>
    public int GetRemainCount()
    {
        int ret = 0;

        for (int i = 0; i < width; ++i)
        {
            for (int j = 0; j < depth; ++j)
            {
                if (grid[i, j] != null)
                {
                    ret++;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// This counter and the carrot and wolf counters below match bubbleInfo.t only and ignore
    /// state, so a bubble that is matched or dropping still counts until its cell is cleared.
    /// </summary>
    public int GetRemainBabyCount()
    {
        int ret = 0;

        for (int i = 0; i < width; ++i)
        {
            for (int j = 0; j < depth; ++j)
            {
                if (grid[i, j] != null)
                {
                    if (grid[i, j].bubbleInfo.t == (int)BubbleType.baby)
                    {
                        ret++;
                    }
                }
            }
        }

        return ret;
    }

    public int GetRemainCarrotCount()
    {
        int ret = 0;

        for (int i = 0; i < width; ++i)
        {
            for (int j = 0; j < depth; ++j)
            {
                if (grid[i, j] != null)
                {
                    if (grid[i, j].bubbleInfo.t == (int)BubbleType.Carrot)
                    {
                        ret++;
                    }
                }
            }
        }

        return ret;
    }

    public int GetRemainWolfCount()
    {
        int ret = 0;

        for (int i = 0; i < width; ++i)
        {
            for (int j = 0; j < depth; ++j)
            {
                if (grid[i, j] != null)
                {
                    if (grid[i, j].bubbleInfo.t == (int)BubbleType.Wolf)
                    {
                        ret++;
                    }
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Returns the first Wolf met scanning column by column, lowest x then lowest y, or null when
    /// none remains.
    /// </summary>
    public BubbleHandler GetWolf()
    {
        for (int i = 0; i < width; ++i)
        {
            for (int j = 0; j < depth; ++j)
            {
                if (grid[i, j] != null)
                {
                    if (grid[i, j].bubbleInfo.t == (int)BubbleType.Wolf)
                    {
                        return grid[i, j];
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Collects the empty cells a fired bubble could occupy: every in-bounds empty neighbour of an
    /// occupied cell, each listed once. Example: a lone bubble at (5, 2) yields its empty
    /// neighbours, minus any in row 0 or past that row's last column.
    /// </summary>
    public List<Point> GetVacantPoints()
    {
        List<Point> vacantPoints = new List<Point>();

        for (int i = 0; i < width; ++i)
        {
            for (int j = 0; j < depth; ++j)
            {
                if (grid[i, j] != null)
                {
                    List<Point> neighborPoints = Coordinate.GetNeighborPoints(new Point(i, j));

                    for (int k = 0; k < neighborPoints.Count; ++k)
                    {
                        // Drops neighbours that are off the board or in row 0; odd rows hold one
                        // fewer cell (width - 1 = 10) than even rows (11), matching the offset hex
                        // layout.
                        if (neighborPoints[k].x < 0 || neighborPoints[k].y < 1 || (neighborPoints[k].y % 2 == 1 && neighborPoints[k].x >= width - 1) || (neighborPoints[k].y % 2 == 0 && neighborPoints[k].x >= width) || neighborPoints[k].y >= depth)
                        {
                            continue;
                        }

                        if (grid[neighborPoints[k].x, neighborPoints[k].y] == null)
                        {
                            // Deduplication uses Point's == operator over the whole list, so the
                            // cost grows with the square of the number of vacancies.
                            if (vacantPoints.FindIndex(item => item == new Point(neighborPoints[k].x, neighborPoints[k].y)) < 0)
                            {
                                vacantPoints.Add(new Point(neighborPoints[k].x, neighborPoints[k].y));
                            }
                        }
                    }
                }
            }
        }

        return vacantPoints;
    }

    /// <summary>
    /// Gathers the distinct colour values c of Normal, Random, baby, GhostAlways and GhostLink
    /// bubbles in first-seen scan order; other types such as Cloud, Wolf or Carrot add no colour.
    /// Returns an empty list when no such bubble remains.
    /// </summary>
    public List<int> GetRemainColor()
    {
        List<int> colors = new List<int>();

        for (int i = 0; i < this.width; ++i)
        {
            for (int j = 0; j < this.depth; ++j)
            {
                if (grid[i, j] == null)
                {
                    continue;
                }

                if (grid[i, j].bubbleInfo.t == (int)BubbleType.Normal ||
                    grid[i, j].bubbleInfo.t == (int)BubbleType.Random ||
                    grid[i, j].bubbleInfo.t == (int)BubbleType.baby ||
                    grid[i, j].bubbleInfo.t == (int)BubbleType.GhostAlways ||
                    grid[i, j].bubbleInfo.t == (int)BubbleType.GhostLink
                )
                {
                    if (colors.FindIndex(item => item == grid[i, j].bubbleInfo.c) < 0)
                    {
                        colors.Add(grid[i, j].bubbleInfo.c);
                    }
                }
            }
        }

        return colors;
    }

    public List<BubbleHandler> GetRemainBubbles()
    {
        List<BubbleHandler> bubbles = new List<BubbleHandler>();

        for (int i = 0; i < this.width; ++i)
        {
            for (int j = 0; j < this.depth; ++j)
            {
                if (this.grid[i, j] != null)
                {
                    bubbles.Add(this.grid[i, j]);
                }
            }
        }

        return bubbles;
    }

    /// <summary>
    /// Restores the parked GhostAlways bubble to its own recorded cell if that cell is empty again,
    /// or destroys its GameObject if something occupies it; either way the field is cleared, and
    /// nothing happens when no ghost is parked.
    /// </summary>
    public void SetRemainGhost()
    {
        if (this.remainGhostBubble != null)
        {
            if (this.grid[this.remainGhostBubble.bubbleInfo.x, this.remainGhostBubble.bubbleInfo.y] == null)
            {
                this.grid[this.remainGhostBubble.bubbleInfo.x, this.remainGhostBubble.bubbleInfo.y] = this.remainGhostBubble;
                this.remainGhostBubble = null;
            }
            else
            {
                // Resolves to UnityEngine.Object.Destroy because the argument is a GameObject, not
                // to this class's Destroy(Point) overload.
                Destroy(this.remainGhostBubble.gameObject);
                this.remainGhostBubble = null;
            }
        }
    }

    /// <summary>
    /// Marks every bubble on the board as Drop without removing it from the grid, so GetDropBubbles
    /// then returns all of them.
    /// </summary>
    public void SetAllDropState()
    {
        List<BubbleHandler> bubbles = this.GetRemainBubbles();

        for (int i = 0; i < bubbles.Count; ++i)
        {
            bubbles[i].state = BubbleState.Drop;
        }
    }

    /// <summary>
    /// Returns the largest row recorded in bubbleInfo.y among occupied cells; an empty board and a
    /// board with bubbles only in row 0 both give 0.
    /// </summary>
    public int GetHighY()
    {
        int highY = 0;

        for (int i = 0; i < this.width; ++i)
        {
            for (int j = 0; j < this.depth; ++j)
            {
                if (this.grid[i, j] != null)
                {
                    if (this.grid[i, j].bubbleInfo.y >= highY)
                    {
                        highY = this.grid[i, j].bubbleInfo.y;
                    }
                }
            }
        }

        return highY;
    }

    /// <summary>
    /// Finds bubbles that no longer hang from the top. Seeds are Control bubbles in row 0 plus
    /// every Cloud, and the list is grown breadth-first through Control neighbours.
    /// </summary>
    public List<BubbleHandler> GetUnLinkBubble()
    {
        // A row-0 bubble not in Control state is not a seed, while a Cloud is a seed whatever its
        // state.
        List<BubbleHandler> links = new List<BubbleHandler>();

        for (int i = 0; i < this.width; ++i)
        {
            for (int j = 0; j < this.depth; ++j)
            {
                if (j == 0 && this.grid[i, 0] != null && this.grid[i, 0].state == BubbleState.Control)
                {
                    links.Add(this.grid[i, 0]);
                }
                else if (this.grid[i, j] != null && grid[i, j].bubbleInfo.t == (int)BubbleType.Cloud)
                {
                    links.Add(grid[i, j]);
                }
            }
        }

        // links grows while this loop runs and its bound is re-read on each pass, so newly added
        // bubbles are expanded too; the FindIndex check stops a bubble being added twice, which
        // lets the walk end.
        for (int i = 0; i < links.Count; ++i)
        {
            List<Point> neighborPoints = Coordinate.GetNeighborPoints(new Point(links[i].bubbleInfo.x, links[i].bubbleInfo.y));

            for (int j = 0; j < neighborPoints.Count; ++j)
            {
                BubbleHandler target = this.Get(neighborPoints[j]);

                if (target != null)
                {
                    if (target.state == BubbleState.Control)
                    {
                        if (links.FindIndex(item => item == target) < 0)
                        {
                            links.Add(target);
                        }
                    }
                }
            }
        }

        // Everything not reached is loose, except bubbles already in Match state; seeds such as
        // Clouds are in links and so are never listed here.
        List<BubbleHandler> unLinks = new List<BubbleHandler>();

        for (int i = 0; i < this.width; ++i)
        {
            for (int j = 0; j < this.depth; ++j)
            {
                if (this.grid[i, j] != null && links.FindIndex(item => item == this.grid[i, j]) < 0 && this.grid[i, j].state != BubbleState.Match)
                {
                    unLinks.Add(this.grid[i, j]);
                }
            }
        }

        return unLinks;
    }

    /// <summary>
    /// A Cloud counts as loose when none of its direct neighbours is in Control state.
    /// </summary>
    public List<BubbleHandler> GetUnLinkCloud()
    {
        // Only Control-state neighbours anchor a Cloud, so a Cloud touching only other Clouds or
        // matched bubbles is reported, as is a Cloud with no neighbours at all.
        List<BubbleHandler> unLinkClouds = new List<BubbleHandler>();

        for (int i = 0; i < this.width; ++i)
        {
            for (int j = 0; j < this.depth; ++j)
            {
                if (this.grid[i, j] != null && this.grid[i, j].bubbleInfo.t == (int)BubbleType.Cloud)
                {
                    List<BubbleHandler> neighborBubbles = this.GetNeighborBubbles(this.grid[i, j]);
                    bool isLink = false;

                    for (int k = 0; k < neighborBubbles.Count; ++k)
                    {
                        if (neighborBubbles[k].state == BubbleState.Control)
                        {
                            isLink = true;
                            break;
                        }
                    }

                    if (!isLink)
                    {
                        unLinkClouds.Add(this.grid[i, j]);
                    }
                }
            }
        }

        return unLinkClouds;
    }

    /// <summary>
    /// Builds a new bubble object for a level-data entry and stores it at the entry's x, y; the
    /// entry is copied, so the random colour pick below leaves the level data unchanged.
    /// </summary>
    public void Create(Data.Bubble bubble, int[] color)
    {
        Vector3 pos = Coordinate.PuzzleToWorld(bubble.x, bubble.y);
        pos.z = 0.0f;
        Data.Bubble bubbleCopy = new Data.Bubble();
        bubbleCopy.x = bubble.x;
        bubbleCopy.y = bubble.y;
        bubbleCopy.c = bubble.c;
        bubbleCopy.t = bubble.t;

        // A Random type or a random colour gets one value drawn uniformly from color, so color
        // must hold at least one value here or the index fails.
        if (bubbleCopy.t == (int)BubbleType.Random || bubbleCopy.c == (int)BubbleColor.random)
        {
            bubbleCopy.c = color[UnityEngine.Random.Range(0, color.Length)];
        }

        BubbleHandler pBubble = Widget.Create<BubbleHandler>();
        pBubble.transform.parent = this.transform;
        pBubble.transform.localPosition = pos;

        // Wolf bubbles sit 0.2 units further along negative z than the other bubbles, which all
        // start at z 0.
        if (bubbleCopy.t == (int)BubbleType.Wolf)
        {
            pBubble.transform.localPosition += Vector3.back * 0.2f;
        }

        pBubble.transform.localScale = Vector3.one * Coordinate.sizeX;
        pBubble.name = "bubble";

        pBubble.SetData(bubbleCopy, false);

        // Indexed with the entry's coordinates, which equal the copy's; x and y must already lie
        // inside the current grid.
        grid[bubble.x, bubble.y] = pBubble;
    }

    /// <summary>
    /// Bounds-checked read: any point outside 0..width-1 by 0..depth-1 yields null instead of
    /// throwing, so neighbour lookups at the edges need no checks of their own. The shorter odd-row
    /// limit is not applied here.
    /// </summary>
    public BubbleHandler Get(Point point)
    {
        if (point.x < 0 || point.y < 0 || point.x >= this.width || point.y >= this.depth)
        {
            return null;
        }

        return this.grid[point.x, point.y];
    }

    /// <summary>
    /// Returns the occupied neighbours of the bubble's recorded cell, skipping empty and off-board
    /// points.
    /// </summary>
    public List<BubbleHandler> GetNeighborBubbles(BubbleHandler bubble)
    {
        List<BubbleHandler> neighbors = new List<BubbleHandler>();
        List<Point> points = Coordinate.GetNeighborPoints(new Point(bubble.bubbleInfo.x, bubble.bubbleInfo.y));

        for (int i = 0; i < points.Count; ++i)
        {
            if (this.Get(points[i]) != null)
            {
                neighbors.Add(this.Get(points[i]));
            }
        }

        return neighbors;
    }

    /// <summary>
    /// Places an existing bubble at point: reparents it under the board, moves it to the cell's
    /// local position and rewrites its bubbleInfo coordinates, so later neighbour lookups use the
    /// new cell.
    /// </summary>
    public void Set(Point point, BubbleHandler bubble)
    {
        // The y < depth test has to come first so the lookup is not made past the current end.
        if (point.y < this.depth && this.grid[point.x, point.y] != null && this.grid[point.x, point.y].bubbleInfo.t == (int)BubbleType.GhostAlways)
        {
            // The overwritten ghost is kept so SetRemainGhost can put it back once this cell frees
            // up.
            this.remainGhostBubble = this.grid[point.x, point.y];
        }

        // Landing past the last row grows the board by 50 rows before the write below.
        if (point.y >= depth)
        {
            this.ExtendGrid();
        }

        bubble.transform.parent = this.transform;

        Vector3 pos = Coordinate.PuzzleToWorld(point);

        bubble.transform.localPosition = pos;
        bubble.bubbleInfo.x = point.x;
        bubble.bubbleInfo.y = point.y;
        bubble.name = "bubble";

        // Any previous occupant reference is overwritten here; only a GhostAlways occupant is
        // remembered.
        this.grid[point.x, point.y] = bubble;
    }

    /// <summary>
    /// Clears a cell only; the bubble's GameObject is not destroyed, so the caller stays
    /// responsible for it. The point must lie inside the grid.
    /// </summary>
    public void Destroy(Point point)
    {
        if (this.grid[point.x, point.y] == null)
        {
            return;
        }

        this.grid[point.x, point.y] = null;
    }

    /// <summary>
    /// Filters by state Cloud, unlike GetUnLinkCloud, which filters by type Cloud.
    /// </summary>
    public List<BubbleHandler> GetCloudBubbles()
    {
        List<BubbleHandler> bubbles = new List<BubbleHandler>();

        for (int i = 0; i < this.width; ++i)
        {
            for (int j = 0; j < this.depth; ++j)
            {
                if (this.grid[i, j] != null && this.grid[i, j].state == BubbleState.Cloud)
                {
                    bubbles.Add(this.grid[i, j]);
                }
            }
        }

        return bubbles;
    }

    /// <summary>
    /// Includes both the match states and the special states Lightning, Firecracker and Fire, so it
    /// returns every bubble GetSpecialBubbles does and more.
    /// </summary>
    public List<BubbleHandler> GetMatchBubbles()
    {
        List<BubbleHandler> bubbles = new List<BubbleHandler>();

        for (int i = 0; i < this.width; ++i)
        {
            for (int j = 0; j < this.depth; ++j)
            {
                if (this.grid[i, j] != null)
                {
                    if (this.grid[i, j].state == BubbleState.Match || this.grid[i, j].state == BubbleState.FireMatch || this.grid[i, j].state == BubbleState.FirecrackerMatch || this.grid[i, j].state == BubbleState.LightningMatch
                        || this.grid[i, j].state == BubbleState.Lightning || this.grid[i, j].state == BubbleState.Firecracker || this.grid[i, j].state == BubbleState.Fire)
                    {
                        bubbles.Add(this.grid[i, j]);
                    }
                }
            }
        }

        return bubbles;
    }

    public List<BubbleHandler> GetSpecialBubbles()
    {
        List<BubbleHandler> bubbles = new List<BubbleHandler>();

        for (int i = 0; i < this.width; ++i)
        {
            for (int j = 0; j < this.depth; ++j)
            {
                if (this.grid[i, j] != null)
                {
                    if (this.grid[i, j].state == BubbleState.Lightning || this.grid[i, j].state == BubbleState.Firecracker || this.grid[i, j].state == BubbleState.Fire)
                    {
                        bubbles.Add(this.grid[i, j]);
                    }
                }
            }
        }

        return bubbles;
    }

    public List<BubbleHandler> GetDropBubbles()
    {
        List<BubbleHandler> bubbles = new List<BubbleHandler>();

        for (int i = 0; i < this.width; ++i)
        {
            for (int j = 0; j < this.depth; ++j)
            {
                if (this.grid[i, j] != null && this.grid[i, j].state == BubbleState.Drop)
                {
                    bubbles.Add(this.grid[i, j]);
                }
            }
        }

        return bubbles;
    }

    /// <summary>
    /// Selection here is by bubbleInfo.t, not by state.
    /// </summary>
    public List<BubbleHandler> GetChangeBubbles()
    {
        List<BubbleHandler> bubbles = new List<BubbleHandler>();

        for (int i = 0; i < this.width; ++i)
        {
            for (int j = 0; j < this.depth; ++j)
            {
                if (this.grid[i, j] != null)
                {
                    if (this.grid[i, j].bubbleInfo.t == (int)BubbleType.Random
                        || this.grid[i, j].bubbleInfo.t == (int)BubbleType.SpikeEnable
                        || this.grid[i, j].bubbleInfo.t == (int)BubbleType.SpikeDisable)
                    {
                        bubbles.Add(this.grid[i, j]);
                    }
                }
            }
        }

        return bubbles;
    }

    public List<BubbleHandler> GetGhostBubbles()
    {
        List<BubbleHandler> ghosts = new List<BubbleHandler>();

        for (int i = 0; i < this.width; ++i)
        {
            for (int j = 0; j < this.depth; ++j)
            {
                if (this.grid[i, j] != null)
                {
                    if (this.grid[i, j].bubbleInfo.t == (int)BubbleType.GhostLink || this.grid[i, j].bubbleInfo.t == (int)BubbleType.GhostAlways)
                    {
                        ghosts.Add(this.grid[i, j]);
                    }
                }
            }
        }

        return ghosts;
    }

    /// <summary>
    /// Tests whether a straight shot from startPos to endPos passes close to any bubble;
    /// GhostAlways and the three bumper types are skipped, and bumpers are tested by
    /// GetCollidingBumper instead. Returns at the first hit.
    /// </summary>
    public bool IsCollidingBubble(Vector3 startPos, Vector3 endPos)
    {
        for (int i = 0; i < this.width; ++i)
        {
            for (int j = 0; j < this.depth; ++j)
            {
                BubbleHandler bubble = this.Get(new Point(i, j));

                if (bubble == null)
                {
                    continue;
                }
                if (bubble.bubbleInfo.t == (int)BubbleType.GhostAlways
                    || bubble.bubbleInfo.t == (int)BubbleType.Bumper60
                    || bubble.bubbleInfo.t == (int)BubbleType.Bumper120
                    || bubble.bubbleInfo.t == (int)BubbleType.Bumper0
                )
                {
                    continue;
                }

                // The cell centre in world space is the board's position plus the cell's local
                // offset, so the board's rotation and scale are not applied.
                float tempDistance = Coordinate.GetDistancePointToLine(this.transform.position + Coordinate.PuzzleToWorld(new Point(i, j)), startPos, endPos);

                if (tempDistance <= Coordinate.sizeX * collisionRate)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Finds the bumper whose square edge the segment crosses nearest to startPos, and records which
    /// edge (0-3) in bumperIndex.
    /// </summary>
    public BubbleHandler GetCollidingBumper(Vector3 startPos, Vector3 endPos)
    {
        // 9999 stands for no hit yet; any real crossing closer than that replaces it.
        float nearestDistance = 9999f;
        BubbleHandler bumper = null;
        for (int i = 0; i < this.width; ++i)
        {
            for (int j = 0; j < this.depth; ++j)
            {
                BubbleHandler bubble = this.Get(new Point(i, j));

                if (bubble == null)
                {
                    continue;
                }

                if (bubble.bubbleInfo.t == (int)BubbleType.Bumper60
                    || bubble.bubbleInfo.t == (int)BubbleType.Bumper120
                    || bubble.bubbleInfo.t == (int)BubbleType.Bumper0)
                {
                    // The four corner transforms in squrePositions form a closed square; k and (k
                    // + 1) % 4 pick each edge, so edge 3 runs from corner 3 back to corner 0.
                    for (int k = 0; k < 4; ++k)
                    {
                        Vector3 intersectPoint = Coordinate.GetIntersectPoint(startPos, endPos,
                                                                        bubble.squrePositions[k % 4].transform.position,
                                                                        bubble.squrePositions[(k + 1) % 4].transform.position);

                        // A result of Vector3.zero and a crossing exactly at startPos are both
                        // ignored; distance is measured in x and y only, since the Vector2
                        // conversion drops z.
                        if (startPos != intersectPoint && intersectPoint != Vector3.zero && Vector2.Distance(startPos, intersectPoint) < nearestDistance)
                        {
                            nearestDistance = Vector2.Distance(startPos, intersectPoint);
                            bumper = this.grid[i, j];
                            bumper.bumperIndex = k;
                        }
                    }
                }
            }
        }

        return bumper;
    }
}
