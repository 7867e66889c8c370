/*
 * Spawns pooled CoinVisualizer_Coin objects, one every SpawnDelay seconds, that fly from a start
 * point to a target RectTransform, and runs a per-id callback when the first of them arrives.
 * ShowCoin converts a world start position onto the canvas, while ShowCoinFromUI takes one already
 * in UI space. Both register the callback under the id in _showCoinDic, and OnArrivedItem runs it
 * and removes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinVisualizer : MonoBehaviour
{
    private static CoinVisualizer _refrence;

    public CoinVisualizer_Coin[] Coins;

    public Canvas MyCanvas;

    public float CurveDepth;
    public float SpawnDelay;

    public float MoveDuration;

    public static CoinVisualizer Instance
    {
        get { return _refrence; }
    }

    private void Awake()
    {
        _refrence = this;
    }

    private void Start()
    {
        // Created in Start, so the Show methods must not run before it.
        _showCoinDic = new Dictionary<string, System.Action>();
    }

    public CoinVisualizer_Coin GetFreeCoin()
    {
        for (int a = 0; a < Coins.Length; a++)
            if (!Coins[a].MyGameObject.activeSelf)
                return Coins[a];

        return null;
    }

    /// <summary>
    /// Projects through Camera.main to screen space, maps that into the canvas rect using the
    /// canvas camera, then converts back to a world position on the canvas plane.
    /// </summary>
    public Vector3 worldToUISpace(Canvas parentCanvas, Vector3 worldPos)
    {
        Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
        Vector2 movePos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parentCanvas.transform as RectTransform, screenPos, parentCanvas.worldCamera, out movePos);
        return parentCanvas.transform.TransformPoint(movePos);
    }

    public void ShowCoinFromUI(string id, Vector3 uiPos, RectTransform targetWorldPos, int count, System.Action onArrived = null)
    {
        // Dictionary.Add throws if the id is still registered, that is, when no coin from an
        // earlier call with the same id has arrived yet.
        _showCoinDic.Add(id, onArrived);
        currentCount = count;
        firstArrived = false;
        StartCoroutine(_showCoin(id, uiPos, targetWorldPos, count));
    }

    public void ShowCoin(string id, Vector3 startWorldPos, RectTransform targetWorldPos, int count, System.Action onArrived = null)
    {
        _showCoinDic.Add(id, onArrived);
        currentCount = count;
        firstArrived = false;
        StartCoroutine(_showCoin(id, worldToUISpace(MyCanvas, startWorldPos), targetWorldPos, count));
    }

    IEnumerator _showCoin(string id, Vector3 startWorldPos, RectTransform targetWorldPos, int count)
    {
        for (int a = 0; a < count; a++)
        {
            // WaitForSeconds uses scaled time, so spawning halts while paused; a coin is skipped
            // when the pool is empty.
            yield return new WaitForSeconds(SpawnDelay);
            CoinVisualizer_Coin coin = GetFreeCoin();
            if (coin != null)
                coin.Active(id, startWorldPos, targetWorldPos, CurveDepth, MoveDuration, OnArrivedItem);
        }
    }

    private bool firstArrived;
    private int currentCount;

    private System.Action ShowCoin_onArrived;

    public Dictionary<string, System.Action> _showCoinDic;

    /// <summary>
    /// Only the first coin to arrive finds the id; later arrivals do nothing.
    /// </summary>
    void OnArrivedItem(string id)
    {
        if (_showCoinDic.ContainsKey(id))
        {
            if (_showCoinDic[id] != null)
                _showCoinDic[id]();
            _showCoinDic.Remove(id);
        }
    }
}
