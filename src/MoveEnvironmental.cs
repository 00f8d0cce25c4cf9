/*
 * Moves an object around its starting local position along two animation curves, one per axis,
 * scaled by maxOffset. A phase drives both curves and grows by speed per second in FixedUpdate.
 * Each axis adds a random phase offset drawn from its configured range. In continuous mode the
 * curves loop and each completed cycle adds one more maxOffset, so the object keeps drifting.
 * Otherwise the curves ping-pong, and the children are mirrored each time the x phase crosses a
 * whole number.
 */
using UnityEngine;

public class MoveEnvironmental : MonoBehaviour
{

    [SerializeField]
    Vector2 maxOffset;
    [SerializeField]
    AnimationCurve offsetXCurve;
    [SerializeField]
    AnimationCurve offsetYCurve;
    [SerializeField]
    float speed = 0.3F;
    [SerializeField]
    [Range(0, 1)]
    float startMinYPhase = 0;
    [SerializeField]
    [Range(0, 1)]
    float startMaxYPhase = 0;
    [SerializeField]
    [Range(0, 1)]
    float startMinXPhase = 0;
    [SerializeField]
    [Range(0, 1)]
    float startMaxXPhase = 0;
    [SerializeField]
    bool continuously = true;

    float YPhazeOffset;
    float XPhazeOffset;

    float xPhase
    {
        get { return phase + XPhazeOffset; }
    }

    float yPhase
    {
        get { return phase + YPhazeOffset; }
    }

    float phase;
    Vector3 startLocalPosition;

    void Start()
    {
        YPhazeOffset = Random.Range(startMinYPhase, startMaxYPhase);
        XPhazeOffset = Random.Range(startMinXPhase, startMaxXPhase);

        startLocalPosition = transform.localPosition;

        if (continuously)
        {
            // Looping repeats the curve past its last key. The per-cycle additions in MoveOffsetX
            // and MoveOffsetY turn that repetition into steady drift.
            offsetXCurve.postWrapMode = WrapMode.Loop;
            offsetYCurve.postWrapMode = WrapMode.Loop;
        }
        else
        {
            offsetXCurve.postWrapMode = WrapMode.PingPong;
            offsetYCurve.postWrapMode = WrapMode.PingPong;
        }
    }

    void OnEnabe()
    {
        phase = 0;
    }

    void FixedUpdate()
    {
        transform.localPosition = startLocalPosition + MoveOffsetX(xPhase) + MoveOffsetY(yPhase);
        // Comparing the whole part before and after the step detects a crossing: an x phase going
        // from 0.98 to 1.01 mirrors the children once.
        var oldStep = (int)xPhase;
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the phase grows by speed
        // per second of game time.
        phase += Time.deltaTime * speed;
        var newStep = (int)xPhase;
        if (!continuously && newStep > oldStep)
        {
            rotateChildren();
        }
    }

    void rotateChildren()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            // Negating the x scale mirrors each child, so successive crossings alternate its
            // facing.
            child.localScale = child.transform.localScale.Vector3Multiply(new Vector3(-1, 1, 1));
        }
    }

    Vector3 MoveOffsetX(float phase)
    {
        if (continuously)
        {
            var result = new Vector3(1, 0, 0) * offsetXCurve.Evaluate(phase) * maxOffset.x;
            // Adds one maxOffset.x for each completed cycle: at phase 2.5 the offset is (curve
            // value at 0.5 + 2) × maxOffset.x.
            result.x += (int)(phase / 1) * maxOffset.x;
            return result;
        }

        return new Vector3(1, 0, 0) * offsetXCurve.Evaluate(phase) * maxOffset.x;
    }

    Vector3 MoveOffsetY(float phase)
    {
        if (continuously)
        {
            var result = new Vector3(0, 1, 0) * offsetYCurve.Evaluate(phase) * maxOffset.y;
            // Same per-cycle drift as on x, using maxOffset.y.
            result.y += (int)(phase / 1) * maxOffset.y;
            return result;
        }

        return new Vector3(0, 1, 0) * offsetYCurve.Evaluate(phase) * maxOffset.y;
    }
}
