/*
 * Shows a device-ban panel with this device's unique identifier and a time string that
 * MathHelper.GetLongTimeString builds from the given integer; Deactive hides the panel again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObvoTra
{
    public class BanDevicePage : MonoBehaviour
    {
        [SerializeField] private GameObject m_obj;
        [SerializeField] private Text m_idText;
        [SerializeField] private Text m_timeText;
        public void Active(int time)
        {
            m_obj.SetActive(true);
            m_idText.text = SystemInfo.deviceUniqueIdentifier;
            m_timeText.text = MathHelper.GetLongTimeString(time);
        }
        public void Deactive()
        {
            m_obj.SetActive(false);
        }
    }
}
