/*
 * Scene helper that previews the coin curve in the editor and drives the coin panel and coin
 * flight from the keyboard.
 */
using UnityEngine;

public class TestCoin : MonoBehaviour
{
    public Transform StartPos, EndPos, Point;
    public float Width;
    [Range(0, 1)]
    public float Flow;
    /// <summary>
    /// Same curve math as CoinVisualizer_Coin.GetPos and GetAmoodDirection.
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
    /// <summary>
    /// Runs when inspector values change, placing Point on the curve at fraction Flow with Width as
    /// the bulge depth.
    /// </summary>
    void OnValidate()
    {
        Point.position = GetPos(StartPos.position, EndPos.position, Flow, Width);
    }

    void Update()
    {
        // M flies 25 coins from TestPoint to the coin board and adds 25 coins when the first one
        // arrives; pressing M again before that arrival reuses the "test" id, which makes the
        // dictionary add throw.
        if (Input.GetKeyDown(KeyCode.M))
        {
            CoinVisualizer.Instance.ShowCoin("test", TestPoint.position, CoinSystem.Instance.GetWorldCoinPos(), 25, () =>
            {
                CoinSystem.Instance.AddCoin(25);
            });
        }

        // Z and X show and hide the coin panel.
        if(Input.GetKeyDown(KeyCode.Z))
        {
            CoinSystem.Instance.SetState(CoinSystem.VisibilityState.IsShowen);
        }

        if(Input.GetKeyDown(KeyCode.X))
        {
            CoinSystem.Instance.SetState(CoinSystem.VisibilityState.IsHidden);
        }
    }

    public RectTransform TestPoint;
}
