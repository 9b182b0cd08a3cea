/*
 * A falling piece made of child Block transforms on the shared Grid. InitPosition moves the piece
 * so its top-left corner sits on a target cell, checks that the cells are free and claims them in
 * Grid.Current.grid, then plays the appear animation. After that, Update moves the piece down one
 * row each secondsBetweenBlockMove while the game is running normally. A blocked move raises game
 * over if the piece is below the bottom row. Otherwise the blocks are handed to the player, and
 * full layers are deleted or the next piece is spawned after a computed wait. Grid cells belonging
 * to this piece are recognized because their transform's parent is this transform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Group : MonoBehaviour
{
    /// <summary>
    /// Set only by InitPosition after the piece is placed on a valid spot, which allows falling to
    /// begin.
    /// </summary>
    public bool hasPositionInit = false;

    private AnimationController anim;
    private bool hasAppeared = false;
    private bool isDestroying = false;

    /// <summary>
    /// GameManager.time of the last step down, compared with secondsBetweenBlockMove in Update.
    /// </summary>
    float lastFall = 0;

    // Use this for initialization
    void Start()
    {
        anim = AnimationController.Current;
    }

    private void OnEnable()
    {
        EventManager.Current.OnBeginGameOver += OnBeginGameOverHandler;
    }

    private void OnDisable()
    {
        EventManager.Current.OnBeginGameOver -= OnBeginGameOverHandler;
    }

    // Update is called once per frame
    void Update()
    {
        if (isDestroying)
        {
            return;
        }

        // A piece whose blocks have all been moved away destroys itself after 2 seconds.
        // isDestroying makes this happen only once.
        if (transform.childCount == 0)
        {
            isDestroying = true;
            DestroyInSeconds(2);
        }

        // Falling starts only after InitPosition found a valid spot and the appear animation has
        // finished (SetAppeared), and stops while the game is not Running (paused).
        if (!hasPositionInit || !hasAppeared)
        {
            return;
        }

        // Steps only when the interval has passed and the game is both Running and in the Normal
        // running state.
        if ((GameManager.time - lastFall) >= GameManager.Current.secondsBetweenBlockMove && GameManager.Current.state == GameState.Running && GameManager.Current.runningState == RunningState.Normal)
        {
            // The piece moves first and is then validated; an invalid move is undone below.
            transform.position += new Vector3(0, -1, 0);

            if (isValidGridPos())
            {
                // Valid move: the cells are updated to the new position.
                updateGrid();
            }
            else
            {
                // hasHitBottom checks the piece's rounded origin, not its child blocks.
                if (hasHitBottom())
                {
                    // Roll back position and end the game.
                    transform.position += new Vector3(0, 1, 0);

                    EventManager.Current.RaiseBeginGameOver(getBlocks());
                    isDestroying = true;
                    DestroyInSeconds(2);
                }
                else
                {
                    //Clean up layer

                    // First roll back position after invalid.
                    transform.position += new Vector3(0, 1, 0);

                    // Counted before addBlocksToPlayer runs, because that coroutine reparents
                    // every child before its first yield and leaves this transform empty.
                    var numBlocks = getNumBlocks();

                    StartCoroutine(addBlocksToPlayer());
                    StartCoroutine(GameManager.Current.player.updateBlockLayerNumbers());

                    // For example, 4 blocks with a 0.05 second add delay and a 0.3 second colour
                    // change wait max(0.2, 0.3) + 0.1 = 0.4 seconds.
                    var timeToWait = calculateTimeToAddBlocks(numBlocks);

                    if (Grid.Current.hasFullLayers())
                    {
                        StartCoroutine(Grid.Current.deleteFullLayers(timeToWait));
                    }
                    else
                    {
                        StartCoroutine(GameManager.Current.spawner.SpawnNext(timeToWait));
                    }

                    isDestroying = true;
                    DestroyInSeconds(2);
                }
            }

            // Updated only after a step, so the timer keeps counting while the game is paused or
            // not in the Normal state.
            lastFall = GameManager.time;
        }
    }

    void OnBeginGameOverHandler(MultiBlockEventArgs e)
    {
        // Every piece reacts to game over, including the one that raised it, by detaching its
        // blocks and deleting them.
        StartCoroutine(StartDelete());
    }

    /// <summary>
    /// Invoke calls this class's public Destroy by name, which also stops this component's
    /// coroutines before destroying the object.
    /// </summary>
    public void DestroyInSeconds(float seconds)
    {
        Invoke("Destroy", seconds);
    }

    public bool hasHitBottom()
    {
        Vector2 v = Grid.Current.roundVec2(transform.position);
        // True once the rounded origin drops below row 0.
        return v.y < 0;
    }

    #region Add blocks to player

    public int getNumBlocks()
    {
        int numBlocks = 0;

        // Counts direct children only, the same count as transform.childCount.
        foreach (Transform child in transform)
        {
            numBlocks++;
        }

        return numBlocks;
    }

    public float calculateTimeToAddBlocks(int numBlocks)
    {
        // The ripple time grows with the block count. The wait covers whichever is longer, the
        // ripple or the colour change, plus a 0.1 second grace period.
        var timeToRipple = numBlocks * anim.blockAddToPlayerDelayTimeSeconds;
        var timeToChangeColor = anim.blockChangeColorTimeSeconds;
        var graceTime = 0.1f;

        Debug.Log("timeToRipple - " + timeToRipple);
        Debug.Log("timeToChangeColor - " + timeToChangeColor);

        var timeToWait = Mathf.Max(timeToRipple, timeToChangeColor) + graceTime;

        return timeToWait;
    }

    public IEnumerator addBlocksToPlayer()
    {
        Debug.Log("addBlocksToPlayer - started " + GameManager.time);

        Transform playerTransform = GameManager.Current.player.transform;

        List<Transform> transforms = new List<Transform>();
        var currentDelay = 0f;

        // The event is raised for each block first, and reparenting happens after the loop,
        // because changing the hierarchy while enumerating transform would skip children.
        foreach (Transform child in transform)
        {
            transforms.Add(child);

            EventManager.Current.RaiseBlockAddedToPlayer(child.GetComponent<Block>());
        }

        transforms.ForEach(x => x.SetParent(playerTransform));

        // Sound by block count: 1 to 2, 3 to 4, 5 to 6, then 7 or more.
        if (transforms.Count <= 2)
        {
            AudioManager.Current.PlaySfx(AudioManager.Current.sfxAddBlocks2);
        }
        else if (transforms.Count <= 4)
        {
            AudioManager.Current.PlaySfx(AudioManager.Current.sfxAddBlocks4);
        }
        else if (transforms.Count <= 6)
        {
            AudioManager.Current.PlaySfx(AudioManager.Current.sfxAddBlocks6);
        }
        else
        {
            AudioManager.Current.PlaySfx(AudioManager.Current.sfxAddBlocks8);
        }

        // Delays add up, so blocks ripple one after another. For example, three blocks with a 0.05
        // second add delay start at 0.05, 0.1 and 0.15 seconds.
        foreach (Transform child in transforms)
        {
            currentDelay += anim.blockAddToPlayerDelayTimeSeconds;

            StartCoroutine(child.GetComponent<Block>().StartRipple(currentDelay));
        }

        // Now destroy this old group
        Invoke("Destroy", currentDelay + 1);

        yield return null;
    }

    #endregion

    #region Move the block

    /// <summary>
    /// Each child's cell must be inside the border and either empty or already held by this piece.
    /// </summary>
    bool isValidGridPos()
    {
        bool ret = true;

        foreach (Transform child in transform)
        {
            Vector2 v = Grid.Current.roundVec2(child.position);

            if (!Grid.Current.insideBorder(v))
            {
                ret = false;
                break;
            }

            // The parent check lets the piece overlap its own previous cells while it moves.
            if (null != Grid.Current.grid[(int)v.x, (int)v.y]
                    && Grid.Current.grid[(int)v.x, (int)v.y].parent != transform)
            {
                ret = false;
                break;
            }
        }

        return ret;
    }

    /// <summary>
    /// Clears every cell held by this piece, then writes the children's current cells, so the grid
    /// never keeps stale cells from before the move.
    /// </summary>
    public void updateGrid()
    {
        for (int y = 0; y < Grid.Current.h; ++y)
        {
            for (int x = 0; x < Grid.Current.w; ++x)
            {
                if (Grid.Current.grid[x, y] != null)
                {
                    if (Grid.Current.grid[x, y].parent == transform)
                    {
                        Grid.Current.grid[x, y] = null;
                    }
                }
            }
        }

        foreach (Transform child in transform)
        {
            Vector2 v = Grid.Current.roundVec2(child.position);
            Grid.Current.grid[(int)v.x, (int)v.y] = child;
        }
    }

    #endregion

    #region Start and Init

    public IEnumerator InitPosition(Vector2 targetPos, bool doUpdateGrid)
    {
        // Resetting to the origin makes the children's world positions equal their local offsets
        // for the corner calculation below.
        transform.position = Vector3.zero;

        Vector2 topLeft = Vector2.zero;
        // Both values start at 0, so the corner is (min(0, lowest x), max(0, highest y)). For
        // example, children at x from -1 to 1 and y from -1 to 0 give a corner of (-1, 0); a
        // target of (4, 19) then shifts the piece by (5, 19).
        var x = 0;
        var y = 0;

        // Calculate the top left from the lowest x and the highest y

        foreach (Transform child in transform)
        {
            Vector2 v = Grid.Current.roundVec2(child.position);

            if (v.x < x)
                x = (int)v.x;

            if (v.y > y)
                y = (int)v.y;
        }

        topLeft = new Vector2(x, y);

        // Calculate the distance to the target position and move to it.

        Vector2 moveVector = targetPos - topLeft;

        transform.position += (Vector3)moveVector;

        // Without doUpdateGrid the piece is only moved: there is no grid check, no appear
        // animation, and hasPositionInit stays false, so it never falls.
        if (doUpdateGrid)
        {
            if (!isValidGridPos())
            {
                // No free spot means game over, and hasPositionInit stays false, so this piece
                // never moves.
                EventManager.Current.RaiseBeginGameOver(getBlocks());
            }
            else
            {
                updateGrid();

                // Ready to allow for block movement.
                hasPositionInit = true;

                // Start the blocks mini animation.
                StartCoroutine(StartAppear());
            }
        }

        yield return null;
    }

    public void Destroy()
    {
        Debug.Log("Group - Destroy");

        // This also stops Block animations that this piece started, because those coroutines run
        // on this component.
        StopAllCoroutines();

        Destroy(gameObject);
    }

    #endregion

    #region Special Animations

    public IEnumerator StartDelete()
    {
        var blocks = getBlocks();

        foreach (Block b in blocks)
        {
            // Detached first, so destroying this piece's object no longer destroys these blocks.
            b.transform.SetParent(null);

            StartCoroutine(b.StartDelete(false));
        }

        yield return null;
    }

    public IEnumerator StartAppear()
    {
        var blocks = getBlocks();

        foreach (Block b in blocks)
        {
            StartCoroutine(b.StartAppear());
        }

        // Update keeps the piece still until this timer sets hasAppeared.
        Invoke("SetAppeared", AnimationController.Current.layerBlockAppearTimeSeconds);

        yield return null;
    }

    void SetAppeared()
    {
        hasAppeared = true;
    }

    #endregion

    #region Helper Methods

    /// <summary>
    /// Expects every child to carry a Block; a child without one adds a null entry.
    /// </summary>
    private List<Block> getBlocks()
    {
        var ret = new List<Block>();

        foreach (Transform child in transform)
        {
            ret.Add(child.GetComponent<Block>());
        }

        return ret;
    }

    #endregion
}
