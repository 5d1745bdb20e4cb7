/*
 * Moves the owner along a parabolic arc in the x–y plane to a target point. OnEnter solves the arc
 * once: the apex sits Height above the higher end, rise and fall speeds come from v = sqrt(2gh),
 * times from v/g, and horizontal speed spreads the x distance over the total time, stored in
 * storeTime. OnUpdate samples the parabola, switches z to the target's at mid-flight, then snaps
 * to the target, sends FinishEvent and finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
[ActionCategory("Syrador")]
public class RZ_MoveByCurve : FsmStateAction
{
    public FsmOwnerDefault gameObject;
    public FsmVector3 TargetPosition;
    public FsmFloat Gravity;
    public FsmFloat storeTime;
    public FsmEvent FinishEvent;
    public FsmFloat Height;

    GameObject go;

    float time = 0f;
    float x1, x2, xm;
    float y1, y2, ym;
    float a, b, c;
    float h, dh, vx, vy1, vy2, t, t1, t2, g;
    float z;
    bool once = true;

    public override void OnEnter()
    {
        time = 0f;
        once = true;
        go = Fsm.GetOwnerDefaultTarget(gameObject);
        Vector3 MyPos = go.transform.position;
        Vector3 TargetPos = TargetPosition.Value;
        x1 = MyPos.x;
        x2 = TargetPos.x;

        y1 = MyPos.y;
        y2 = TargetPos.y;
        z = MyPos.z;

        // Example: y1 = 0, y2 = 2, Height 1, g 10 gives apex 3, vy1 ≈ 7.75, vy2 ≈ 4.47, t ≈ 0.775
        // + 0.447 = 1.22.
        ym = (Mathf.Max(y1, y2)) + Height.Value;
        h = Mathf.Abs(ym - y1);
        dh = Mathf.Abs(ym - y2);
        g = Gravity.Value;
        vy1 = Mathf.Sqrt(h * (2.0f * g));
        vy2 = Mathf.Sqrt(dh * (2.0f * g));
        t1 = vy1 / g;
        t2 = vy2 / g;
        t = t1 + t2;
        vx = (x2 - x1) / t;
        xm = x1 + vx * t1;

        storeTime.Value = t;
    }

    public override void OnUpdate()
    {
        time += Time.deltaTime;
        if (time > t)
        {
            go.transform.position = TargetPosition.Value;
            if (FinishEvent != null)
            {
                Fsm.Event(FinishEvent);
            }
            Finish();
        }
        else
        {
            if (time > t / 2 && once == true)
            {
                z = TargetPosition.Value.z;
                once = false;
            }

            float x;
            float y;

            x = x1 + vx * time;
            y = y1 + vy1 * time - ((g * time * time) / 2);
            go.transform.position = new Vector3(x, y, z);
        }
    }
}
}
