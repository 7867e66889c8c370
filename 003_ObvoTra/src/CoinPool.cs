/*
 * Keeps a fixed set of coin objects, created inactive at startup, in one shared queue. It hands
 * them out at a given position and reuses returned coins in first-in, first-out order.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoinPool : MonoBehaviour
{
    public static CoinPool instance;
    [SerializeField] private int poolSize = 4;
    [SerializeField] private GameObject coinPrefab;
    private Queue<GameObject> coinQueue = new Queue<GameObject>();

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        InitializePool();
    }

    void InitializePool()
    {
        coinQueue = new Queue<GameObject>();

        for(int i = 0; i < poolSize; i++)
        {
            GameObject Temp = Instantiate(coinPrefab);
            Temp.SetActive(false);
            coinQueue.Enqueue(Temp);                       
        }
    }
    public GameObject GetObjFromPool(Vector3 targetPos)
    {
        // Takes the oldest idle coin. With poolSize 4 and all four coins already out, Dequeue
        // throws InvalidOperationException, because the pool never grows.
        GameObject Temp = coinQueue.Dequeue();

        Temp.SetActive(true);
        Temp.transform.position = targetPos;

        return Temp;
    }

    public void ReturnObjToPool(GameObject coin)
    {
        coin.SetActive(false);
        coinQueue.Enqueue(coin);
    }
}
