/*
 * A floating popup showing a signed amount at a given position; Active shows it or tops it up, and
 * OnEnd hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinSystem_AddNumber : MonoBehaviour
{
    public GameObject MyGameObject;

    public RectTransform MyRect;
    public Text MyText;

    private int _number;
    private System.Action _aend;

    public void Active(int num, RectTransform pos, System.Action end = null)
    {
        // While still visible the amount accumulates, so +50 then +30 reads "+80"; otherwise it
        // starts over. Positive amounts are green with "+", zero or negative red.
        if (MyGameObject.activeSelf)
        {
            _number += num;
        }
        else
        {
            _number = num;
        }

        // Only the latest end callback is kept.
        _aend = end;

        MyRect.position = pos.position;

        if (_number > 0)
        {
            MyText.text = "+" + MathHelper.GetStringWithComma(_number);
            MyText.color = Color.green;
        }
        else
        {
            MyText.text = MathHelper.GetStringWithComma(_number);
            MyText.color = Color.red;
        }
        MyGameObject.SetActive(true);
    }

    public void OnEnd()
    {
        MyGameObject.SetActive(false);
        if (_aend != null)
            _aend();
    }
}
