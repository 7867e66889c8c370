/*
 * Raises OnDetect when an object tagged Player enters its trigger collider. SetActive switches
 * that collider on or off, and the guard uses it to blind the sight while turning.
 */
using System;
using UnityEngine;

public class MG_Stealth_EnemySight : MonoBehaviour
{
    public Collider2D m_collider;

    public event Action OnDetect;

    public void SetActive(bool active)
    {
        m_collider.enabled = active;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            OnDetect?.Invoke();
        }
    }

}
