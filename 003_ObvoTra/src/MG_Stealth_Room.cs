/*
 * Groups a room's guards. Active shows the room, numbers each guard by its array index and
 * forwards its clicks to MG_Stealth_Spidy. Deactive hides the room and the guards and
 * unsubscribes.
 */
using UnityEngine;

public class MG_Stealth_Room : MonoBehaviour
{
    [SerializeField] private GameObject _obj;
    public MG_Stealth_Enemy[] m_enemies;
    /// <summary>
    /// Reparents the given transform under the room object, so it is shown and hidden together with
    /// the room.
    /// </summary>
    public void SetParent(Transform t)
    {
        t.SetParent(_obj.transform);
    }

    public void Active()
    {
        _obj.SetActive(true);
        for (int i = 0; i < m_enemies.Length; i++)
        {
            m_enemies[i].Active(i);
            m_enemies[i].OnClick += MG_Stealth_Room_OnClick;
        }
    }

    private void MG_Stealth_Room_OnClick(int index, bool click)
    {
        Debug.Log($"MG_Stealth_Room_OnClick: {index}, {click}");
        MG_Stealth_Spidy.Instance.OnClick(index, click);
    }

    public void Deactive()
    {
        _obj.SetActive(false);
        for (int i = 0; i < m_enemies.Length; i++)
        {
            m_enemies[i].Deactive();
            m_enemies[i].OnClick -= MG_Stealth_Room_OnClick;
        }
    }
}
