/*
 * An order icon that carries its action type and shows or hides a check mark.
 */
using UnityEngine;

public class OrderSprite : MonoBehaviour
{
    [HideInInspector] public LaundryActionType type;
    [SerializeField] GameObject checkMark;
    public void ToggleCheckMark(bool active)
    {
        checkMark.SetActive(active);
    }
}
