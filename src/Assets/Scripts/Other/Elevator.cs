/*
 * Slides a kinematic Rigidbody by delta along one axis (x if ax, otherwise z if az, otherwise y),
 * moving between its base position and that end point over timeLim seconds. It subscribes to a
 * Trigger one frame after Start and reacts through GetMessage: 0 opens, and 1 closes unless
 * openOnly is set. Progress is kept in pct from 0 to 1, so a move interrupted by the opposite
 * message continues from the current point instead of restarting.
 */
using System.Collections;
using UnityEngine;

public class Elevator : MonoBehaviour
{
    public float delta;
    public bool ax;
    public bool ay;
    public bool az;
    public Rigidbody rb;

    public float timeLim;
    [Header ("Does nothing if 'openOnly' is checked")]
    public Trigger tr;

    public bool openOnly;

    private bool opened;
    private Vector3 upperLim;
    private Vector3 origPos;
    private float pct;
    private Coroutine cActive;

    private IEnumerator Start()
    {
        pct = 0;
        origPos = transform.position;

        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }

        if (rb == null)
        {
            rb = gameObject.AddComponent<Rigidbody>();
            rb.isKinematic = true;
            rb.useGravity = false;
        }

        yield return null;

        tr.Subscribe(this);
    }

    private IEnumerator Go(int x)
    {
        if (x == 1)
        {
            // The base position is re-captured only when fully closed, so an elevator moved while
            // closed opens from its new spot.
            if (pct == 0)
            {
                origPos = transform.position;
            }
        }

        if (ax)
        {
            upperLim = new Vector3(origPos.x + delta, origPos.y, origPos.z);
        }
        else if (az)
        {
            upperLim = new Vector3(origPos.x, origPos.y, origPos.z + delta);
        }
        else
        {
            upperLim = new Vector3(origPos.x, origPos.y + delta, origPos.z);
        }

        if (x == 1)
        {
            opened = true;
            // Each frame adds deltaTime/timeLim to the progress; with timeLim 2 at 60 fps that is
            // about 0.0083 per frame, or about 120 frames in all. The loop can stop short of 1, so
            // the move after it snaps exactly to the end.
            for (float p = pct; p <= 1f; p += Time.deltaTime/timeLim)
            {
                pct = p;
                rb.MovePosition(Vector3.Lerp(origPos, upperLim, p));
                yield return null;
            }
            pct = 1f;
            rb.MovePosition(Vector3.Lerp(origPos, upperLim, 1f));
        }
        else if (x == -1)
        {
            opened = false;
            for (float p = pct; p > 0f; p -= Time.deltaTime / timeLim)
            {
                pct = p;
                rb.MovePosition(Vector3.Lerp(origPos, upperLim, p));
                yield return null;
            }
            pct = 0f;
            rb.MovePosition(Vector3.Lerp(origPos, upperLim, 0f));
        }
    }

    public void GetMessage(int MessageType)
    {
        if(MessageType == 0)
        {
            if (!opened)
            {
                // The running move is stopped first so two coroutines never drive the body at
                // once.
                if (cActive != null)
                {
                    StopCoroutine(cActive);
                }
                cActive = StartCoroutine(Go(1));
            }
        }
        else if (MessageType == 1)
        {
            if (opened)
            {
                if (!openOnly)
                {
                    if (cActive != null)
                    {
                        StopCoroutine(cActive);
                    }
                    cActive = StartCoroutine(Go(-1));
                }
            }
        }
    }
}
