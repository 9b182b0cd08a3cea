/*
 * Animates one grid block and keeps Grid.Current.grid in step with it. MoveBy starts a layer
 * recolor and a timed move together. When the move ends, TryMerge frees the old cell and then
 * either claims the new cell or, if that cell is taken, destroys this block and raises the other
 * block's value. A block's layer is its Chebyshev distance from the player's cell, mapped onto a
 * five-color cycle. The scale coroutines step a timer by GameManager.deltaTime, sample an
 * AnimationController curve with the normalized time, and end by setting the exact final scale.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Linq;

public class Block : MonoBehaviour
{
    /// <summary>
    /// Layer 1 maps to the first entry, and the colors repeat every five layers.
    /// </summary>
    private static ThemeColor[] layerColors = new ThemeColor[] { ThemeColor.Orange, ThemeColor.Yellow, ThemeColor.Red, ThemeColor.Blue, ThemeColor.Green };
    public int value;
    public int currentLayer;

    private Vector2 moveTo;
    private Vector2 moveFrom;

    public bool isDestroying = false;

    // Use this for initialization
    void Start()
    {
        // Overwrites any inspector value with the configured starting points when the block
        // starts.
        value = Settings.Current.pointsForBlock;
    }

    // Update is called once per frame
    void Update()
    {
    }

    IEnumerator Move(Vector2 moveTo, float initialDelay)
    {
        AnimationController anim = AnimationController.Current;
        // The delay lets callers stagger several blocks started at once, and the BlockMoved event
        // fires only after it.
        yield return new WaitForSeconds(initialDelay);
        EventManager.Current.RaiseBlockMoved(this);
        // The start is rounded to the grid so TryMerge can use it as integer indices into
        // Grid.Current.grid.
        this.moveFrom = Grid.Current.roundVec2(transform.position);
        this.moveTo = moveTo;
        float timer = 0f;
        // The loop runs while timer is at most the duration, so the curve is sampled from 0 up to
        // about 1. The assignment after the loop snaps to the exact target if the last frame
        // stopped short.
        while (timer <= AnimationController.Current.blockMoveTimeSeconds)
        {
            transform.position = Vector3.Lerp(this.moveFrom, this.moveTo, anim.blockMoveAnimCurve.Evaluate(timer / anim.blockMoveTimeSeconds));
            timer += GameManager.deltaTime;
            yield return null;
        }
        transform.position = moveTo;
        Debug.Log(string.Concat("moved block from ", moveFrom, " to ", this.moveTo));
        // Grid bookkeeping happens only after the animation, so during the move the block still
        // holds its old cell.
        TryMerge(this.moveFrom);
    }

    public ThemeColor GetLayerColor()
    {
        // The C# remainder keeps the sign of the dividend, so layer 0 gives -1 here, which the
        // correction below turns into 4 (Green). Layer 1 gives 0 (Orange), and layer 6 gives 0
        // again.
        int index = (currentLayer - 1) % layerColors.Length;
        if (index < 0) {
            index = layerColors.Length + index;
        }
        Debug.Log("layerColor want = " + index + " max = " + layerColors.Length);
        return layerColors[index];
    }

    public IEnumerator ChangeLayer(int newLayer)
    {
        this.currentLayer = newLayer;

        ThemeColor layerColor = GetLayerColor();
        UseThemeColor useThemeColor = GetComponent<UseThemeColor>();
        yield return StartCoroutine(useThemeColor.ChangeColor(layerColor, -1f));
    }

    public IEnumerator ChangeLayer(Vector2 newPosition)
    {
        newPosition = Grid.Current.roundVec2(newPosition);
        Vector2 playerPos = Grid.Current.roundVec2(GameManager.Current.player.transform.position);
        // The layer is the Chebyshev distance in cells from the player. With the player at (5,5)
        // and a target of (7,4) this is max(2,1) = 2, which GetLayerColor maps to Yellow.
        float distX = Mathf.Abs(playerPos.x - newPosition.x);
        float distY = Mathf.Abs(playerPos.y - newPosition.y);
        float maxDist = Mathf.Max(distX, distY);
        this.currentLayer = (int)maxDist;
        yield return StartCoroutine(ChangeLayer(this.currentLayer));
    }

    public IEnumerator MoveBy(Vector2 moveBy, float initialDelay)
    {
        AudioManager.Current.PlaySfx(AudioManager.Current.sfxSlideBlocks);
        // This is not yielded, so the recolor runs alongside the move and uses the destination, so
        // the color matches where the block lands.
        StartCoroutine(ChangeLayer((Vector2)transform.position + moveBy));
        yield return StartCoroutine(Move((Vector2)transform.position + moveBy, initialDelay));
    }

    public float StartUpgrade()
    {
        // The value changes at once, and the caller gets the upgrade duration to wait on.
        value += 1;
        return AnimationController.Current.blockUpgradeTimeSeconds;
    }

    public IEnumerator StartAppear()
    {
        AnimationController anim = AnimationController.Current;
        float timer = 0f;
        while (timer <= AnimationController.Current.layerBlockAppearTimeSeconds)
        {
            transform.localScale = Vector3.Lerp(Vector3.zero, new Vector3(1, 1, 1), anim.layerBlockAppearAnimCurve.Evaluate(timer / anim.layerBlockAppearTimeSeconds));
            timer += GameManager.deltaTime;
            yield return null;
        }
        transform.localScale = new Vector3(1, 1, 1);
    }

    public IEnumerator StartHide()
    {
        AnimationController anim = AnimationController.Current;
        float timer = 0f;
        while (timer <= AnimationController.Current.layerBlockAppearTimeSeconds)
        {
            transform.localScale = Vector3.Lerp(new Vector3(1, 1, 1), Vector3.zero, anim.layerBlockAppearAnimCurve.Evaluate(timer / anim.layerBlockAppearTimeSeconds));
            timer += GameManager.deltaTime;
            yield return null;
        }
        transform.localScale = Vector3.zero;
    }

    public IEnumerator StartDelete(bool doRemoveFromGrid = true)
    {
        AnimationController anim = AnimationController.Current;
        // Set before any waiting and never cleared, since the object is destroyed at the end.
        this.isDestroying = true;
        // Freeing the cell before the animation lets other blocks move into it while this one
        // shrinks. Pass false to leave the grid untouched.
        if (doRemoveFromGrid) {
            Grid.Current.removeBlockAt(transform.position);
        }
        float timer = 0f;
        while (timer <= AnimationController.Current.layerBlockDeleteTimeSeconds)
        {
            transform.localScale = Vector3.Lerp(new Vector3(1f, 1f, 1f), Vector3.zero, anim.layerBlockDeleteAnimCurve.Evaluate(timer / anim.layerBlockDeleteTimeSeconds));
            timer += GameManager.deltaTime;
            yield return null;
        }
        transform.localScale = Vector3.zero;
        Destroy();
    }

    public IEnumerator StartRipple(float initialDelay)
    {
        AnimationController anim = AnimationController.Current;

        yield return new WaitForSeconds(initialDelay);
        float timer = 0f;
        Vector3 normalScale = new Vector3(1, 1, 1);
        // z stays 1 so only the on-screen size pulses, and the scale returns to normal after the
        // loop.
        Vector3 rippleScale = new Vector3(anim.blockAddToPlayerScaleTo, anim.blockAddToPlayerScaleTo, 1);

        while (timer <= AnimationController.Current.blockAddToPlayerTimeSeconds)
        {
            if (transform == null) {
                yield return null;
            }
            transform.localScale = Vector3.Lerp(normalScale, rippleScale, anim.blockAddToPlayerAnimCurve.Evaluate(timer / anim.blockAddToPlayerTimeSeconds));
            timer += GameManager.deltaTime;
            yield return null;
        }
        transform.localScale = normalScale;
    }

    public IEnumerator StartDeleteCutOff()
    {
        AnimationController anim = AnimationController.Current;
        // The same shrink as StartDelete, but the grid entry is removed unconditionally and
        // isDestroying is left unchanged.
        Grid.Current.removeBlockAt(transform.position);
        float timer = 0f;
        while (timer <= AnimationController.Current.layerBlockDeleteTimeSeconds)
        {
            transform.localScale = Vector3.Lerp(new Vector3(1f, 1f, 1f), Vector3.zero, anim.layerBlockDeleteAnimCurve.Evaluate(timer / anim.layerBlockDeleteTimeSeconds));
            timer += GameManager.deltaTime;
            yield return null;
        }
        transform.localScale = Vector3.zero;
        Destroy();
    }

    public IEnumerator StartDeleteEndGame()
    {
        AnimationController anim = AnimationController.Current;
        // Removes the grid entry first, then shrinks and destroys the block like
        // StartDeleteCutOff.
        Grid.Current.removeBlockAt(transform.position);
        float timer = 0f;
        while (timer <= AnimationController.Current.layerBlockDeleteTimeSeconds)
        {
            transform.localScale = Vector3.Lerp(new Vector3(1f, 1f, 1f), Vector3.zero, anim.layerBlockDeleteAnimCurve.Evaluate(timer / anim.layerBlockDeleteTimeSeconds));
            timer += GameManager.deltaTime;
            yield return null;
        }
        Destroy();
    }

    private void StartDeleteDuplicate()
    {
        Destroy();
    }

    private void TryMerge(Vector2 fromPos)
    {
        // The start cell is cleared first, so a block that ends where it started finds the cell
        // empty and takes it back.
        Grid.Current.grid[(int)fromPos.x, (int)fromPos.y] = null;
        Vector2 toPos = Grid.Current.roundVec2(transform.position);
        // Cells hold Transforms indexed by rounded coordinates cast to int, so positions must lie
        // inside the grid bounds.
        Transform other = Grid.Current.grid[(int)toPos.x, (int)toPos.y];
        if (other != null)
        {
            // merge
            Debug.Log("Merging with existing block at " + toPos);
            // Destroy stops this block's coroutines and schedules its removal, but Unity removes
            // the object only at the end of the frame, so the upgrade call below still runs. The
            // moving block is the one removed, while the block already in the cell keeps its place
            // and gains one point of value.
            StartDeleteDuplicate();
            other.GetComponent<Block>().StartUpgrade();
        }
        else
        {
            // move
            Grid.Current.grid[(int)toPos.x, (int)toPos.y] = transform;
        }
    }

    public void Destroy() {
        // Stopping coroutines first keeps running animations from writing to the transform of an
        // object that is being destroyed.
        StopAllCoroutines();
        GameObject.Destroy(this.gameObject);
    }
}
