/*
 * Shows a ban panel with the account ID read through Core.Instance.ID, and hides the panel again
 * on Deactive.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObvoTra
{
    public class BanPage : MonoBehaviour
    {
        [SerializeField] private GameObject m_obj;
        [SerializeField] private Text m_idText;
        public void Active()
        {
            m_obj.SetActive(true);
            m_idText.text = Core.Instance.ID;
        }

        public void Deactive()
        {
            m_obj.SetActive(false); 
        }
    }
}
