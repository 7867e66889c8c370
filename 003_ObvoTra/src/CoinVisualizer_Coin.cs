/*
 * One flying coin: Active places it at a start point, shows it and plays its sound. Update then
 * moves it in a straight line toward the target RectTransform over the given time, reports its id
 * and hides itself. GetPos and GetAmoodDirection compute a curved path between two points with a
 * sideways bulge of the given depth.
 */
using UnityEngine;

public class CoinVisualizer_Coin : MonoBehaviour
{
    public GameObject MyGameObject;
    public RectTransform MyRectTransform; public AudioSource MyAudio;
    Vector3 _startPos;
    Vector3 _targetPos;
    float _depth;
    public void Active(string id, Vector3 startPos, RectTransform targetPos, float depth, float time, System.Action<string> onEnd)
    {
        _id = id;
        Active_OnEnd = onEnd;
        // The z value is zeroed. The target is kept as a transform and its position read each
        // frame, so a moving board is followed.
        startPos.z = 0;
        tTransform = targetPos;
        _depth = depth;
        _startPos = startPos;
        MyRectTransform.position = startPos;

        lerpD = time;
        lerpT = 0;
        MyGameObject.SetActive(true);
        isLerp = true;
        MyAudio.Play();
    }

    RectTransform tTransform;
    private string _id;
    System.Action<string> Active_OnEnd;
    public void Deactive()
    {
        MyGameObject.SetActive(false);
    }

    private void Update()
    {
        // Same real-time compensation as CoinSystem.Update: deltaTime times 1 / timeScale.
        if (Time.timeScale > 0)
            timeScale = 1f / Time.timeScale;
        else
            timeScale = 1f;
        if (isLerp)
        {
            lerpT += Time.deltaTime * timeScale;
            lerpF = lerpT / lerpD;
            // Snaps exactly onto the target before the callback, then hides.
            if (lerpF >= 1)
            {
                MyRectTransform.position = tTransform.position;
                if (Active_OnEnd != null)
                    Active_OnEnd(_id);
                isLerp = false;
                Deactive();
            }
            else
            {
                MyRectTransform.position = Vector3.Lerp(_startPos, tTransform.position, lerpF);
            }
        }
    }
    bool isLerp;
    float lerpF, lerpT, lerpD;

    private float timeScale;

    /// <summary>
    /// bp4 is the midpoint, and bp2 and bp3 are the quarter points pushed sideways in opposite
    /// directions by depth, giving an S-shaped curve; the nested lerps return start at f 0 and
    /// target at f 1.
    /// </summary>
    Vector3 GetPos(Vector3 start, Vector3 target, float f, float depth)
    {
        Vector3 bp4 = ((start + target) / 2);
        Vector3 bp2 = ((start + bp4) / 2);
        Vector3 bp3 = ((bp4 + target) / 2);

        bp2 += GetAmoodDirection(start, bp4) * depth;
        bp3 -= GetAmoodDirection(bp4, target) * depth;

        Vector3 m1 = Vector3.Lerp(start, bp2, f);
        Vector3 m2 = Vector3.Lerp(bp2, bp4, f);
        Vector3 m3 = Vector3.Lerp(bp4, bp3, f);
        Vector3 m4 = Vector3.Lerp(bp3, target, f);

        Vector3 c1 = Vector3.Lerp(m1, m2, f);
        Vector3 c2 = Vector3.Lerp(m3, m4, f);

        return Vector3.Lerp(c1, c2, f);

    }

    /// <summary>
    /// Unit vector a quarter turn clockwise from start toward target in the XY plane: direction
    /// (1,0) gives angle -90, wrapped to 270, i.e. (0,-1). Equal points give the same result
    /// because Atan2(0,0) is 0.
    /// </summary>
    Vector3 GetAmoodDirection(Vector3 start, Vector3 target)
    {
        Vector3 temp = target - start;
        Vector3 aa = Vector3.zero;

        float angle2 = Mathf.Atan2(temp.y, temp.x) * Mathf.Rad2Deg;
        angle2 -= 90;
        angle2 %= 360;
        if (angle2 < 0)
        {
            angle2 += 360;
        }
        aa.x = Mathf.Cos(angle2 * Mathf.Deg2Rad);
        aa.y = Mathf.Sin(angle2 * Mathf.Deg2Rad);

        return aa;
    }
}
