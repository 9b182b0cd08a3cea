/*
 * Holds one shared set of animation curves and timings that other components read through the
 * static Current, for example Block's coroutines, which sample each curve at elapsed time divided
 * by its duration. Awake makes the first instance Current, and any later instance leaves Current
 * unchanged, so code that reads Current before the first Awake sees null. All values are public
 * serialized fields set in the Unity inspector, with no defaults in code.
 */
using UnityEngine;


public class AnimationController : MonoBehaviour
{
    public static AnimationController Current;

    private void Awake()
    {
        if (Current == null)
        {
            Current = this;
        }
    }

    // placeholder blocks
    public AnimationCurve placeholderBlockHideAnimCurve;
    public float placeholderBlockHideTimeSeconds;
    public float placeholderBlockHideTimeDelaySeconds;

    public AnimationCurve placeholderBlockAppearAnimCurve;
    public float placeholderBlockAppearTimeSeconds;
    public float placeholderBlockAppearTimeDelaySeconds;
    
    //block move
    public AnimationCurve blockMoveAnimCurve;
    public float blockMoveTimeSeconds;
    public float blockUpgradeTimeSeconds;
    public float blockMoveInitialDelayTimeSeconds;
    public float blockMoveSubsequentDelayTimeSeconds;

    //layer block delete
    public AnimationCurve layerBlockDeleteAnimCurve;
    public float layerBlockDeleteTimeSeconds;

    //layer block appear
    public AnimationCurve layerBlockAppearAnimCurve;
    public float layerBlockAppearTimeSeconds;
    
    //layer block change color
    public AnimationCurve blockChangeColorAnimCurve;
    public float blockChangeColorTimeSeconds;

    //block add to player
    public AnimationCurve blockAddToPlayerAnimCurve;
    /// <summary>
    /// Peak x and y scale of the pulse in Block.StartRipple, while z stays 1.
    /// </summary>
    public float blockAddToPlayerScaleTo;
    public float blockAddToPlayerTimeSeconds;
    public float blockAddToPlayerDelayTimeSeconds;

    //player move to the middle
    public AnimationCurve playerMoveToMiddleAnimCurve;
    public float playerMoveToMiddleTimeSeconds;

    //player appear animation
    public AnimationCurve playerAppearAnimCurve;
    public float playerAppearTimeSeconds;

    //score count to animation
    public float countToDurationSeconds;
}
